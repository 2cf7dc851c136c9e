using System;
using System.Collections;
using System.ComponentModel;
using Design = C1.Win.CynoLio.Design;
using System.Collections.Generic;

namespace C1.Win.CynoLio
{
	/// <summary>
	/// Represents a collection of value color object.
	/// </summary>
	[Editor(typeof(C1.Win.CynoLio.Design.ValueColorCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
	[ListBindable(false)]
	public class ValueColorCollection : CollectionBase, IComparer<CynoLioValueColor>
	{
		private IGaugeElementOwner _owner;
		/// <summary>
		/// A reused buffer for GetSortedList. Each call overwrites the list returned by the
		/// previous call.
		/// </summary>
		private  List<CynoLioValueColor> _itemList = new  List<CynoLioValueColor>();

		internal ValueColorCollection(IGaugeElementOwner owner)
		{
			_owner = owner;
		}


		/// <summary>
		/// Returns CynoLioValueColor object at a specified index.
		/// </summary>
		public CynoLioValueColor this[int index]
		{
			get
			{
				return (CynoLioValueColor)this.InnerList[index];
			}
			set
			{
				this.List[index] = value;
			}
		}

		/// <summary>
		/// Linear scan that returns the first item with a matching ViewTag, or null.
		/// </summary>
		internal CynoLioValueColor FindByViewTag(long viewTag)
		{
			foreach (CynoLioValueColor item in InnerList)
				if (item.ViewTag == viewTag)
					return item;
			return null;
		}

		/// <summary>
		/// Determines whether the collection contains a specific CynoLioValueColor object.
		/// </summary>
		public bool Contains(CynoLioValueColor item)
		{
			return InnerList.Contains(item);
		}

		/// <summary>
		/// Gets the index of a specific CynoLioValueColor object.
		/// </summary>
		public int IndexOf(CynoLioValueColor item)
		{
			return InnerList.IndexOf(item);
		}

		/// <summary>
		/// Adds a CynoLioValueColor object to the collection.
		/// </summary>
		/// <returns>The number of items in the collection.</returns>
		public int Add(CynoLioValueColor item)
		{
			return List.Add(item);
		}

		/// <summary>
		/// Adds an array of CynoLioValueColor objects to the collection.
		/// </summary>
		public void AddRange(CynoLioValueColor[] items)
		{
			// Bypasses CollectionBase hooks by writing InnerList directly. Each item is validated,
			// linked and added here, with one redraw after the loop.
			ArrayList list = this.InnerList;
			foreach (CynoLioValueColor item in items)
			{
				this.OnValidate(item);
				this.SetOwner(item);
				list.Add(item);
			}
			_owner.Invalidate(true);
		}

		/// <summary>
		/// Inserts a CynoLioValueColor object at a specified index.
		/// </summary>
		public void Insert(int index, CynoLioValueColor item)
		{
			List.Insert(index, item);
		}

		/// <summary>
		/// Removes a specific CynoLioValueColor object from the collection.
		/// </summary>
		public void Remove(CynoLioValueColor item)
		{
			List.Remove(item);
		}

		/// <summary>
		/// Move a value color from one index to another.
		/// </summary>
		/// <param name="fromIndex">Index of the value color.</param>
		/// <param name="toIndex">Destination index for the value color.</param>
		public void Move(int fromIndex, int toIndex)
		{
			// Reorders InnerList directly, so no hooks run and the owner stays set.
			ArrayList list = this.InnerList;
			if (fromIndex < 0 || fromIndex >= list.Count)
			{
				throw new System.ArgumentOutOfRangeException("fromIndex");
			}
			else if (fromIndex != toIndex)
			{
				if (toIndex < 0 || toIndex >= list.Count)
				{
					throw new System.ArgumentOutOfRangeException("toIndex");
				}
				CynoLioValueColor valueColor = (CynoLioValueColor)list[fromIndex];
				list.RemoveAt(fromIndex);
				list.Insert(toIndex, valueColor);
				// Raised after the move because no hook fires for a reorder.
				valueColor.Invalidate_();
			}
		}


		/// <summary>
		/// Call after the collection's item has been inserted.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="value"></param>
		protected override void OnInsertComplete(int index, object value)
		{
			// An exception from SetOwner here makes CollectionBase undo the insert.
			this.SetOwner(value);
			_owner.Invalidate(true);
		}

		/// <summary>
		/// Call after the collection's item has been removed.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="value"></param>
		protected override void OnRemoveComplete(int index, object value)
		{
			this.ResetOwner(value);
			_owner.Invalidate(true);
		}

		/// <summary>
		/// Call after the collection's item has been Set.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="value"></param>
		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			// The old item is detached first, so re-setting the same item passes the owner check.
			this.ResetOwner(oldValue);
			this.SetOwner(newValue);
			_owner.Invalidate(true);
		}

		/// <summary>
		/// Called during Clear operation.
		/// </summary>
		protected override void OnClear()
		{
			ArrayList list = this.InnerList;
			int count = list.Count;
			for (int j = 0; j < count; j++)
			{
				this.ResetOwner(list[j]);
			}
		}

		/// <summary>
		/// Called when the Clear operation is completed.
		/// </summary>
		protected override void OnClearComplete()
		{
			_owner.Invalidate(true);
		}

		/// <summary>
		/// Clears the contents of the collection and validates newly added item.
		/// </summary>
		/// <param name="value"></param>
		protected override void OnValidate(object value)
		{
			if (!(value is CynoLioValueColor))
			{
				ThrowHelper.ThrowInvalidItemType("CynoLioValueColor");
			}
		}

		private void ResetOwner(object item)
		{
			((CynoLioValueColor)item).Owner_ = null;
		}

		private void SetOwner(object item)
		{
			CynoLioValueColor pieItem = (CynoLioValueColor)item;
			// An item may have only one owner; an item still owned elsewhere is rejected.
			if (pieItem.Owner != null)
				ThrowHelper.ThrowItemIsAlreadyUsed("CynoLioValueColor");
			pieItem.Owner_ = _owner;
		}

		/// <summary>
		/// True when at least one item has no fixed Value (NaN) and is bound to a pointer by index.
		/// </summary>
		internal bool IsPointerDirty()
		{
			foreach (CynoLioValueColor item in InnerList)
				if (item.PointerIndex >= 0 && Double.IsNaN(item.Value))
					return true;
			return false;
		}

		#region IComparer<CynoLioValueColor> Members
		/// <summary>
		/// Orders items by sorting value, and breaks ties by position in the collection. List.Sort
		/// is not stable, so the tie-break keeps equal values in list order. For example, two items
		/// with value 5 at positions 2 and 0 give 0 - 2 = -2, so position 0 comes first.
		/// </summary>
		int IComparer<CynoLioValueColor>.Compare(CynoLioValueColor x, CynoLioValueColor y)
		{
			if (x.InnerValue < y.InnerValue)
				return -1;
			else if (x.InnerValue > y.InnerValue)
				return 1;
			else
				return x.InnerPointerIndex - y.InnerPointerIndex;
		}
		#endregion

		internal List<CynoLioValueColor> GetSortedList(CynoLioDecorator decorator)
		{
			// The buffer is cleared and refilled on every call, and the same list instance is
			// returned each time.
			_itemList.Clear();
			CynoLioBase gauge = decorator.Owner;
			ArrayList list = this.InnerList;
			for (int i = 0; i < list.Count; i++)
			{
				CynoLioValueColor item = (CynoLioValueColor)list[i];
				// The position is recorded for every item, including skipped ones, so tie-breaks
				// follow the list order.
				item.InnerPointerIndex = i;
				if (!double.IsNaN(item.Value))	// valid value
				{
					item.InnerValue = item.Value;
					_itemList.Add(item);
				}
				else if (item.PointerIndex >= 0) // pointer bound
				{
					// The value is taken from the bound pointer, clipped against the decorator's
					// range. If that result is NaN, the item is left out.
					item.InnerValue = gauge.GetPointerValue(item.PointerIndex, decorator.RequiresPointers());
					if (!Double.IsNaN(item.InnerValue))
						_itemList.Add(item);
				}
			}
			_itemList.Sort(this);
			return _itemList;
		}
	}
}
