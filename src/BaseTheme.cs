using System.ComponentModel;
using System.Drawing.Design;

using C1.Win.C1Themes.Shared;

namespace C1.Win.CynoLio
{
    /// <summary>
    /// Stores appearance attributes of a control.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public abstract class BaseTheme: BaseStyle
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseTheme"/> class.
        /// </summary>
        /// <param name="provider">Thme provider.</param>
        /// <param name="name">Name of the style.</param>
        /// <param name="props">Initial properties of the style.</param>
        protected BaseTheme(BaseThemeProvider provider, string name = null, params StyledPropertyInfo[] props)
              : base(provider, name, props)
        {
        }
    }
}
