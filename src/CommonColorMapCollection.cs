using System.Collections;
using System.ComponentModel;

namespace C1.Win.CynoLio
{
	/// <summary>
	/// Represents a collection of common color map object.
	/// </summary>
	[Editor(typeof(C1.Win.CynoLio.Design.CommonColorMapCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
	[ListBindable(false)]
	public class CommonColorMapCollection : CommonItemCollection
	{
		internal CommonColorMapCollection(IGaugeElementOwner owner)
			: base(owner)
		{
		}

		/// <summary>
		/// Returns CommonColorMap object at a specified index.
		/// </summary>
		public CommonColorMap this[int index]
		{
			get
			{
				// Reads from InnerList, so a wrong-typed entry would throw InvalidCastException;
				// OnValidate keeps such entries out of the list.
				return (CommonColorMap)this.InnerList[index];
			}
			set
			{
				this.List[index] = value;
			}
		}

		/// <summary>
		/// Returns the CommonColorMap object that where Name property equal a specified name.
		/// </summary>
		public C1.Win.CynoLio.CommonColorMap this[string name]
		{
			get
			{
				int i = this.IndexOf(name);
				if (i >= 0)
				{
					return (CommonColorMap)this.InnerList[i];
				}
				return null;
			}
		}

		/// <summary>
		/// Linear scan that returns the first item with a matching ViewTag, or null when none
		/// matches.
		/// </summary>
		internal CommonColorMap FindByViewTag(long viewTag)
		{
			foreach (CommonColorMap item in InnerList)
				if (item.ViewTag == viewTag)
					return item;
			return null;
		}

		/// <summary>
		/// Determines whether the collection contains a specific CommonColorMap object.
		/// </summary>
		public bool Contains(CommonColorMap item)
		{
			return InnerList.Contains(item);
		}

		/// <summary>
		/// Gets the index of a specific CommonColorMap object.
		/// </summary>
		public int IndexOf(CommonColorMap item)
		{
			return InnerList.IndexOf(item);
		}


		/// <summary>
		/// Adds a CommonColorMap object to the collection.
		/// </summary>
		/// <returns>The number of items in the collection.</returns>
		public int Add(CommonColorMap item)
		{
			return List.Add(item);
		}

		/// <summary>
		/// Adds an array of CommonColorMap objects to the collection.
		/// </summary>
		public void AddRange(CommonColorMap[] items)
		{
			// Writes to InnerList directly, so CollectionBase's insert hooks do not run. Type
			// checks and owner linking are done here per item instead, with one redraw after the
			// loop.
			ArrayList list = this.InnerList;
			foreach (CommonColorMap item in items)
			{
				this.OnValidate(item);
				this._AttachItem(item);
				list.Add(item);
			}
			Owner.Invalidate(true);
		}

		/// <summary>
		/// Inserts a CommonColorMap object at a specified index.
		/// </summary>
		public void Insert(int index, CommonColorMap item)
		{
			List.Insert(index, item);
		}

		/// <summary>
		/// Removes a specific CommonColorMap object from the collection.
		/// </summary>
		public void Remove(CommonColorMap item)
		{
			List.Remove(item);
		}

		/// <summary>
		/// Clears the contents of the collection and validates newly added item.
		/// </summary>
		/// <param name="value"></param>
		protected override void OnValidate(object value)
		{
			// CollectionBase calls this before every add, insert and set through List. A null
			// value fails the type test and is rejected.
			if (!(value is CommonColorMap))
			{
				ThrowHelper.ThrowInvalidItemType("CommonColorMap");
			}
		}
	}
}
