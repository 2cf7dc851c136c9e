using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using C1.Win.CynoLio.Design;

namespace C1.Win.CynoLio
{
    /// <summary>
    /// Represents a typed collection of CynoLioValueImage objects.
    /// </summary>
    [Editor(typeof(ValueImageCollectionEditor), typeof(UITypeEditor))]
    [ListBindable(false)]
    public class ValueImageCollection : System.Collections.CollectionBase, IComparer<CynoLioValueImage>
    {
        /// <summary>
        /// Parent element that every attached item's _owner is set to; invalidation after a change
        /// is routed through it.
        /// </summary>
        private IGaugeElementOwner _owner;

        /// <summary>
        /// Creates a new instance of ValueImageCollection.
        /// </summary>
        internal ValueImageCollection(IGaugeElementOwner owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// Gets or sets the CynoLioValueImage object at the specified index.
        /// <para>Notation: myCollection[index]</para>
        /// </summary>
        /// <param name="index">Integer index value into the typed collection object.</param>
        /// <returns>Returns the CynoLioValueImage object at the specified index.</returns>
        public CynoLioValueImage this[int index]
        {
            get { return (InnerList[index] as CynoLioValueImage); }
            set { this.List[index] = value; }
        }

        /// <summary>
        /// Linear search returning the first item whose ViewTag matches, or null if none does; used
        /// to map saved view data back onto existing items.
        /// </summary>
        internal CynoLioValueImage GetByViewTag(long viewTag)
        {
            foreach (CynoLioValueImage item in InnerList)
            {
                if (item.ViewTag == viewTag)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Determines whether the specified CynoLioValueImage object is located
        /// in the CynoLioValueImage collection.
        /// </summary>
        /// <param name="item">
        /// The CynoLioValueImage to search for in the collection.
        /// </param>
        /// <returns>
        /// <b>true</b> if the CynoLioValueImage is located in the collection; 
        /// otherwise, <b>false</b>.
        /// </returns>
        public bool Contains(CynoLioValueImage item)
        {
            return InnerList.Contains(item);
        }

        /// <summary>
        /// Gets the index value for the specified CynoLioValueImage object.
        /// </summary>
        /// <param name="item">
        /// The CynoLioValueImage for which to get the collection index.
        /// </param>
        /// <returns>
        /// Returns the index value for the specified CynoLioValueImage.
        /// </returns>
        public int IndexOf(CynoLioValueImage item)
        {
            return InnerList.IndexOf(item);
        }

        /// <summary>
        /// Adds a CynoLioValueImage object to the end of the collection.
        /// </summary>
        /// <param name="item">The CynoLioValueImage object to add.</param>
        public int Add(CynoLioValueImage item)
        {
            return List.Add(item);
        }

        /// <summary>
        /// Adds the elements of the specified array to the end of the collection.
        /// </summary>
        /// <param name="items">
        /// An array of CynoLioValueImage objects to add to the end of the collection.
        /// </param>
        public void AddRange(CynoLioValueImage[] items)
        {
            // Writes to InnerList directly so that the base class hooks do not fire for each item.
            // Validation and attaching are done by hand here, and the owner is invalidated once at
            // the end.
            ArrayList innerList = InnerList;
            foreach (CynoLioValueImage item in items)
            {
                OnValidate(item);
                // Attaching throws if the item already has an owner. Items added before that point
                // stay in the list, so a failing array is only partly added.
                AttachItem(item);
                innerList.Add(item);
            }
            ((IGaugeElementOwner)_owner).Invalidate(true);
        }

        /// <summary>
        /// Inserts a CynoLioValueImage object into the collection at the specified index. 
        /// </summary>
        /// <param name="index">The zero-based index value to add the CynoLioValueImage.</param>
        /// <param name="item">The CynoLioValueImage object to add.</param>
        public void Insert(int index, CynoLioValueImage item)
        {
            List.Insert(index, item);
        }

        /// <summary>
        /// Removes a CynoLioValueImage object from the collection.
        /// </summary>
        /// <param name="item">The CynoLioValueImage object to remove.</param>
        public void Remove(CynoLioValueImage item)
        {
            List.Remove(item);
        }

        /// <summary>
        /// Removes all the elements in the list and disposes them.
        /// </summary>
        public void ClearAndDispose()
        {
            // The snapshot is taken before Clear because Clear detaches the items and empties
            // InnerList. Disposal then runs on items that are no longer owned.
            if (Count > 0)
            {
                ArrayList array = (ArrayList)InnerList.Clone();
                Clear();
                for (int i = 0; i < array.Count; i++)
                {
                    ((CynoLioValueImage)array[i]).Dispose_();
                }
            }
        }

        /// <summary>
        /// Moves an item in the collection from one index to another.
        /// </summary>
        /// <param name="fromIndex">The index of the item to move.</param>
        /// <param name="toIndex">The destination index of the item.</param>
        public void Move(int fromIndex, int toIndex)
        {
            ArrayList innerList = this.InnerList;
            // toIndex is checked only when it differs from fromIndex, so a move onto the same
            // index is a no-op once fromIndex is valid.
            if (fromIndex < 0 || fromIndex >= innerList.Count)
                throw new ArgumentOutOfRangeException("fromIndex");
            if (fromIndex != toIndex)
            {
                if (toIndex < 0 || toIndex >= innerList.Count)
                    throw new ArgumentOutOfRangeException("toIndex");
                CynoLioValueImage gaugeValueImage = (CynoLioValueImage)innerList[fromIndex];
                // After the removal the list is one shorter. toIndex is therefore the final
                // position of the item, not the slot before the removal; moving 0 to 2 in [A,B,C]
                // gives [B,C,A].
                innerList.RemoveAt(fromIndex);
                innerList.Insert(toIndex, (object)gaugeValueImage);                
                // The reorder bypasses the base class hooks, so this call is the only change
                // notification a move produces.
                gaugeValueImage.Invalidate_();
            }
        }

        /// <summary>
        /// Performs additional custom processes after inserting a new element into the collection.
        /// </summary>
        protected override void OnInsertComplete(int index, object value)
        {
            AttachItem(value);
            ((IGaugeElementOwner)_owner).Invalidate(true);
        }

        /// <summary>
        /// Performs additional custom processes when removing an element from the collection.
        /// </summary>
        protected override void OnRemoveComplete(int index, object value)
        {
            DetachItem(value);
            ((IGaugeElementOwner)_owner).Invalidate(true);
        }

        /// <summary>
        /// Performs additional custom processes after setting a value in the collection.
        /// </summary>
        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            DetachItem(oldValue);
            AttachItem(newValue);
            ((IGaugeElementOwner)_owner).Invalidate(true);
        }

        /// <summary>
        /// Performs additional custom processes when clearing the contents of the collection.
        /// </summary>
        protected override void OnClear()
        {
            // Runs before the base class empties the list, while the items are still there to be
            // detached.
            ArrayList innerList = InnerList;
            for (int i = 0; i < innerList.Count; i++)
            {
                DetachItem(innerList[i]);
            }
        }

        /// <summary>
        /// Performs additional custom processes after clearing the contents of the collection.
        /// </summary>
        protected override void OnClearComplete()
        {
            ((IGaugeElementOwner)_owner).Invalidate(true);
        }

        /// <summary>
        /// Performs additional custom processes when validating a value.
        /// </summary>
        protected override void OnValidate(object value)
        {
            if (!(value is CynoLioValueImage)) ThrowHelper.ThrowInvalidItemType(typeof(CynoLioValueImage).Name);
        }

        private void DetachItem(object value)
        {
            ((CynoLioValueImage)value).Owner_ = null;
        }

        private void AttachItem(object value)
        {
            CynoLioValueImage gaugeValueImage = (CynoLioValueImage)value;
            // An item may belong to only one collection at a time. It has to be removed, which
            // clears _owner, before it can be added elsewhere.
            if (gaugeValueImage.Owner_ != null)
                ThrowHelper.ThrowItemIsAlreadyUsed(typeof(CynoLioValueImage).Name);
            gaugeValueImage.Owner_ = (IGaugeElementOwner)_owner;
        }

        /// <summary>
        /// True when some item follows a pointer reading, meaning a pointer index is set and no
        /// fixed Value is given.
        /// </summary>
        internal bool IsLinkedToAnyPointer()
        {
            foreach (CynoLioValueImage valueImage in InnerList)
            {
                if (valueImage.PointerIndex >= 0 && double.IsNaN(valueImage.Value))
                {
                    return true;
                }
            }
            return false;
        }
               
        /// <summary>
        /// Orders items by InnerValue and breaks ties by collection position, so equal values keep
        /// their list order. Images at 5 with indexes 2 and 0 sort as index 0 first.
        /// </summary>
        int IComparer<CynoLioValueImage>.Compare(CynoLioValueImage x, CynoLioValueImage y)
        {
            if (x.InnerValue < y.InnerValue) return -1;
            if (x.InnerValue > y.InnerValue) return 1;
            return x.InnerPointerIndex - y.InnerPointerIndex;
        }

        /// <summary>
        /// Cached list reused on every call. The result of GetSortedItems is overwritten by the
        /// next call and must not be kept.
        /// </summary>
        private List<CynoLioValueImage> _itemList = new List<CynoLioValueImage>();

        internal List<CynoLioValueImage> GetSortedItems(CynoLioDecorator owner)
        {
            _itemList.Clear();
            CynoLioBase gauge = owner.Owner;  
            ArrayList items = InnerList;
            for (int i = 0; i < items.Count; i++)
            {
                CynoLioValueImage valueImage = (CynoLioValueImage)items[i];

                // A shared image with the matching name takes precedence; otherwise the item's own
                // CustomImage is used.
                CommonImage commonImage = gauge.GetCommonImage(valueImage.CustomImage.CommonImageName);
                valueImage.InnerCustomImage = commonImage != null ? commonImage.CynoLioCustomImage : valueImage.CustomImage;
                
                // Index has to be set before sorting because the comparer uses it to break ties.
                valueImage.InnerPointerIndex = i;
                // A fixed Value wins over PointerIndex. Items with neither are left out.
                if (!double.IsNaN(valueImage.Value)) 
                {
                    //show image at static value
                    valueImage.InnerValue = valueImage.Value;
                    _itemList.Add(valueImage);
                } 
                else if (valueImage.PointerIndex >= 0) 
                {
                    //show image at value of pointer
                    valueImage.InnerValue = gauge.GetPointerValue(valueImage.PointerIndex, owner.RequiresPointers());
                    // Pointer readings that come back as NaN are skipped, so those images are not
                    // shown.
                    if (!double.IsNaN(valueImage.InnerValue)) _itemList.Add(valueImage);
                }
            }            
            _itemList.Sort(this);
            return _itemList;
        }
    }
}
