using System.Collections;
using System.ComponentModel;

namespace C1.Win.CynoLio
{
	/// <summary>
	/// Represents a collection of common image map object.
	/// </summary>
	[Editor(typeof(C1.Win.CynoLio.Design.CommonImageMapCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
	[ListBindable(false)]
	public class CommonImageMapCollection : CommonItemCollection
	{
		internal CommonImageMapCollection(IGaugeElementOwner owner)
			: base(owner)
		{
		}

		/// <summary>
		/// Returns CommonImageMap object at a specified index.
		/// </summary>
		public CommonImageMap this[int index]
		{
			get
			{
				// Reads from InnerList, so a wrong-typed entry would throw InvalidCastException;
				// OnValidate keeps such entries out of the list.
				return (CommonImageMap)this.InnerList[index];
			}
			set
			{
				this.List[index] = value;
			}
		}

		/// <summary>
		/// Returns the CommonImageMap object that where Name property equal a specified name.
		/// </summary>
		public C1.Win.CynoLio.CommonImageMap this[string name]
		{
			get
			{
				int i = this.IndexOf(name);
				if (i >= 0)
				{
					return (CommonImageMap)this.InnerList[i];
				}
				return null;
			}
		}

		/// <summary>
		/// Linear scan that returns the first item with a matching ViewTag, or null when none
		/// matches.
		/// </summary>
		internal CommonImageMap FindByViewTag(long viewTag)
		{
			foreach (CommonImageMap item in InnerList)
				if (item.ViewTag == viewTag)
					return item;
			return null;
		}

		/// <summary>
		/// Determines whether the collection contains a specific CommonImageMap object.
		/// </summary>
		public bool Contains(CommonImageMap item)
		{
			return InnerList.Contains(item);
		}

		/// <summary>
		/// Gets the index of a specific CommonImageMap object.
		/// </summary>
		public int IndexOf(CommonImageMap item)
		{
			return InnerList.IndexOf(item);
		}


		/// <summary>
		/// Adds a CommonImageMap object to the collection.
		/// </summary>
		/// <returns>The number of items in the collection.</returns>
		public int Add(CommonImageMap item)
		{
			return List.Add(item);
		}

		/// <summary>
		/// Adds an array of CommonImageMap objects to the collection.
		/// </summary>
		public void AddRange(CommonImageMap[] items)
		{
			// Writes to InnerList directly, so CollectionBase's insert hooks do not run. Type
			// checks and owner linking are done here per item instead, with one redraw after the
			// loop.
			ArrayList list = this.InnerList;
			foreach (CommonImageMap item in items)
			{
				this.OnValidate(item);
				this._AttachItem(item);
				list.Add(item);
			}
			Owner.Invalidate(true);
		}

		/// <summary>
		/// Inserts a CommonImageMap object at a specified index.
		/// </summary>
		public void Insert(int index, CommonImageMap item)
		{
			List.Insert(index, item);
		}

		/// <summary>
		/// Removes a specific CommonImageMap object from the collection.
		/// </summary>
		public void Remove(CommonImageMap item)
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
			if (!(value is CommonImageMap))
			{
				ThrowHelper.ThrowInvalidItemType("CommonImageMap");
			}
		}
	}
}
