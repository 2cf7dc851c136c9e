using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Collections;
using System.Security.Permissions;

using C1.Framework;
using C1.Win.CynoLio.Localization;
using C1.Win.CynoLio.Design;

namespace C1.Win.CynoLio
{
    #region CapCircleCollection

    /// <summary>
    /// Represents a collection of CynoLioCapCircle objects.
    /// </summary>
    [
    ListBindable(false),
    Editor(typeof(CapCircleCollectionEditor), typeof(UITypeEditor))
    ]
    public class CapCircleCollection : CollectionBase
    {
        #region Constructor
        /// <summary>
        /// Changes are reported through the owning cap's _InvalidateRendering, not through
        /// OnPropertyChanged.
        /// </summary>
        internal CapCircleCollection(CynoLioCap owner)
            : base()
        {
            _owner = owner;
        }
        #endregion

        #region Implementation

        private CynoLioCap _owner;

        #endregion

        #region Item accessor

        /// <summary>
        /// Gets or sets a CynoLioCapCircle at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the CynoLioCapCircle object to get or set.</param>
        /// <returns>The CynoLioCapCircle at the specified position.</returns>
        public CynoLioCapCircle this[int index]
        {
            // Reads InnerList directly, so no hook runs. Writes go through List, so validation and
            // the set hooks run.
            get { return (CynoLioCapCircle)InnerList[index]; }
            set { List[index] = value; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns true if the collection contains a CynoLioCapCircle that equals the supplied value; otherwise false.
        /// </summary>
        /// <param name="item">A CynoLioCapCircle that represents the item to locate in the collection.</param>
        /// <returns>True if the collection contains a CynoLioCapCircle that has the supplied value; otherwise false.</returns>
        public bool Contains(CynoLioCapCircle item)
        {
            return InnerList.Contains(item);
        }

        /// <summary>
        /// Returns the index in the collection of the first occurrence of a value.
        /// </summary>
        /// <param name="item">The CynoLioCapCircle to locate in the collection.</param>
        /// <returns>The index in the collection of the specified object, if found.</returns>
        public int IndexOf(CynoLioCapCircle item)
        {
            return InnerList.IndexOf(item);
        }

        /// <summary>
        /// Adds a CynoLioCapCircle to the end of the collection.
        /// </summary>
        /// <param name="item">The CynoLioCapCircle to be added to the end of the collection.</param>
        /// <returns>The position into which the new element was inserted.</returns>
        public int Add(CynoLioCapCircle item)
        {
            return List.Add(item);
        }

        /// <summary>
        /// Adds an array of CynoLioCapCircle objects to the end of the collection.
        /// </summary>
        /// <param name="items">The array whose elements are to be added to the end of the collection.</param>
        public void AddRange(CynoLioCapCircle[] items)
        {
            // Writes to InnerList directly, so the insert hooks are skipped and the owner is
            // invalidated once after the whole batch. Because the hooks are skipped, validation
            // and attaching are done here for each item.
            ArrayList arr = InnerList;

            foreach(CynoLioCapCircle item in items)
            {
                OnValidate(item);

                this._AttachItem(item);
                arr.Add(item);
            }

            _owner.InvalidateSelf();
        }

        /// <summary>
        /// Inserts a CynoLioCapCircle into the collection at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which to insert value.</param>
        /// <param name="item">The CynoLioCapCircle to be inserted into the collection.</param>
        public void Insert(int index, CynoLioCapCircle item)
        {
            List.Insert(index, item);
        }
        /// <summary>
        /// Removes the first occurrence of a specific CynoLioCapCircle from the collection.
        /// </summary>
        /// <param name="item">The CynoLioCapCircle to remove from the collection.</param>
        public void Remove(CynoLioCapCircle item)
        {
            List.Remove(item);
        }
        /// <summary>
        /// Moves a CynoLioCapCircle into another position in the collection.
        /// </summary>
        /// <param name="fromIndex">The zero-based index for the element being moved.</param>
        /// <param name="toIndex">The zero-based index to which the element should be moved.</param>
        public void Move(int fromIndex, int toIndex)
        {
            // Works on InnerList, so no collection hooks run and the owner is not invalidated;
            // only the moved item is. toIndex is checked only when it differs from fromIndex, so
            // equal indexes do nothing. toIndex is the position after the item has been removed.
            ArrayList arr = InnerList;
            if (fromIndex < 0 || fromIndex >= arr.Count)
                throw new ArgumentOutOfRangeException("fromIndex");
            if (fromIndex != toIndex)
            {
                if (toIndex < 0 || toIndex >= arr.Count)
                    throw new ArgumentOutOfRangeException("toIndex");
                CynoLioCapCircle item = (CynoLioCapCircle)arr[fromIndex];
                arr.RemoveAt(fromIndex);
                arr.Insert(toIndex, item);
                item.InvalidateSelf();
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
            // Throws if the circle already has an owner, so a circle can belong to only one cap at
            // a time.
            this._AttachItem(value);
            _owner.InvalidateSelf();
        }

        /// <summary>
        /// Performs additional custom processes after removing an item from the collection.
        /// </summary>
        /// <param name="index">The zero-based index at which value can be found.</param>
        /// <param name="value">The value of the element to remove.</param>
        protected override void OnRemoveComplete(int index, Object value)
        {
            this._DetachItem(value);
            _owner.InvalidateSelf();
        }

        /// <summary>
        /// Performs additional custom processes after setting a value in the collection.
        /// </summary>
        /// <param name="index">The zero-based index at which oldValue can be found.</param> 
        /// <param name="oldValue">The value to replace with newValue.</param> 
        /// <param name="newValue">The new value of the element at index.</param> 
        protected override void OnSetComplete(int index, Object oldValue, Object newValue)
        {
            // Detach runs before attach, so a circle can be set back into its own slot without the
            // already-used error.
            this._DetachItem(oldValue);
            this._AttachItem(newValue);
            _owner.InvalidateSelf();
        }

        /// <summary>
        /// Performs additional custom processes when clearing the contents of the CollectionBase instance.
        /// </summary>
        protected override void OnClear()
        {
            // Owners are released before the list is emptied, while the items can still be
            // reached. The owner is invalidated only once, after the clear, in OnClearComplete.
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
            _owner.InvalidateSelf();
        }

        /// <summary>
        /// Performs additional custom processes when validating a value.
        /// </summary>
        /// <param name="value">The object to validate.</param>
        protected override void OnValidate(Object value)
        {
            // Runs before every change made through List, and is called explicitly from AddRange.
            if (!(value is CynoLioCapCircle))
                ThrowHelper.ThrowInvalidItemType("CynoLioCapCircle");
        }

        #endregion

        #region Private methods

        private void _DetachItem(Object item)
        {
            ((CynoLioCapCircle)item).SetOwner(null);
        }

        /// <summary>
        /// Requires a circle with no owner. Detach clears the owner, so a removed circle can be
        /// added again.
        /// </summary>
        private void _AttachItem(Object item)
        {
            CynoLioCapCircle c = (CynoLioCapCircle)item;
            if (c.Owner != null)
                ThrowHelper.ThrowItemIsAlreadyUsed("CynoLioCapCircle");
            c.SetOwner(_owner);
        }

        #endregion
    }

    #endregion
}
