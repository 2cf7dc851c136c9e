using System;
using System.Collections;
using System.ComponentModel;

namespace C1.Win.CynoLio
{
	/// <summary>
	/// Represents a collection of child gauge decorator object.
	/// </summary>
	[Editor(typeof(C1.Win.CynoLio.Design.DecoratorCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
	[ListBindable(false)]
	public class DecoratorCollection : CollectionBase
	{
		private CynoLioBase _owner;

		internal DecoratorCollection(CynoLioBase owner)
		{
			_owner = owner;
		}

		internal CynoLioBase Owner
		{
			get
			{
				return _owner;
			}
		}


		/// <summary>
		/// Returns CynoLioDecorator object at a specified index.
		/// </summary>
		public CynoLioDecorator this[int index]
		{
			get
			{
				return (CynoLioDecorator)this.InnerList[index];
			}
			set
			{
				this.List[index] = value;
			}
		}

		/// <summary>
		/// Returns the CynoLioDecorator object with the specified Name.
		/// </summary>
		/// <param name="name">The name of the CynoLioDecorator object to retrieve.</param>
		public C1.Win.CynoLio.CynoLioDecorator this[string name]
		{
			get
			{
				int i = this.IndexOf(name);
				if (i >= 0)
				{
					return (CynoLioDecorator)this.InnerList[i];
				}
				return null;
			}
		}

		/// <summary>
		/// Linear scan that returns the first decorator with a matching ViewTag, or null.
		/// </summary>
		internal CynoLioDecorator FindByViewTag(long viewTag)
		{
			foreach (CynoLioDecorator item in InnerList)
				if (item.ViewTag == viewTag)
					return item;
			return null;
		}

		/// <summary>
		/// Determines whether the collection contains a specific CynoLioDecorator object.
		/// </summary>
		public bool Contains(CynoLioDecorator decorator)
		{
			return InnerList.Contains(decorator);
		}

		/// <summary>
		/// Determines whether the collection contains a CynoLioDecorator object with the specified name.
		/// </summary>
		/// <param name="name">The name to be matched.</param>
		public bool Contains(string name)
		{
			// A null or empty name never matches, even if some decorator has an empty Name.
			if (!String.IsNullOrEmpty(name))
			{
				ArrayList list = this.InnerList;
				int count = list.Count;
				for (int j = 0; j < count; j++)
				{
					if (String.Equals(name, ((CynoLioDecorator)list[j]).Name))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Gets the index of a specific CynoLioDecorator object.
		/// </summary>
		public int IndexOf(CynoLioDecorator decorator)
		{
			return InnerList.IndexOf(decorator);
		}

		/// <summary>
		/// Gets the index of a object with the specified name.
		/// </summary>
		public int IndexOf(string name)
		{
			// Returns the first match only. Names are compared ordinally and case-sensitively, and
			// a null or empty name gives -1.
			if (!String.IsNullOrEmpty(name))
			{
				ArrayList list = this.InnerList;
				int count = list.Count;
				for (int j = 0; j < count; j++)
				{
					if (String.Equals(name, ((CynoLioDecorator)list[j]).Name))
					{
						return j;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Adds a CynoLioDecorator object to the collection.
		/// </summary>
		/// <returns>The number of items in the collection.</returns>
		public int Add(CynoLioDecorator decorator)
		{
			return List.Add(decorator);
		}

		/// <summary>
		/// Adds an array of CynoLioDecorator objects to the collection.
		/// </summary>
		public void AddRange(CynoLioDecorator[] decorators)
		{
			// Bypasses CollectionBase hooks by writing InnerList directly. Each item is validated,
			// then given this gauge as owner, then added; the owner redraws once after the loop.
			ArrayList list = this.InnerList;
			foreach (CynoLioDecorator decorator in decorators)
			{
				this.OnValidate(decorator);
				this.SetOwner(decorator);
				list.Add(decorator);
			}
			_owner.Invalidate(true);
		}

		/// <summary>
		/// Inserts a CynoLioDecorator object at a specified index.
		/// </summary>
		public void Insert(int index, CynoLioDecorator decorator)
		{
			List.Insert(index, decorator);
		}

		/// <summary>
		/// Removes a specific CynoLioDecorator object from the collection.
		/// </summary>
		public void Remove(CynoLioDecorator decorator)
		{
			List.Remove(decorator);
		}

		/// <summary>
		/// Clears the collection and dispose items within.
		/// </summary>
		public void ClearAndDispose()
		{
			int n = this.Count;
			if (n > 0)
			{
				// The list is copied first because Clear empties InnerList and, through OnClear,
				// detaches each owner. The copy is what lets the detached items still be disposed
				// afterwards.
				ArrayList objs = (ArrayList)this.InnerList.Clone();
				this.Clear();
				for (int i = 0; i < objs.Count; i++)
				{
					((CynoLioDecorator)objs[i]).Dispose();
				}
			}
		}

		/// <summary>
		/// Move a decorator from one index to another.
		/// </summary>
		/// <param name="fromIndex">Index of the decorator.</param>
		/// <param name="toIndex">Destination index for the decorator.</param>
		public void Move(int fromIndex, int toIndex)
		{
			// Reorders InnerList directly, so the remove and insert hooks never fire. The
			// decorator keeps its owner, and no redraw comes from the hooks.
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
				CynoLioDecorator decorator = (CynoLioDecorator)list[fromIndex];
				list.RemoveAt(fromIndex);
				list.Insert(toIndex, decorator);
				// Called after the reorder, since the hooks that would normally react to the
				// change are bypassed.
				decorator.OnPropertyChanged();
			}
		}


		/// <summary>
		/// Call after the collection's item has been inserted.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="value"></param>
		protected override void OnInsertComplete(int index, object value)
		{
			// If this throws because the item already has an owner, CollectionBase removes the
			// just-inserted item again.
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
			// The old item is detached before the new one is linked, so the same decorator set
			// back into its own slot does not trip the owner check.
			this.ResetOwner(oldValue);
			this.SetOwner(newValue);
			_owner.Invalidate(true);
		}

		/// <summary>
		/// Called during Clear operation.
		/// </summary>
		protected override void OnClear()
		{
			// Runs before InnerList is emptied, while the items are still reachable.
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
			if (!(value is CynoLioDecorator))
			{
				ThrowHelper.ThrowInvalidItemType("CynoLioDecorator");
			}
		}

		private void ResetOwner(object item)
		{
			((CynoLioDecorator)item).SetOwner(null);
		}

		private void SetOwner(object item)
		{
			CynoLioDecorator decorator = (CynoLioDecorator)item;
			// An item may belong to only one collection. An item still owned elsewhere is rejected
			// here.
			if (decorator.Owner != null)
				ThrowHelper.ThrowItemIsAlreadyUsed("CynoLioDecorator");
			decorator.SetOwner(_owner);
		}
	}
}
