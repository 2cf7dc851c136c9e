using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;

using C1.Framework;
using C1.Win.CynoLio.Localization;
using C1.Win.CynoLio.Design;

namespace C1.Win.CynoLio
{
	#region ClippingCollection

    /// <summary>
    /// A collection of CynoLioClipping objects whose owner is notified through
    /// Invalidate(true) after every change.
    /// </summary>
    [
    ListBindable(false),
    Editor(typeof(ClippingCollectionEditor), typeof(UITypeEditor))
    ]
	public class ClippingCollection : CollectionBase
	{
        #region Constructor
        internal ClippingCollection(IGaugeElementOwner owner) : base()
		{
			this._owner = owner;
		}
		#endregion

		#region Implementation

		private IGaugeElementOwner _owner;

		#endregion

		#region Item accessor

		/// <summary>
		/// Gets or sets a CynoLioClipping at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the CynoLioClipping object to get or set.</param>
		/// <returns>The CynoLioClipping at the specified position.</returns>
		public CynoLioClipping this[int index]
		{
			get {	return (CynoLioClipping)InnerList[index]; }
			// Reads use InnerList with no hook. Writes go through List, so validation and the
			// attach and detach hooks run.
			set {	List[index] = (CynoLioClipping)value; }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Returns true if the collection contains a CynoLioClipping that equals the supplied value; otherwise false.
		/// </summary>
		/// <param name="item">A CynoLioClipping that represents the item to locate in the collection.</param>
		/// <returns>True if the collection contains a CynoLioClipping that has the supplied value; otherwise false.</returns>
		public bool Contains(CynoLioClipping item) {
			return InnerList.Contains(item);
		}

		/// <summary>
		/// Returns the index in the collection of the first occurrence of a value.
		/// </summary>
		/// <param name="item">The CynoLioClipping to locate in the collection.</param>
		/// <returns>The index in the collection of the specified object, if found.</returns>
		public int IndexOf(CynoLioClipping item){
			return InnerList.IndexOf(item);
		}

		/// <summary>
		/// Adds a CynoLioClipping to the end of the collection.
		/// </summary>
		/// <param name="item">The CynoLioClipping to be added to the end of the collection.</param>
		/// <returns>The position into which the new element was inserted.</returns>
		public int Add(CynoLioClipping item) {
			return List.Add(item);
		}

		/// <summary>
		/// Adds an array of CynoLioClipping objects to the end of the collection.
		/// </summary>
		/// <param name="items">The array whose elements are to be added to the end of the collection.</param>
		public void AddRange(CynoLioClipping[] items)
		{
			// Bypasses the insert hooks, so each item is validated and attached here and the owner
			// is notified once for the whole batch.
			ArrayList arr = InnerList;
			foreach(CynoLioClipping item in items)
			{
				OnValidate(item);
				this._AttachItem(item);
				arr.Add(item);
			}
			_owner.Invalidate(true);
		}

		/// <summary>
		/// Inserts a CynoLioClipping into the collection at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which to insert value.</param>
		/// <param name="item">The CynoLioClipping to be inserted into the collection.</param>
		public void Insert(int index, CynoLioClipping item) {
			List.Insert(index, item);
		}

		/// <summary>
		/// Removes the first occurrence of a specific CynoLioClipping from the collection.
		/// </summary>
		/// <param name="item">The CynoLioClipping to remove from the collection.</param>
		public void Remove(CynoLioClipping item) {
			List.Remove(item);
		}

		/// <summary>
		/// Moves a CynoLioClipping into another position in the collection.
		/// </summary>
		/// <param name="fromIndex">The zero-based index for the element being moved.</param>
		/// <param name="toIndex">The zero-based index to which the element should be moved.</param>
		public void Move(int fromIndex, int toIndex)
		{
			// Reorders InnerList directly. Only the moved clipping is invalidated; the owner is
			// not notified. toIndex is checked only when it differs from fromIndex.
			ArrayList arr = InnerList;
			if (fromIndex < 0 || fromIndex >= arr.Count)
				throw new ArgumentOutOfRangeException("fromIndex");
			if (fromIndex != toIndex)
			{
				if (toIndex < 0 || toIndex >= arr.Count)
					throw new ArgumentOutOfRangeException("toIndex");
				CynoLioClipping item = (CynoLioClipping)arr[fromIndex];
				arr.RemoveAt(fromIndex);
				arr.Insert(toIndex, item);
				item.NotifyPropertyChanged();
			}
		}

		#endregion

		#region Collection overrides

		/// <summary>
		/// Performs additional custom processes after inserting a new item into the collection.
		/// </summary>
		/// <param name="index">The zero-based index at which to insert value.</param>
		/// <param name="value">The value of the element to insert.</param>
		protected override void OnInsertComplete(int index, Object value)
		{
			this._AttachItem(value);
			_owner.Invalidate(true);
		}

		/// <summary>
		/// Performs additional custom processes after removing an item from the collection.
		/// </summary>
		/// <param name="index">The zero-based index at which value can be found.</param>
		/// <param name="value">The value of the element to remove.</param>
		protected override void OnRemoveComplete(int index, Object value)
		{
			this._DetachItem(value);
			_owner.Invalidate(true);
		}

		/// <summary>
		/// Performs additional custom processes after setting a value in the collection.
		/// </summary>
		/// <param name="index">The zero-based index at which oldValue can be found.</param> 
		/// <param name="oldValue">The value to replace with newValue.</param> 
		/// <param name="newValue">The new value of the element at index.</param> 
		protected override void OnSetComplete(int index, Object oldValue, Object newValue)
		{
			// Detach runs before attach, so setting a clipping into its own slot does not raise
			// the already-used error.
			this._DetachItem(oldValue);
			this._AttachItem(newValue);
			_owner.Invalidate(true);
		}

		/// <summary>
		/// Performs additional custom processes when clearing the contents of the CollectionBase instance.
		/// </summary>
		protected override void OnClear()
		{
			// Clears the owner of every item before the list is emptied. The single owner
			// notification follows in OnClearComplete.
			ArrayList arr = InnerList;
			for (int i = 0; i < arr.Count; i++)
			{
				this._DetachItem(arr[i]);
			}
		}

		/// <summary>
		/// Performs additional custom processes after clearing the contents of the CollectionBase instance.
		/// </summary>
		protected override void OnClearComplete()
		{
			_owner.Invalidate(true);
		}

		/// <summary>
		/// Performs additional custom processes when validating a value.
		/// </summary>
		/// <param name="value">The object to validate.</param>
		protected override void OnValidate(Object value)
		{
			if (!(value is CynoLioClipping))
				ThrowHelper.ThrowInvalidItemType("CynoLioClipping");
		}
		
		#endregion

		#region Private methods

		private void _DetachItem(Object item)
		{
			((CynoLioClipping)item).OwnerInternal = null;
		}

		/// <summary>
		/// A clipping can belong to only one owner. Adding one that is still attached elsewhere
		/// throws.
		/// </summary>
		private void _AttachItem(Object item)
		{
			CynoLioClipping o = (CynoLioClipping)item;
			if (o.OwnerInternal != null)
				ThrowHelper.ThrowItemIsAlreadyUsed("CynoLioClipping");
			o.OwnerInternal = _owner;
		}

		#endregion
	}

	#endregion
}
