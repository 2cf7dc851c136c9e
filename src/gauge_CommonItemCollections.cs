using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Collections;

using C1.Framework;
using C1.Win.CynoLio.Localization;
using C1.Win.CynoLio.Design;


namespace C1.Win.CynoLio
{
    #region CommonItemCollection base class

    /// <summary>
    /// Base class for collections of named shared items. Name lookups, ownership, clearing and
    /// change notification live here; typed access lives in the subclasses.
    /// </summary>
    [ListBindable(false)]
    public class CommonItemCollection : CollectionBase
    {
        #region Constructor
        internal CommonItemCollection(IGaugeElementOwner owner)
            : base()
        {
            this._owner = owner;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Returns true if the collection contains an item that has the specified name; otherwise false.
        /// </summary>
        /// <param name="name">The name of the element to locate in the collection.</param>
        /// <returns>True if the collection contains an item that has the specified name; otherwise false.</returns>
        public bool Contains(string name)
        {
            // Null or empty names never match, even if an item has an empty name. The comparison
            // is ordinal and case-sensitive.
            if (!string.IsNullOrEmpty(name))
            {
                ArrayList arr = InnerList;
                for (int i = 0; i < arr.Count; i++)
                {
                    if (string.Equals(name, ((CommonItem)arr[i]).Name))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the index in the collection of the first element that has the specified name.
        /// </summary>
        /// <param name="name">The name of the element to locate in the collection.</param>
        /// <returns>The zero-based index in the collection of the element that has the specified name, if found; otherwise -1.</returns>
        public int IndexOf(string name)
        {
            // Returns the first match, so when names repeat the later items cannot be reached by
            // name. Null or empty names return -1.
            if (!string.IsNullOrEmpty(name))
            {
                ArrayList arr = InnerList;
                for (int i = 0; i < arr.Count; i++)
                {
                    if (string.Equals(name, ((CommonItem)arr[i]).Name))
                        return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Clears the collection and disposes all the elements inside.
        /// </summary>
        public void ClearAndDispose()
        {
            if (Count > 0)
            {
                // The list is copied first because Clear empties InnerList. Items are detached and
                // the owner notified before any item is disposed.
                ArrayList elements = (ArrayList)InnerList.Clone();
                this.Clear();
                for (int i = 0; i < elements.Count; i++)
                {
                    ((CommonItem)elements[i]).Dispose();
                }
            }
        }

        /// <summary>
        /// Moves a GaugeElement to another position in the collection.
        /// </summary>
        /// <param name="fromIndex">The zero-based index for the element being moved.</param>
        /// <param name="toIndex">The zero-based index to which the element should be moved.</param>
        public void Move(int fromIndex, int toIndex)
        {
            // Reorders InnerList directly, so no hooks run and the owner is not notified; the
            // moved item's cache is invalidated instead. toIndex is checked only when it differs
            // from fromIndex and is the position after removal.
            ArrayList arr = InnerList;
            if (fromIndex < 0 || fromIndex >= arr.Count)
                throw new ArgumentOutOfRangeException("fromIndex");
            if (fromIndex != toIndex)
            {
                if (toIndex < 0 || toIndex >= arr.Count)
                    throw new ArgumentOutOfRangeException("toIndex");
                CommonItem element = (CommonItem)arr[fromIndex];
                arr.RemoveAt(fromIndex);
                arr.Insert(toIndex, element);
                element.OnChanged();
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
            // Throws if the item already has an owner. List has already inserted the item at this
            // point.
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
            // Detach runs before attach, so re-setting the same item at its own index is allowed.
            this._DetachItem(oldValue);
            this._AttachItem(newValue);
            _owner.Invalidate(true);
        }

        /// <summary>
        /// Performs additional custom processes when clearing the contents of the CollectionBase instance.
        /// </summary>
        protected override void OnClear()
        {
            // Clears each item's owner while the items are still in the list. The owner is
            // notified once, in OnClearComplete.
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
        #endregion

        #region Internal stuff

        internal IGaugeElementOwner Owner
        {
            get { return _owner; }
        }

        internal void _DetachItem(Object item)
        {
            ((CommonItem)item).OwnerInternal = null;
        }

        /// <summary>
        /// An item can have only one owner. Subclass AddRange methods call this directly because
        /// they bypass the insert hooks.
        /// </summary>
        internal void _AttachItem(Object item)
        {
            CommonItem o = (CommonItem)item;
            if (o.OwnerInternal != null)
                ThrowHelper.ThrowItemIsAlreadyUsed("CommonItem");
            o.OwnerInternal = this._owner;
        }

        /// <summary>
        /// Adds the non-empty names in list order, and repeats a name if it repeats in the list.
        /// Item.Name must not be null, or reading Length throws.
        /// </summary>
        internal void _GetNames(System.Collections.IList names)
        {
            ArrayList arr = InnerList;
            for (int i = 0; i < arr.Count; i++)
            {
                CommonItem item = (CommonItem)arr[i];
                if (item.Name.Length > 0)
                    names.Add(item.Name);
            }
        }

        #endregion

        #region Private fields

        private IGaugeElementOwner _owner;

        #endregion
    }

    #endregion

    #region CommonBorderCollection

    /// <summary>
    /// Represents a collection of CommonBorder objects.
    /// </summary>
    [
    ListBindable(false),
    Editor(typeof(CommonBorderCollectionEditor), typeof(UITypeEditor))
    ]
    public class CommonBorderCollection : CommonItemCollection
    {
        #region Constructor

        internal CommonBorderCollection(IGaugeElementOwner owner)
            : base(owner)
        {
        }

        #endregion

        /// <summary>
        /// Gets or sets a CommonBorder at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the CommonBorder object to get or set.</param>
        /// <returns>The CommonBorder at the specified position.</returns>
        public CommonBorder this[int index]
        {
            get { return (CommonBorder)InnerList[index]; }
            // Goes through List, so the subclass OnValidate and the attach and detach hooks run.
            set { List[index] = value; }
        }

        /// <summary>
        /// Gets a CommonBorder that has the specified name.
        /// </summary>
        public CommonBorder this[string name]
        {
            // Returns null when the name is null, empty or not found, and the first item when the
            // name repeats.
            get
            {
                int i = IndexOf(name);
                return i >= 0 ? (CommonBorder)InnerList[i] : null;
            }
        }

        /// <summary>
        /// Returns true if the collection contains a CommonBorder that equals the supplied value; otherwise false.
        /// </summary>
        /// <param name="item">A CommonBorder that represents the item to locate in the collection.</param>
        /// <returns>True if the collection contains a CommonBorder that has the supplied value; otherwise false.</returns>
        public bool Contains(CommonBorder item)
        {
            return InnerList.Contains(item);
        }

        /// <summary>
        /// Returns the index in the collection of the first occurrence of a value.
        /// </summary>
        /// <param name="item">The CommonBorder to locate in the collection.</param>
        /// <returns>The index in the collection of the specified object, if found.</returns>
        public int IndexOf(CommonBorder item)
        {
            return InnerList.IndexOf(item);
        }

        /// <summary>
        /// Adds a CommonBorder to the end of the collection.
        /// </summary>
        /// <param name="item">The CommonBorder to be added to the end of the collection.</param>
        /// <returns>The position into which the new element was inserted.</returns>
        public int Add(CommonBorder item)
        {
            return List.Add(item);
        }

        /// <summary>
        /// Adds an array of CommonBorder objects to the end of the collection.
        /// </summary>
        /// <param name="items">The array whose elements are to be added to the end of the collection.</param>
        public void AddRange(CommonBorder[] items)
        {
            // Bypasses the insert hooks. Each item is validated and attached here, and the owner
            // is notified once after the loop.
            ArrayList arr = InnerList;
            foreach (CommonBorder item in items)
            {
                OnValidate(item);
                this._AttachItem(item);
                arr.Add(item);
            }
            Owner.Invalidate(true);
        }

        /// <summary>
        /// Inserts a CommonBorder into the collection at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which to insert value.</param>
        /// <param name="item">The CommonBorder to be inserted into the collection.</param>
        public void Insert(int index, CommonBorder item)
        {
            List.Insert(index, item);
        }

        /// <summary>
        /// Removes the first occurrence of a specific CommonBorder from the collection.
        /// </summary>
        /// <param name="item">The CommonBorder to remove from the collection.</param>
        public void Remove(CommonBorder item)
        {
            List.Remove(item);
        }

        /// <summary>
        /// Performs additional custom processes when validating a value.
        /// </summary>
        /// <param name="value">The object to validate.</param>
        protected override void OnValidate(Object value)
        {
            // This type check applies to every change made through List and to AddRange. Other
            // subclasses use the same pattern with their own item type.
            if (!(value is CommonBorder))
                ThrowHelper.ThrowInvalidItemType("CommonBorder");
        }
    }

    #endregion

    #region CommonFillingCollection

    /// <summary>
    /// Represents a collection of CommonFilling objects.
    /// </summary>
    [
    ListBindable(false),
    Editor(typeof(CommonFillingCollectionEditor), typeof(UITypeEditor))
    ]
    public class CommonFillingCollection : CommonItemCollection
    {
        #region Constructor

        internal CommonFillingCollection(IGaugeElementOwner owner)
            : base(owner)
        {
        }

        #endregion

        /// <summary>
        /// Gets or sets a CommonFilling at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the CommonFilling object to get or set.</param>
        /// <returns>The CommonFilling at the specified position.</returns>
        public CommonFilling this[int index]
        {
            get { return (CommonFilling)InnerList[index]; }
            set { List[index] = value; }
        }

        /// <summary>
        /// Gets a CommonFilling that has the specified name.
        /// </summary>
        public CommonFilling this[string name]
        {
            // Returns null when no item has this name; otherwise returns the first item with it.
            get
            {
                int i = IndexOf(name);
                return i >= 0 ? (CommonFilling)InnerList[i] : null;
            }
        }

        /// <summary>
        /// Returns true if the collection contains a CommonFilling that equals the supplied value; otherwise false.
        /// </summary>
        /// <param name="item">A CommonFilling that represents the item to locate in the collection.</param>
        /// <returns>True if the collection contains a CommonFilling that has the supplied value; otherwise false.</returns>
        public bool Contains(CommonFilling item)
        {
            return InnerList.Contains(item);
        }

        /// <summary>
        /// Returns the index in the collection of the first occurrence of a value.
        /// </summary>
        /// <param name="item">The CommonFilling to locate in the collection.</param>
        /// <returns>The index in the collection of the specified object, if found.</returns>
        public int IndexOf(CommonFilling item)
        {
            return InnerList.IndexOf(item);
        }

        /// <summary>
        /// Adds a CommonFilling to the end of the collection.
        /// </summary>
        /// <param name="item">The CommonFilling to be added to the end of the collection.</param>
        /// <returns>The position into which the new element was inserted.</returns>
        public int Add(CommonFilling item)
        {
            return List.Add(item);
        }

        /// <summary>
        /// Adds an array of CommonFilling objects to the end of the collection.
        /// </summary>
        /// <param name="items">The array whose elements are to be added to the end of the collection.</param>
        public void AddRange(CommonFilling[] items)
        {
            // Bypasses the insert hooks, so each item is validated and attached here and the owner
            // is notified once for the batch.
            ArrayList arr = InnerList;
            foreach (CommonFilling item in items)
            {
                OnValidate(item);
                this._AttachItem(item);
                arr.Add(item);
            }
            Owner.Invalidate(true);
        }

        /// <summary>
        /// Inserts a CommonFilling into the collection at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which to insert value.</param>
        /// <param name="item">The CommonFilling to be inserted into the collection.</param>
        public void Insert(int index, CommonFilling item)
        {
            List.Insert(index, item);
        }

        /// <summary>
        /// Removes the first occurrence of a specific CommonFilling from the collection.
        /// </summary>
        /// <param name="item">The CommonFilling to remove from the collection.</param>
        public void Remove(CommonFilling item)
        {
            List.Remove(item);
        }

        /// <summary>
        /// Performs additional custom processes when validating a value.
        /// </summary>
        /// <param name="value">The object to validate.</param>
        protected override void OnValidate(Object value)
        {
            if (!(value is CommonFilling))
                ThrowHelper.ThrowInvalidItemType("CommonFilling");
        }
    }

    #endregion

    #region CommonFontCollection

    /// <summary>
    /// Represents a collection of CommonFont objects.
    /// </summary>
    [
    ListBindable(false),
    Editor(typeof(CommonFontCollectionEditor), typeof(UITypeEditor))
    ]
    public class CommonFontCollection : CommonItemCollection
    {
        #region Constructor

        internal CommonFontCollection(IGaugeElementOwner owner)
            : base(owner)
        {
        }

        #endregion

        /// <summary>
        /// Gets or sets a CommonFont at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the CommonFont object to get or set.</param>
        /// <returns>The CommonFont at the specified position.</returns>
        public CommonFont this[int index]
        {
            get { return (CommonFont)InnerList[index]; }
            set { List[index] = value; }
        }

        /// <summary>
        /// Gets a CommonFont that has the specified name.
        /// </summary>
        public CommonFont this[string name]
        {
            get
            {
                // Returns null on a miss, and the first match when names repeat.
                int i = IndexOf(name);
                return i >= 0 ? (CommonFont)InnerList[i] : null;
            }
        }

        /// <summary>
        /// Returns true if the collection contains a CommonFont that equals the supplied value; otherwise false.
        /// </summary>
        /// <param name="item">A CommonFont that represents the item to locate in the collection.</param>
        /// <returns>True if the collection contains a CommonFont that has the supplied value; otherwise false.</returns>
        public bool Contains(CommonFont item)
        {
            return InnerList.Contains(item);
        }

        /// <summary>
        /// Returns the index in the collection of the first occurrence of a value.
        /// </summary>
        /// <param name="item">The CommonFont to locate in the collection.</param>
        /// <returns>The index in the collection of the specified object, if found.</returns>
        public int IndexOf(CommonFont item)
        {
            return InnerList.IndexOf(item);
        }

        /// <summary>
        /// Adds a CommonFont to the end of the collection.
        /// </summary>
        /// <param name="item">The CommonFont to be added to the end of the collection.</param>
        /// <returns>The position into which the new element was inserted.</returns>
        public int Add(CommonFont item)
        {
            return List.Add(item);
        }

        /// <summary>
        /// Adds an array of CommonFont objects to the end of the collection.
        /// </summary>
        /// <param name="items">The array whose elements are to be added to the end of the collection.</param>
        public void AddRange(CommonFont[] items)
        {
            // Bypasses the insert hooks, so each item is validated and attached here and the owner
            // is notified once for the batch.
            ArrayList arr = InnerList;
            foreach (CommonFont item in items)
            {
                OnValidate(item);
                this._AttachItem(item);
                arr.Add(item);
            }
            Owner.Invalidate(true);
        }

        /// <summary>
        /// Inserts a CommonFont into the collection at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which to insert value.</param>
        /// <param name="item">The CommonFont to be inserted into the collection.</param>
        public void Insert(int index, CommonFont item)
        {
            List.Insert(index, item);
        }

        /// <summary>
        /// Removes the first occurrence of a specific CommonFont from the collection.
        /// </summary>
        /// <param name="item">The CommonFont to remove from the collection.</param>
        public void Remove(CommonFont item)
        {
            List.Remove(item);
        }

        /// <summary>
        /// Performs additional custom processes when validating a value.
        /// </summary>
        /// <param name="value">The object to validate.</param>
        protected override void OnValidate(Object value)
        {
            if (!(value is CommonFont))
                ThrowHelper.ThrowInvalidItemType("CommonFont");
        }
    }

    #endregion

    #region CommonGradientCollection

    /// <summary>
    /// Represents a collection of CommonGradient objects.
    /// </summary>
    [
    ListBindable(false),
    Editor(typeof(CommonGradientCollectionEditor), typeof(UITypeEditor))
    ]
    public class CommonGradientCollection : CommonItemCollection
    {
        #region Constructor

        internal CommonGradientCollection(IGaugeElementOwner owner)
            : base(owner)
        {
        }

        #endregion

        /// <summary>
        /// Gets or sets a CommonGradient at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the CommonGradient object to get or set.</param>
        /// <returns>The CommonGradient at the specified position.</returns>
        public CommonGradient this[int index]
        {
            get { return (CommonGradient)InnerList[index]; }
            set { List[index] = value; }
        }

        /// <summary>
        /// Gets a CommonGradient that has the specified name.
        /// </summary>
        public CommonGradient this[string name]
        {
            get
            {
                // Returns null on a miss, and the first match when names repeat.
                int i = IndexOf(name);
                return i >= 0 ? (CommonGradient)InnerList[i] : null;
            }
        }

        /// <summary>
        /// Returns true if the collection contains a CommonGradient that equals the supplied value; otherwise false.
        /// </summary>
        /// <param name="item">A CommonGradient that represents the item to locate in the collection.</param>
        /// <returns>True if the collection contains a CommonGradient that has the supplied value; otherwise false.</returns>
        public bool Contains(CommonGradient item)
        {
            return InnerList.Contains(item);
        }

        /// <summary>
        /// Returns the index in the collection of the first occurrence of a value.
        /// </summary>
        /// <param name="item">The CommonGradient to locate in the collection.</param>
        /// <returns>The index in the collection of the specified object, if found.</returns>
        public int IndexOf(CommonGradient item)
        {
            return InnerList.IndexOf(item);
        }

        /// <summary>
        /// Adds a CommonGradient to the end of the collection.
        /// </summary>
        /// <param name="item">The CommonGradient to be added to the end of the collection.</param>
        /// <returns>The position into which the new element was inserted.</returns>
        public int Add(CommonGradient item)
        {
            return List.Add(item);
        }

        /// <summary>
        /// Adds an array of CommonGradient objects to the end of the collection.
        /// </summary>
        /// <param name="items">The array whose elements are to be added to the end of the collection.</param>
        public void AddRange(CommonGradient[] items)
        {
            // Bypasses the insert hooks, so each item is validated and attached here and the owner
            // is notified once for the batch.
            ArrayList arr = InnerList;
            foreach (CommonGradient item in items)
            {
                OnValidate(item);
                this._AttachItem(item);
                arr.Add(item);
            }
            Owner.Invalidate(true);
        }

        /// <summary>
        /// Inserts a CommonGradient into the collection at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which to insert value.</param>
        /// <param name="item">The CommonGradient to be inserted into the collection.</param>
        public void Insert(int index, CommonGradient item)
        {
            List.Insert(index, item);
        }

        /// <summary>
        /// Removes the first occurrence of a specific CommonGradient from the collection.
        /// </summary>
        /// <param name="item">The CommonGradient to remove from the collection.</param>
        public void Remove(CommonGradient item)
        {
            List.Remove(item);
        }

        /// <summary>
        /// Performs additional custom processes when validating a value.
        /// </summary>
        /// <param name="value">The object to validate.</param>
        protected override void OnValidate(Object value)
        {
            if (!(value is CommonGradient))
                ThrowHelper.ThrowInvalidItemType("CommonGradient");
        }
    }

    #endregion

    #region CommonImageCollection

    /// <summary>
    /// Represents a collection of CommonImage objects.
    /// </summary>
    [
    ListBindable(false),
    Editor(typeof(CommonImageCollectionEditor), typeof(UITypeEditor))
    ]
    public class CommonImageCollection : CommonItemCollection
    {
        #region Constructor

        internal CommonImageCollection(IGaugeElementOwner owner)
            : base(owner)
        {
        }

        #endregion

        /// <summary>
        /// Gets or sets a CommonImage at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the CommonImage object to get or set.</param>
        /// <returns>The CommonImage at the specified position.</returns>
        public CommonImage this[int index]
        {
            get { return (CommonImage)InnerList[index]; }
            set { List[index] = value; }
        }

        /// <summary>
        /// Gets a CommonImage that has the specified name.
        /// </summary>
        public CommonImage this[string name]
        {
            get
            {
                // Returns null on a miss, and the first match when names repeat.
                int i = IndexOf(name);
                return i >= 0 ? (CommonImage)InnerList[i] : null;
            }
        }

        /// <summary>
        /// Returns true if the collection contains a CommonImage that equals the supplied value; otherwise false.
        /// </summary>
        /// <param name="item">A CommonImage that represents the item to locate in the collection.</param>
        /// <returns>True if the collection contains a CommonImage that has the supplied value; otherwise false.</returns>
        public bool Contains(CommonImage item)
        {
            return InnerList.Contains(item);
        }

        /// <summary>
        /// Returns the index in the collection of the first occurrence of a value.
        /// </summary>
        /// <param name="item">The CommonImage to locate in the collection.</param>
        /// <returns>The index in the collection of the specified object, if found.</returns>
        public int IndexOf(CommonImage item)
        {
            return InnerList.IndexOf(item);
        }

        /// <summary>
        /// Adds a CommonImage to the end of the collection.
        /// </summary>
        /// <param name="item">The CommonImage to be added to the end of the collection.</param>
        /// <returns>The position into which the new element was inserted.</returns>
        public int Add(CommonImage item)
        {
            return List.Add(item);
        }

        /// <summary>
        /// Adds an array of CommonImage objects to the end of the collection.
        /// </summary>
        /// <param name="items">The array whose elements are to be added to the end of the collection.</param>
        public void AddRange(CommonImage[] items)
        {
            // Bypasses the insert hooks, so each item is validated and attached here and the owner
            // is notified once for the batch.
            ArrayList arr = InnerList;
            foreach (CommonImage item in items)
            {
                OnValidate(item);
                this._AttachItem(item);
                arr.Add(item);
            }
            Owner.Invalidate(true);
        }

        /// <summary>
        /// Inserts a CommonImage into the collection at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which to insert value.</param>
        /// <param name="item">The CommonImage to be inserted into the collection.</param>
        public void Insert(int index, CommonImage item)
        {
            List.Insert(index, item);
        }

        /// <summary>
        /// Removes the first occurrence of a specific CommonImage from the collection.
        /// </summary>
        /// <param name="item">The CommonImage to remove from the collection.</param>
        public void Remove(CommonImage item)
        {
            List.Remove(item);
        }

        /// <summary>
        /// Performs additional custom processes when validating a value.
        /// </summary>
        /// <param name="value">The object to validate.</param>
        protected override void OnValidate(Object value)
        {
            if (!(value is CommonImage))
                ThrowHelper.ThrowInvalidItemType("CommonImage");
        }
    }

    #endregion

    #region CommonShadowCollection

    /// <summary>
    /// Represents a collection of CommonShadow objects.
    /// </summary>
    [
    ListBindable(false),
    Editor(typeof(CommonShadowCollectionEditor), typeof(UITypeEditor))
    ]
    public class CommonShadowCollection : CommonItemCollection
    {
        #region Constructor

        internal CommonShadowCollection(IGaugeElementOwner owner)
            : base(owner)
        {
        }

        #endregion

        /// <summary>
        /// Gets or sets a CommonShadow at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the CommonShadow object to get or set.</param>
        /// <returns>The CommonShadow at the specified position.</returns>
        public CommonShadow this[int index]
        {
            get { return (CommonShadow)InnerList[index]; }
            set { List[index] = value; }
        }

        /// <summary>
        /// Gets a CommonShadow that has the specified name.
        /// </summary>
        public CommonShadow this[string name]
        {
            get
            {
                // Returns null on a miss, and the first match when names repeat.
                int i = IndexOf(name);
                return i >= 0 ? (CommonShadow)InnerList[i] : null;
            }
        }

        /// <summary>
        /// Returns true if the collection contains a CommonShadow that equals the supplied value; otherwise false.
        /// </summary>
        /// <param name="item">A CommonShadow that represents the item to locate in the collection.</param>
        /// <returns>True if the collection contains a CommonShadow that has the supplied value; otherwise false.</returns>
        public bool Contains(CommonShadow item)
        {
            return InnerList.Contains(item);
        }

        /// <summary>
        /// Returns the index in the collection of the first occurrence of a value.
        /// </summary>
        /// <param name="item">The CommonShadow to locate in the collection.</param>
        /// <returns>The index in the collection of the specified object, if found.</returns>
        public int IndexOf(CommonShadow item)
        {
            return InnerList.IndexOf(item);
        }

        /// <summary>
        /// Adds a CommonShadow to the end of the collection.
        /// </summary>
        /// <param name="item">The CommonShadow to be added to the end of the collection.</param>
        /// <returns>The position into which the new element was inserted.</returns>
        public int Add(CommonShadow item)
        {
            return List.Add(item);
        }

        /// <summary>
        /// Adds an array of CommonShadow objects to the end of the collection.
        /// </summary>
        /// <param name="items">The array whose elements are to be added to the end of the collection.</param>
        public void AddRange(CommonShadow[] items)
        {
            // Bypasses the insert hooks, so each item is validated and attached here and the owner
            // is notified once for the batch.
            ArrayList arr = InnerList;
            foreach (CommonShadow item in items)
            {
                OnValidate(item);
                this._AttachItem(item);
                arr.Add(item);
            }
            Owner.Invalidate(true);
        }

        /// <summary>
        /// Inserts a CommonShadow into the collection at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which to insert value.</param>
        /// <param name="item">The CommonShadow to be inserted into the collection.</param>
        public void Insert(int index, CommonShadow item)
        {
            List.Insert(index, item);
        }

        /// <summary>
        /// Removes the first occurrence of a specific CommonShadow from the collection.
        /// </summary>
        /// <param name="item">The CommonShadow to remove from the collection.</param>
        public void Remove(CommonShadow item)
        {
            List.Remove(item);
        }

        /// <summary>
        /// Performs additional custom processes when validating a value.
        /// </summary>
        /// <param name="value">The object to validate.</param>
        protected override void OnValidate(Object value)
        {
            if (!(value is CommonShadow))
                ThrowHelper.ThrowInvalidItemType("CommonShadow");
        }
    }

    #endregion

}
