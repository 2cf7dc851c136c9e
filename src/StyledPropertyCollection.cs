using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;

namespace C1.Win.CynoLio
{
    /// <summary>
    /// Encapsulates a collection of properties. The collection containing the property has the state "initialized" if at least one property is initialized. 
    /// </summary>
    public class StyledPropertyCollection : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Uninitialized property exception.
        /// </summary>
        public class UninitializedPropertyException: Exception
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="UninitializedPropertyException"/> class.
            /// </summary>
            public UninitializedPropertyException(string propertyName)
            {
                PropertyName = propertyName;
            }

            /// <summary>
            /// Gets a name of the property attempted to get.
            /// </summary>
            public string PropertyName { get; private set; }

        }

        /// <summary>
        /// Excludes the marked public property from the collection.
        /// </summary>
        public class ExcludeFromStyledPropertyAttribute : Attribute
        {

        }
        #region internal classes

        internal interface IStyledProperty
        {
            bool HasValue { get; }

            event PropertyChangedEventHandler PropertyChanged;
        }

        /// <summary>
        /// One slot per styled property. HasValue separates an unset slot from one explicitly set
        /// to null. Changes of a stored INotifyPropertyChanged value are forwarded with the inner
        /// property name unchanged.
        /// </summary>
        internal class PropertyEntry : IStyledProperty, INotifyPropertyChanged, IDisposable
        {
            private object _value;
            private bool _disposed;
            private bool _initialized;
            private StyledPropertyInfo _propertyInfo;

            public PropertyEntry(StyledPropertyInfo info)
            {
                Info = info;
            }

            public bool HasValue
            {
                get { return _initialized; }
                private set { _initialized = value; }
            }

            public StyledPropertyInfo Info
            {
                get { return _propertyInfo; }
                private set { _propertyInfo = value; }
            }

            public object Value
            {
                get { return _value; }
                set
                {
                    // HasValue becomes true even for an equal or null value. The subscription
                    // moves to the new value only when the two values differ.
                    HasValue = true;
                    if (!Object.Equals(value, _value))
                    {
                        UnsubscribeCompositeProperty();
                        _value = value;
                        SubscribeCompositeProperty();
                    }
                }
            }

            public void ClearValue()
            {
                // Value must be cleared before HasValue, because the Value setter sets HasValue
                // back to true.
                Value = null;
                HasValue = false;
            }

            /// <summary>
            /// Occurs when the property is changed.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged;

            protected virtual void OnChildPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                PropertyChanged?.Invoke(this, e);
            }

            private void SubscribeCompositeProperty()
            {
                // A disposed entry makes no new subscription, so it stops forwarding changes.
                if (!_disposed)
                {
                    INotifyPropertyChanged pp = _value as INotifyPropertyChanged;

                    if (pp != null)
                    {
                        pp.PropertyChanged += OnChildPropertyChanged;
                    }
                }
            }
            private void UnsubscribeCompositeProperty()
            {
                var pp = _value as INotifyPropertyChanged;
                if (pp != null)
                {
                    pp.PropertyChanged -= OnChildPropertyChanged;
                }
            }

            protected virtual void Dispose(bool disposing)
            {
                if (disposing)
                {
                    _disposed = true;
                    UnsubscribeCompositeProperty();
                }
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }
        #endregion
        #region Fields
        private int _updating; //Updating counter: being incremented by each call to BeginUpdate() and being decremented by each call to EndUpdate.
        private Dictionary<string, PropertyEntry> _styledProperties = new Dictionary<string, PropertyEntry>();
        private const string UpdateSection_Collection = "Collection";
        #endregion

        #region ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="StyledPropertyCollection"/> class.
        /// </summary>
        /// <param name="props">Properties to initialize.</param>
        protected internal StyledPropertyCollection(params StyledPropertyInfo[] props)
        {
            // TypeDescriptor reads the runtime type, so properties of derived classes are found
            // even in this base constructor. Names found this way win over the passed infos, and
            // duplicate infos are ignored.
            InitBasePropertyStorage();

            if (props != null && props.Length > 0)
            {
                foreach (var prop in props)
                {
                    if (!Properties.ContainsKey(prop.Name))
                    {
                        CreateStyledProperty(prop);
                    }
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StyledPropertyCollection"/> class.
        /// </summary>
        protected internal StyledPropertyCollection()
        {
            InitBasePropertyStorage();
        }
        #endregion

        private void InitBasePropertyStorage()
        {
            PropertyDescriptorCollection propertyDescriptors = TypeDescriptor.GetProperties(this);
            if (propertyDescriptors != null && propertyDescriptors.Count > 0)
            {
                var ignoredAttributeType = typeof(ExcludeFromStyledPropertyAttribute);
                foreach (PropertyDescriptor propDesc in propertyDescriptors)
                {
                    // Every public property not marked ExcludeFromStyledProperty becomes an entry,
                    // read-only ones included.
                    if (propDesc.Attributes[ignoredAttributeType] != null) continue;

                    CreateStyledProperty(new StyledPropertyInfo(propDesc.Name, propDesc.PropertyType));
                }
            }
        }

        /// <summary>
        /// Gives a memberwise copy its own empty entries, with no handlers and no image tools of
        /// the original.
        /// </summary>
        internal void InitClonedPropertyStorage()
        {
            var infos = Properties.Values.Select(p => p.Info).ToArray();
            Properties = new Dictionary<string, PropertyEntry>();
            PropertyChanged = null;
            _imageTools = null;
            foreach (var info in infos)
            {
                CreateStyledProperty(info);
            }
        }

        private void CreateStyledProperty(StyledPropertyInfo info)
        {
            var property = new PropertyEntry(info);
            property.PropertyChanged += OnPropertyChanged;
            // Add throws for a name that is already present.
            Properties.Add(property.Info.Name, property);
        }

        /// <summary>
        /// Gets a name of the propertity collection.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [ExcludeFromStyledProperty]
        public virtual string Name { get; protected set; }

        /// <summary>
        /// Gets the storage containing all properties defined within the instance.
        /// </summary>
        [ExcludeFromStyledProperty]
        internal Dictionary<string, PropertyEntry> Properties
        {
            get { return _styledProperties; }
            private set { _styledProperties = value; }
        }

        /// <summary>
        /// Gets a styled property container owning the instance. For root styled properties it will be NULL.
        /// </summary>
        [ExcludeFromStyledProperty]
        protected StyledPropertyCollection Owner { get; private set; }

        /// <summary>
        /// Gets the root styled property container.
        /// </summary>
        [ExcludeFromStyledProperty]
        protected StyledPropertyCollection TopOwner
        {
            get
            {
                var o = Owner;
                // Must not be read on a root collection: Owner is null there, so o.Owner throws.
                while (o.Owner != null)
                {
                    o = o.Owner;
                }
                return o;
            }
        }
        /// <summary>
        /// Suspends notification.
        /// </summary>
        protected void BeginUpdate()
        {
            _updating++;
        }

       




        /// <summary>
        /// Resumes notification.
        /// </summary>
        protected void EndUpdate()
        {
            if (--_updating == 0)
            {
                // "Collection" marks a batched change; the individual property changes raised
                // while updating were dropped.
                RaisePropertyChange(UpdateSection_Collection);
            }
            if (_updating < 0)
            {
                _updating = 0;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the collection contains a requested property.
        /// </summary>
        /// <param name="name">Name of the property.</param>
        /// <returns>True if the collection contains the specified property; otherwise false.</returns>
        protected bool HasProperty(string name)
        {
            return Properties.ContainsKey(name);

        }

        /// <summary>
        /// Gets a value indication whether a property is initialized.
        /// </summary>
        /// <param name="name">Name of property which state is asking for.</param>
        /// <returns>
        /// True if the property is initialized; otherwise False.
        /// </returns>
        protected bool IsInitialized(string name)
        {
            return Properties[name].HasValue;
        }


        /// <summary>
        /// Gets a value of the property.
        /// </summary>
        /// <param name="name">Name of the property to get value.</param>
        /// <returns>Value of the property.</returns>
        public object GetProperty([CallerMemberName]string name = "")
        {
            // Throws KeyNotFoundException for a name that is not a styled property. With
            // CallerMemberName, the calling property's name is used.
            return GetPropertyValue(Properties[name]);
        }

        internal object GetPropertyValue(PropertyEntry storedProperty)
        {
            // Resolution order: the own value, then the Parent chain through TryGetProperty, then
            // OnGetUninitializedProperty.
            if (storedProperty.HasValue)
            {
                return storedProperty.Value;
            }
            else
            {
                string key = storedProperty.Info.Name;

                var owner = Parent;
                object value;

                if (owner != null && owner.TryGetProperty(out value, key))
                {
                    return value;
                }

                //Generate exception
                _updating++; //Suppress UPDATE style at evaluation uninitailized property.
                object defValue;
                try
                {
                    defValue = OnGetUninitializedProperty(key);
                }
                finally
                {
                    _updating--;
                }

                return defValue;
            }
        }

        /// <summary>
        /// Gets a value of an inner property.
        /// </summary>
        /// <param name="value">Value of the property if the method returns true.</param>
        /// <param name="name">Inner name of the property.</param>
        /// <returns>
        /// True if the property is found; otherwise False.
        /// </returns>
        /// <remarks>
        /// This method is useful to query the property asoociated with a custom key.
        /// </remarks>
        public bool TryGetProperty(out object value, [CallerMemberName] string name = "")
        {
            // Unlike GetProperty, an unknown name returns false, and the lookup never reaches
            // OnGetUninitializedProperty, so an unset property does not throw.
            value = null;
            if (!HasProperty(name))
            {
                return false;
            }

            var storedPoperty = Properties[name];
            if (storedPoperty.HasValue)
            {
                value = storedPoperty.Value;
                return true;
            }
            else
            {
                var owner = Parent;
                return owner == null ? false : owner.TryGetProperty(out value, name);
            }
        }

        /// <summary>
        /// Gets all stored properties of specified type.
        /// </summary>
        /// <typeparam name="T">Type to filter stored properties by.</typeparam>
        /// <returns>
        /// A dictionary keyed by name with list of properties of specified type.
        /// </returns>
        protected internal Dictionary<string, T> GetPropertiesByType<T>()
        {
            // Only stored values are returned. Unset and null entries fail the type test, and
            // values inherited from Parent are left out.
            return Properties.Where(x => x.Value.Value is T).ToDictionary((x) => x.Key, x => (T)x.Value.Value);
        }


        /// <summary>
        /// Sets the value of the property.
        /// </summary>
        /// <param name="value">Value to set.</param>
        /// <param name="name">Name of the property.</param>
        /// <returns>True if value is set; otherwise false.</returns>
        protected internal bool SetProperty(object value, [CallerMemberName]string name = "")
        {
            // Writes to a disposed collection are ignored and report false.
            if (IsDisposed) return false;

            return SetPropertyValue(value, Properties[name]);
        }

        internal bool SetPropertyValue(object value, PropertyEntry storedPoperty)
        {
            // Null passes this check for any property type, value types included.
            if ((value != null) && !storedPoperty.Info.PropertyType.IsAssignableFrom(value.GetType()))
                throw new ArgumentOutOfRangeException("value");

            // An equal stored value is neither written nor reported.
            if (storedPoperty.HasValue && Object.Equals(storedPoperty.Value, value))
                return false;

            storedPoperty.Value = value;

            var name = storedPoperty.Info.Name;

            // A nested collection is adopted: it takes the property name as Name and this
            // collection as Owner. OnOwnerChanged then lets it drop caches tied to a previous
            // owner.
            var so = value as StyledPropertyCollection;
            if (so != null)
            {
                so.Name = name;
                so.Owner = this;
                so.OnOwnerChanged();
            }
            RaisePropertyChange(name);

            return true;
        }

        /// <summary>
        /// Gets the stored property in the property container chain.
        /// Note: The collection owning the property and the collection owning by the property are different concepts!
        /// </summary>
        /// <value>
        /// The parent or null if none.
        /// </value>
        /// <remarks>
        /// Override for custom property container hierarchy.
        /// </remarks>
        [Browsable(false)]
        [ExcludeFromStyledProperty]
        protected virtual StyledPropertyCollection Parent
        {
            get
            {
                // Parent supplies inherited values. It is separate from Owner, which only records
                // where a nested collection is stored.
                return null;
            }
        }



        /// <summary>
        /// Resets property. The object may not be initialized after calling of this method.
        /// </summary>
        /// <param name="name">Name of the property.</param>
        protected virtual void ResetProperty(string name)
        {
            if (IsDisposed) return;

            // Afterwards, reads fall back to Parent or OnGetUninitializedProperty.
            Properties[name].ClearValue();
            RaisePropertyChange(name);
        }

        /// <summary>
        /// Handles uninitialized property request.
        /// </summary>
        /// <param name="name">Name of the uninitialized property.</param>
        /// <returns>Value to return in case of uninitialized properties is allowed.</returns>
        protected virtual object OnGetUninitializedProperty(string name)
        {
            throw new UninitializedPropertyException(name);
        }

        /// <summary>
        /// Called if the styled property collection effectively changes its owner.
        /// </summary>
        /// <remarks>
        /// Identity comparison for the returned value from Owner property should give false value. 
        /// Override for custom init actions after the owner is set.
        /// </remarks>
        protected virtual void OnOwnerChanged()
        {
        }

        #region Implementation details
        /// <summary>
        /// Occurs when a property is changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the @see cref="E:PropertyChanged"/> event.
        /// </summary>
        /// <param name="sender">The object which has dispatched the event.</param>
        /// <param name="e">An instance of <see cref="PropertyChangedEventArgs"/> class that contains a name of the changed property.</param>
        protected virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Suppressed while any BeginUpdate is open, which also drops changes forwarded from
            // entries.
            if(!IsDisposed && _updating == 0)
                PropertyChanged?.Invoke(this, e);
        }

        private void RaisePropertyChange(string propertyName)
        {
            OnPropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Gets a value indicating whether this instance is disposed.
        /// </summary>
        [Browsable(false)]
        [ExcludeFromStyledProperty]
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Releases the unmanaged resources used by the object and optionally releases the managed resources. 
        /// </summary>
        /// <param name="disposing">A value to indicate whether to release the managed resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                IsDisposed = true;

                // Handlers are detached before the entries are disposed, and IsDisposed is already
                // set, so teardown raises no notifications.
                foreach (var pair in Properties)
                {
                    var styledProperty = pair.Value;
                    styledProperty.PropertyChanged -= OnPropertyChanged;
                    styledProperty.Dispose();
                }

                _imageTools?.Dispose();
            }
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion//Implementation details

        private ImageTools _imageTools;
        private ImageTools ImageTools
        {
            get
            {
                // Created on first use; Dispose releases it only if it was created.
                if (_imageTools == null)
                {
                    _imageTools = new ImageTools();
                }
                return _imageTools;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the property should be serialized at design time.
        /// </summary>
        /// <returns>True if the property should be serialized; otherwise false.</returns>
        protected virtual bool ShouldSerializeName()
        {
            // Name comes from the type or the owning property, so it is never serialized.
            return false;
        }

        /// <summary>
        /// Gets the property colorized.
        /// </summary>
        [Obsolete]
        protected internal Image GetStyledImage(string name, Color color)
        {
            return ImageTools.GetStyledImage((Image)GetProperty(name), color, false);
        }

        /// <summary>
        /// Sets the vlaue of the property.
        /// </summary>
        [Obsolete]
        protected internal void SetStyledImage(string name, Image value)
        {
            SetProperty(value, name);
        }


        [Obsolete]
        protected internal bool SetProperty(string name, object value)
        {
            return SetProperty(value, name);
        }
    }
}
