/*
 * Holds a control's appearance values as a style that can be filled from a theme object, copied
 * from another style of the same type, cloned deeply and reset to a default style. Nested styles
 * are property values whose Owner is the containing style, so they form a tree. Each nested style
 * works out its Root path, ThemeProvider, DefaultStyle and EmptyStyle by walking up to its owner,
 * and caches the last three. OnOwnerChanged drops those caches. Theme values are written only into
 * properties that still match the default style, so values set by hand survive a theme change.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;

using C1.Win.C1Themes.Shared;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using C1.Win.C1Themes;

namespace C1.Win.CynoLio
{
    /// <summary>
    /// Stores appearance attributes of a control.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public abstract class BaseStyle: StyledPropertyCollection
    {
        /// <summary>
        /// Provider given explicitly through the ThemeProvider setter; _provider2 caches the
        /// provider that the getter resolved, which may come from the owner instead.
        /// </summary>
        private BaseThemeProvider _provider;
        /// <summary>
        /// Explicit root path; while null, the Root getter builds the path from the owner chain.
        /// </summary>
        private String root;
        private BaseThemeProvider _provider2;

        #region Ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseStyle"/> class.
        /// </summary>
        /// <param name="provider">Thme provider.</param>
        /// <param name="name">Name of the style.</param>
        /// <param name="props">Initial properties of the style.</param>
        protected BaseStyle(BaseThemeProvider provider, string name = null, params StyledPropertyInfo[] props)
              : this(name, props)
        {
            ThemeProvider = provider;
           
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseStyle"/> class.
        /// </summary>
        /// <param name="name">Name of the style.</param>
        /// <param name="props">Initial properties of the style.</param>
        protected BaseStyle(string name, params StyledPropertyInfo[] props)
            : base(props)
        {
          
            // A null name falls back to the runtime type name, so a subclass named HeaderStyle
            // gets the name "HeaderStyle".
            Name = name == null ? GetType().Name : name;
           
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseStyle"/> class.
        /// </summary>
        protected BaseStyle()    
        {
            Name = GetType().Name;
        }
        #endregion Ctor

        #region Properties
        [ExcludeFromStyledProperty]
        protected string Root
        {
            get
            {
                // Without an explicit root, a nested style derives its path from its owner's path
                // on each call and never caches it; for example, owner root "Theme" and Name
                // "Header" give "Theme\Header".
                if (root == null)
                {         
                    var os = Owner as BaseStyle;

                    if (os != null)
                    {
                        return os.Root + "\\" + Name;
                    }
                }
                return root;
            }
            set
            {
                root = value;
            }
        }

        /// <summary>
        /// Gets or sets theme provider.
        /// </summary>
        [ExcludeFromStyledProperty]
        protected BaseThemeProvider ThemeProvider
        {
            get
            {
                // A resolved provider is returned from the cache first. Otherwise the explicit
                // provider is used, and only when there is none is the owner's provider used. A
                // null result leaves the cache null, so the lookup runs again on the next call.
                if (_provider2 != null)
                    return _provider2;

                if (_provider == null)
                {
                    var os = Owner as BaseStyle;

                    if (os != null)
                    {
                        return _provider2 = os.ThemeProvider;
                    }
                }       
                return _provider2 = _provider;
            }
            set { _provider = value; }
        }
        #endregion //Properties

        /// <summary>
        /// Sets all properties of the style to their default values.
        /// </summary>
        public void Reset()
        {
            // Copies every value from the default style, so properties unset there become unset
            // here; with no default style nothing changes.
            var ds = DefaultStyle;
            if (ds == null) return;
            Copy(ds);
        }

        /// <summary>
        /// Resets property to its default value
        /// </summary>
        /// <param name="name">Name of the property to reset.</param>
        /// <param name="defaultValue">Default value for the property.</param>
        protected void ResetProperty(string name, object defaultValue)
        {
            // Without a default style, the given value is written directly; otherwise the override
            // below clears the entry and takes the default style's value instead.
            if (DefaultStyle == null)
            {
                SetProperty(defaultValue, name);
                return;
            }
            ResetProperty(name);
        }


        #region DefaultStyle
        private BaseStyle _defaultStyle;
        /// <summary>
        /// Gets default style.
        /// </summary>
        [ExcludeFromStyledProperty]
        protected virtual BaseStyle DefaultStyle
        {
            get
            {
                // A nested style looks up the entry with its own Name in its owner's default
                // style; for example, a nested style named "Border" resolves to
                // owner.DefaultStyle.GetProperty("Border"). A top-level style uses the provider's
                // DefaultTheme. A null result is not kept, so it is resolved again next time.
                if (_defaultStyle != null)
                    return _defaultStyle;

                var os = Owner as BaseStyle;
                if (os != null)
                {
                    var oDefaultStyle = os.DefaultStyle;
                    if(oDefaultStyle != null)
                    {
                        return _defaultStyle = oDefaultStyle.GetProperty(Name) as BaseStyle;
                    }
                }
                return _defaultStyle = ThemeProvider?.DefaultTheme;
            }
        }

        /// <summary>
        /// Cache for EmptyStyle, which is resolved like DefaultStyle but against the provider's
        /// EmptyTheme; OnOwnerChanged clears it.
        /// </summary>
        private BaseStyle _currentStyle;
        [ExcludeFromStyledProperty]
        internal BaseStyle EmptyStyle
        {
            get
            {
                if (_currentStyle != null)
                    return _currentStyle;

                var os = Owner as BaseStyle;
                if (os != null)
                {
                    var oDefaultStyle = os.EmptyStyle;
                    if (oDefaultStyle != null)
                    {
                        return _currentStyle = oDefaultStyle.GetProperty(Name) as BaseStyle;
                    }
                }
                return _currentStyle = ThemeProvider?.EmptyTheme;
            }
        }
        #endregion DefaultStyle

        /// <summary>
        /// Applies theme to the current style.
        /// </summary>
        /// <param name="newTheme">New theme to apply.</param>
        protected internal virtual void ApplyTheme(object newTheme)
        {
            // A null theme or a disposed style is ignored; otherwise the theme object is wrapped
            // once in a ThemeApplier and passed down the whole style tree.
            if (newTheme != null && !IsDisposed)
            {
                ApplyThemeValues(new ThemeApplier(newTheme));
            }
        }

        /// <summary>
        /// Walks every property. Nested styles recurse with the same applier. Each leaf looks up
        /// the key Root + "\" + name; for example, Root "Theme\Header" and property BackColor give
        /// "Theme\Header\BackColor". Nested styles raise their own change when they finish, and it
        /// arrives here while this collection is still updating, so it is dropped. The only
        /// notification is the one from EndUpdate.
        /// </summary>
        internal virtual void ApplyThemeValues(ThemeApplier appearance)
        {
            if (appearance == null) return;

            var ty_Padding = typeof(Padding);
            var ty_Font = typeof(System.Drawing.Font);
            var ty_Color = typeof(System.Drawing.Color);
            var ty_Bool = typeof(Boolean);
            var ty_Int = typeof(Int32);
            var ty_Double = typeof(Double);
            var ty_Image = typeof(Image);
            var ty_Alignment = typeof(Alignment);
            var ty_ImageAlignment = typeof(ImageAlignment);
            var ty_ImageScaling = typeof(ImageScaling);
            var ty_StringTrimming = typeof(StringTrimming);

            BeginUpdate();
            foreach (var pair in Properties)
            {
                var styledProperty = pair.Value;
                var style = styledProperty.Value as BaseStyle;
                if (style != null)
                {
                    style.ApplyThemeValues(appearance);
                }
                else
                {
                    var name = pair.Key;
                    var fullName = Root + "\\" + name;
                    var ty = styledProperty.Info.PropertyType;

                    if (ty == ty_Font)
                    {
                        // Fonts are handled first and apart from other types, because a font can
                        // be merged with the empty style's font even when the theme has no full
                        // value for the key.
                        if (IsDefaultValue(styledProperty))
                        {
                            if (appearance.HasValue(fullName))
                            {
                                SetPropertyValue(appearance.GetFont(fullName), styledProperty);
                            }
                            else if (ThemeProvider != null)
                            {
                                // Only when a provider exists is EmptyStyle used as the base font
                                // for merging with whatever partial font data the theme holds.
                                System.Drawing.Font font = (System.Drawing.Font)EmptyStyle.GetProperty(name);
                                SetPropertyValue(appearance.GetMergedFont(fullName, font), styledProperty);
                            }
                        }
                    }
                        
                    else if (IsDefaultValue(styledProperty) && appearance.HasValue(fullName))
                    {
                        // The property type picks the reader. Image uses IsAssignableFrom, so a
                        // Bitmap property also matches. Types not listed here, such as string, are
                        // left unchanged.
                        if (ty == ty_Padding)
                            SetPropertyValue(appearance.GetThickness(fullName), styledProperty);
                        else if (ty == ty_Color)
                            SetPropertyValue(appearance.GetColor(fullName), styledProperty);
                        else if (ty == ty_Int)
                            SetPropertyValue(appearance.GetInt(fullName), styledProperty);
                        else if (ty == ty_Double)
                            SetPropertyValue(appearance.GetDouble(fullName), styledProperty);
                        else if (ty_Image.IsAssignableFrom(ty))
                            SetPropertyValue(appearance.GetImage(fullName), styledProperty);
                        else if (ty == ty_Bool)
                            SetPropertyValue(appearance.GetBool(fullName), styledProperty);
                        else if (ty.IsEnum)
                        {
                           
                            // The four known enum types are read with a typed fallback value;
                            // continue ends this property's handling.
                            if (ty == ty_Alignment)
                            {
                                SetPropertyValue(appearance.GetEnumValue(fullName, Alignment.NotSet), styledProperty);
                                continue;
                            }
                            if (ty == ty_ImageAlignment)
                            {
                                SetPropertyValue(appearance.GetEnumValue(fullName, ImageAlignment.LeftTop), styledProperty);
                                continue;
                            }
                            if (ty == ty_ImageScaling)
                            {
                                SetPropertyValue(appearance.GetEnumValue(fullName, ImageScaling.Clip), styledProperty);
                                continue;
                            }
                            if (ty == ty_StringTrimming)
                            {
                                SetPropertyValue(appearance.GetEnumValue(fullName, StringTrimming.None), styledProperty);
                                continue;
                            }
                            // Any other enum is parsed by name from the theme's string. A name
                            // that does not parse, or a null string, throws, the exception is
                            // swallowed, and the property keeps its value.
                            try
                            {
                                object value = Enum.Parse(styledProperty.Info.PropertyType, appearance.GetString(fullName));
                                SetPropertyValue(value, styledProperty);
                            }
                            catch
                            {
                            }
                            
                        }
                    }
                }
                
            }
            
            // Raises a single "Collection" change once the update counter returns to zero.
            EndUpdate();
        }
     



        /// <summary>
        /// Copies values from another BaseStyle to current.
        /// </summary>
        /// <param name="prototype">The other style to copy values to current.</param>
        public virtual void Copy(BaseStyle prototype)
        {
            // Both styles must have the same runtime type, so their property sets line up by name;
            // otherwise ArgumentOutOfRangeException is thrown.
            if (GetType() != prototype.GetType())
            {
                throw new ArgumentOutOfRangeException("prototype");
            }

            var type_Image = typeof(Image);
            var type_Font = typeof(Font);
            

            BeginUpdate();
            foreach (var pair in Properties)
            {
                var styledProperty = pair.Value;
                
                
                
                var name = pair.Key;

                var type = styledProperty.Info.PropertyType;

                // Nested styles are copied into the existing nested object rather than replaced,
                // so its identity and Owner link stay as they are.
                if (styledProperty.Value is BaseStyle oStyle)
                {
                    oStyle.Copy((BaseStyle)prototype.GetProperty(name));
                    continue;
                }
                // Only value types, images and fonts are copied. Other reference types, string
                // included, are left as they are.
                if (!type.IsClass || (type_Image.IsAssignableFrom(type) || type == type_Font))
                {
                    // A value set on the prototype is copied; an unset one clears this entry, so
                    // the copy mirrors which properties are set.
                    if (prototype.Properties[name].HasValue)
                    {
                        SetPropertyValue(prototype.GetProperty(name), styledProperty);
                        continue;
                    }

                    styledProperty.ClearValue();
                }
            }

            
            
            EndUpdate();
        }

        /// <summary>
        /// Creates a deep copy of the instance.
        /// </summary>
        /// <returns>Cloned instanse.</returns>
        /// <remarks>
        /// The themes providers references are copied.
        /// </remarks>
        public virtual BaseStyle Clone()
        {
            // Each entry is copied into a store of the clone's own. Nested styles and nested
            // parts such as borders are cloned.
            var clone = (BaseStyle)MemberwiseClone();
            // MemberwiseClone shares the property dictionary and event handlers with the original,
            // so the clone gets fresh, unsubscribed entries before any value is written.
            clone.InitClonedPropertyStorage();
            foreach (var pair in Properties)
            {
                // Only set entries are copied; unset ones stay unset so they still resolve through
                // the fallbacks.
                if (pair.Value.HasValue)
                {
                    var value = pair.Value.Value;
                    if (value is BaseStyle style)
                        value = style.Clone();
                    else if (value is INotifyPropertyChanged && value is ICloneable part)
                        value = part.Clone();
                    // Setting a nested clone through SetPropertyValue makes the clone its owner
                    // and clears that nested clone's caches. Values that are neither styles nor
                    // notifying cloneable parts, such as fonts and images, are shared by
                    // reference.
                    clone.SetPropertyValue(value, clone.Properties[pair.Key]);
                }
            }
            return clone;
        }

        /// <summary>
        /// Indiceates whether the style has default values.
        /// </summary>
        /// <filterpriority>2</filterpriority> 
        [Browsable(false)]
        [ExcludeFromStyledProperty]
        public virtual bool IsDefault
        {
            // True only when every property matches the default style; with no default style, any
            // property makes this false, while an empty collection gives true.
            get
            {
                foreach (var pair in Properties)
                {
                    if (!IsDefaultValue(pair.Value))
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether a property of the style is initialized to its default value.
        /// </summary>
        /// <param name="name">Name of the property which default state is asking for.</param>
        /// <returns>
        /// True if the property is its default state; otherwise False.
        /// </returns>
        protected virtual bool IsDefaultProperty(string name)
        {
            return IsDefaultValue(Properties[name]);
        }

        /// <summary>
        /// Without a default style nothing counts as default. A nested style defers to its own
        /// IsDefault. A set value is compared by Equals with the default style's resolved value, so
        /// BackColor set to Red against a default of Red counts as default. An unset value is
        /// default only if the default style's entry is unset too.
        /// </summary>
        internal bool IsDefaultValue(PropertyEntry styledProperty)
        {
            var ds = DefaultStyle;
            if (ds == null) return false;

            var v = GetPropertyValue(styledProperty);
            var bs = v as BaseStyle;
            if (bs != null)
            {
                return bs.IsDefault;
            }

            // The default style must hold an entry with the same name; the dictionary indexer
            // throws otherwise.
            var pDefault = ds.Properties[styledProperty.Info.Name];

            if (styledProperty.HasValue)
            {
                return Object.Equals(v, ds.GetPropertyValue(pDefault));
            }

            return !pDefault.HasValue;
        }

        /// <summary>
        /// Returns a System.String that represents the instance.
        /// </summary>
        /// <returns>
        /// A System.String containing the name of the style.
        /// </returns>
        public override string ToString()
        {
            // The style's name is its display text, as in a property grid.
            return Name;
        }

        protected override void ResetProperty(string name)
        {
            // A disposed style ignores resets.
            if (IsDisposed) return;

            var ds = DefaultStyle;

            if (ds != null)
            {
                // Clearing first makes HasValue false, so the following SetProperty stores the
                // default even when it equals the old value.
                Properties[name].ClearValue();
                var pDefault = ds.Properties[name];

                if (pDefault.HasValue)
                {
                    SetProperty(ds.GetPropertyValue(pDefault), name);
                }

                //Set theme property changed notification explicitly because the properties may be set equal to their default values in fact, so the property setters may not be called.
                OnPropertyChanged(this, new PropertyChangedEventArgs(name));
            }
            else
            {
                // Without a default style the entry is only cleared, and the base class raises the
                // change.
                base.ResetProperty(name);
            }
        }

        protected override object OnGetUninitializedProperty(string name)
        {
            // An unset Font falls back to the provider's control font, or null when there is no
            // provider or control; any other unset name goes to the base, which throws.
            if (name == nameof(Font))
            {
                return ThemeProvider?.Control?.Font;
            }
            return base.OnGetUninitializedProperty(name);
        }

        protected override void OnOwnerChanged()
        {
            base.OnOwnerChanged();

            // The cached provider, default style and empty style all depend on the owner, so they
            // are dropped and nested styles are told to drop theirs too. Root is never cached and
            // needs no clearing.
            if (_defaultStyle != null || _currentStyle != null || _provider2 != null)
            {
                _currentStyle = null;
                _defaultStyle = null;
                _provider2 = null;
                foreach (var pair in Properties)
                {
                    var styledProperty = pair.Value;
                    var style = styledProperty.Value as BaseStyle;
                    if (style != null)
                    {
                        style.OnOwnerChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Replaces only font properties that are already set, and recurses only into nested styles
        /// that are set; unset fonts keep resolving through their fallbacks.
        /// </summary>
        [Obsolete]
        protected internal virtual void SetFont(Font font)
        {
            Type fontType = typeof(Font);
            foreach (var pair in Properties)
            {
                var styledProperty = pair.Value;
                if (styledProperty.HasValue)
                {
                    if (styledProperty.Info.PropertyType == fontType)
                    {
                        SetProperty(font, pair.Key);
                    }
                    var style = styledProperty.Value as BaseStyle;
                    if (style != null)
                    {
                        style.SetFont(font);
                    }
                }
            }
        }
    }

}
