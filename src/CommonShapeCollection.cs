using System.Collections;
using System.ComponentModel;

namespace C1.Win.CynoLio
{
	/// <summary>
	/// Represents a collection of common shape object.
	/// </summary>
	[Editor(typeof(C1.Win.CynoLio.Design.CommonShapeCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
	[ListBindable(false)]
	public class CommonShapeCollection : CommonItemCollection
	{
		internal CommonShapeCollection(IGaugeElementOwner owner)
			: base(owner)
		{
		}

		/// <summary>
		/// Returns CommonShape object at a specified index.
		/// </summary>
		public CommonShape this[int index]
		{
			get
			{
				// Reads from InnerList, so a wrong-typed entry would throw InvalidCastException
				// here; OnValidate keeps such entries out of the list.
				return (CommonShape)this.InnerList[index];
			}
			set
			{
				// Goes through List so that CollectionBase runs OnValidate and the set hooks
				// before and after the replacement.
				this.List[index] = value;
			}
		}

		/// <summary>
		/// Returns the CommonShape object that where Name property equal a specified name.
		/// </summary>
		public C1.Win.CynoLio.CommonShape this[string name]
		{
			get
			{
				// IndexOf(string) comes from CommonItemCollection; a negative result means no
				// match, and the indexer then returns null.
				int i = this.IndexOf(name);
				if (i >= 0)
				{
					return (CommonShape)this.InnerList[i];
				}
				return null;
			}
		}


		/// <summary>
		/// Determines whether the collection contains a specific CommonShape object.
		/// </summary>
		public bool Contains(CommonShape item)
		{
			return InnerList.Contains(item);
		}

		/// <summary>
		/// Gets the index of a specific CommonShape object.
		/// </summary>
		public int IndexOf(CommonShape item)
		{
			return InnerList.IndexOf(item);
		}


		/// <summary>
		/// Adds a CommonShape object to the collection.
		/// </summary>
		/// <returns>The number of items in the collection.</returns>
		public int Add(CommonShape item)
		{
			return List.Add(item);
		}

		/// <summary>
		/// Adds an array of CommonShape objects to the collection.
		/// </summary>
		public void AddRange(CommonShape[] items)
		{
			// Writes to InnerList directly, so CollectionBase's insert hooks do not run. Type
			// checks and owner linking are done here per item instead, and the owner redraws only
			// once at the end.
			ArrayList list = this.InnerList;
			foreach (CommonShape item in items)
			{
				this.OnValidate(item);
				this._AttachItem(item);
				list.Add(item);
			}
			// A single redraw for the whole batch. An empty array still redraws.
			Owner.Invalidate(true);
		}

		/// <summary>
		/// Inserts a CommonShape object at a specified index.
		/// </summary>
		public void Insert(int index, CommonShape item)
		{
			List.Insert(index, item);
		}

		/// <summary>
		/// Removes a specific CommonShape object from the collection.
		/// </summary>
		public void Remove(CommonShape item)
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
			// value fails the type test and is rejected as well.
			if (!(value is CommonShape))
			{
				ThrowHelper.ThrowInvalidItemType("CommonShape");
			}
		}
	}
}
