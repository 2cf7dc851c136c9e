using System;
using System.Collections;
using System.ComponentModel;

namespace C1.Win.CynoLio
{
	/// <summary>
	/// Represents a collection of pointer object.
	/// </summary>
	[Editor(typeof(C1.Win.CynoLio.Design.PointerCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
	[ListBindable(false)]
	public class PointerCollection : CollectionBase
	{
		private CynoLioBase _owner;

		internal PointerCollection(CynoLioBase owner)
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
		/// Returns CynoLioPointer object at a specified index.
		/// </summary>
		public CynoLioPointer this[int index]
		{
			get
			{
				return (CynoLioPointer)this.InnerList[index];
			}
			set
			{
				this.List[index] = value;
			}
		}

		/// <summary>
		/// Returns the CynoLioPointer object with the specified Name.
		/// </summary>
		/// <param name="name">The name of the CynoLioPointer object to retrieve.</param>
		public C1.Win.CynoLio.CynoLioPointer this[string name]
		{
			get
			{
				int i = this.IndexOf(name);
				if (i >= 0)
				{
					return (CynoLioPointer)this.InnerList[i];
				}
				return null;
			}
		}

		/// <summary>
		/// Linear scan that returns the first pointer with a matching ViewTag, or null.
		/// </summary>
		internal CynoLioPointer FindByViewTag(long viewTag)
		{
			foreach (CynoLioPointer item in InnerList)
				if (item.ViewTag == viewTag)
					return item;
			return null;
		}

		/// <summary>
		/// Determines whether the collection contains a specific CynoLioPointer object.
		/// </summary>
		public bool Contains(CynoLioPointer pointer)
		{
			return InnerList.Contains(pointer);
		}

		/// <summary>
		/// Determines whether the collection contains a CynoLioPointer object with the specified name.
		/// </summary>
		/// <param name="name">The name to be matched.</param>
		public bool Contains(string name)
		{
			// A null or empty name never matches.
			if (!String.IsNullOrEmpty(name))
			{
				ArrayList list = this.InnerList;
				int count = list.Count;
				for (int j = 0; j < count; j++)
				{
					if (String.Equals(name, ((CynoLioPointer)list[j]).Name))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Gets the index of a specific CynoLioPointer object.
		/// </summary>
		public int IndexOf(CynoLioPointer pointer)
		{
			return InnerList.IndexOf(pointer);
		}

		/// <summary>
		/// Gets the index of a object with the specified name.
		/// </summary>
		public int IndexOf(string name)
		{
			// Returns the first match only. Names are compared ordinally, and a null or empty name
			// gives -1.
			if (!String.IsNullOrEmpty(name))
			{
				ArrayList list = this.InnerList;
				int count = list.Count;
				for (int j = 0; j < count; j++)
				{
					if (String.Equals(name, ((CynoLioPointer)list[j]).Name))
					{
						return j;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Adds a CynoLioPointer object to the collection.
		/// </summary>
		/// <returns>The number of items in the collection.</returns>
		public int Add(CynoLioPointer pointer)
		{
			return List.Add(pointer);
		}

		/// <summary>
		/// Adds an array of CynoLioPointer objects to the collection.
		/// </summary>
		public void AddRange(CynoLioPointer[] pointers)
		{
			// Bypasses CollectionBase hooks by writing InnerList directly, validating and linking
			// each item itself. It ends with Invalidate(true), unlike the insert hooks, which pass
			// false.
			ArrayList list = this.InnerList;
			foreach (CynoLioPointer pointer in pointers)
			{
				this.OnValidate(pointer);
				this.SetOwner(pointer);
				list.Add(pointer);
			}
			_owner.Invalidate(true);
		}

		/// <summary>
		/// Inserts a CynoLioPointer object at a specified index.
		/// </summary>
		public void Insert(int index, CynoLioPointer pointer)
		{
			List.Insert(index, pointer);
		}

		/// <summary>
		/// Removes a specific CynoLioPointer object from the collection.
		/// </summary>
		public void Remove(CynoLioPointer pointer)
		{
			List.Remove(pointer);
		}

		/// <summary>
		/// Clears the collection and dispose items within.
		/// </summary>
		public void ClearAndDispose()
		{
			int n = this.Count;
			if (n > 0)
			{
				// Copied before Clear because Clear empties InnerList and OnClear detaches owners.
				// The copy keeps the pointers reachable for disposal.
				ArrayList objs = (ArrayList)this.InnerList.Clone();
				this.Clear();
				for (int i = 0; i < objs.Count; i++)
				{
					((CynoLioPointer)objs[i]).ClearPointer();
				}
			}
		}

		/// <summary>
		/// Move a pointer from one index to another.
		/// </summary>
		/// <param name="fromIndex">Index of the pointer.</param>
		/// <param name="toIndex">Destination index for the pointer.</param>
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
				CynoLioPointer pointer = (CynoLioPointer)list[fromIndex];
				list.RemoveAt(fromIndex);
				list.Insert(toIndex, pointer);
				// Raised after the move because the hooks that would normally react are bypassed.
				pointer.Invalidate();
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
			_owner.Invalidate(false);
		}

		/// <summary>
		/// Call after the collection's item has been removed.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="value"></param>
		protected override void OnRemoveComplete(int index, object value)
		{
			this.ResetOwner(value);
			_owner.Invalidate(false);
		}

		/// <summary>
		/// Call after the collection's item has been Set.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="value"></param>
		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			// The old pointer is detached first, so setting the same pointer back into its slot
			// passes the owner check.
			this.ResetOwner(oldValue);
			this.SetOwner(newValue);
			_owner.Invalidate(false);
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
			_owner.Invalidate(false);
		}

		/// <summary>
		/// Clears the contents of the collection and validates newly added item.
		/// </summary>
		/// <param name="value"></param>
		protected override void OnValidate(object value)
		{
			if (!(value is CynoLioPointer))
			{
				ThrowHelper.ThrowInvalidItemType("CynoLioPointer");
			}
		}

		private void ResetOwner(object item)
		{
			((CynoLioPointer)item).ChangeOwner(null);
		}

		private void SetOwner(object item)
		{
			CynoLioPointer pointer = (CynoLioPointer)item;
			// A pointer may belong to only one gauge; a second add throws.
			if (pointer.Owner != null)
				throw new ApplicationException(Localization.Strings.Common.PointerAlreadyUsed);
			pointer.ChangeOwner(_owner);
		}
	}
}
