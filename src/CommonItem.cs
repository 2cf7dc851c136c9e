using System;
using System.Xml;
using System.ComponentModel;
using C1.Win.CynoLio.Localization;

namespace C1.Win.CynoLio
{
    /// <summary>
    /// Represents a common item of the <see cref="CynoLioBase"/> control.
    /// </summary>
    public abstract class CommonItem : ICloneable, IDisposable
    {
        /// <summary>
        /// The name is never null: the setter turns null into an empty string.
        /// </summary>
        private string _name = string.Empty;
        private IGaugeElementOwner _owner;

        /// <summary>
        /// Gets an object containing this item.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Owner
        {
            get
            {
                return _owner;
            }
        }

		/// <summary>
		/// Gets or sets the name of the common item.
		/// </summary>
        [C1Category("Behavior")]
        [C1Description("CommonItem.Name", "Name associated with the common item.")]
        [DefaultValue("")]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Null is stored as an empty string, so comparisons and serialization never see
                // null.
                if (value == null)
                {
                    value = string.Empty;
                }

                if (_name != value)
                {
                    _name = value;
                    OnChanged();
                }
            }
        }

        internal IGaugeElementOwner OwnerInternal
        {
            get
            {
                return _owner;
            }
            set
            {
                _owner = value;
            }
        }

        /// <summary>
        /// When there is no owner, changes are stored but nothing is asked to redraw.
        /// </summary>
        internal void OnChanged()
        {
            if (_owner != null)
            {
                _owner.Invalidate( true );
            }
        }

        internal abstract void Read(XmlNode node);

        internal abstract void Write(XmlWriter writer);

        internal abstract CommonItem CreateInstance();

        internal abstract void CopyFrom(CommonItem value);

        internal virtual void Dispose()
        {
        }

        #region ICloneable Members

        /// <summary>
        /// A clone is a fresh instance from CreateInstance filled by CopyFrom. Its OwnerInternal is left
        /// unset, so the clone raises no redraws until someone assigns an owner.
        /// </summary>
        object ICloneable.Clone()
        {
            CommonItem item = CreateInstance();
            item.CopyFrom(this);
            return item;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// The explicit interface forwards to the internal virtual Dispose, so subclasses override
        /// that method instead.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose();
        }

        #endregion
    }
}
