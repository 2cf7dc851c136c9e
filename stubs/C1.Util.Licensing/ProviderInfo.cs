// Stand-in for the maker's licence check (C1.Util.Licensing), which no package registry serves.
// It always refuses: Validate throws a LicenseException for the type, so the controls stop at
// their first line. No key, setting or date passes it.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace C1.Util.Licensing
{
    /// <summary>
    /// Licence check of the controls.
    /// </summary>
    internal static class ProviderInfo
    {
        /// <summary>
        /// Checks the licence of <paramref name="type"/>; there is none here, so it always throws.
        /// </summary>
        public static void Validate(Type type, object instance)
        {
            throw new LicenseException(type, instance, "No valid licence was found for " + type.Name + ".");
        }

        /// <summary>
        /// Shows a plain about box naming the control.
        /// </summary>
        public static void ShowAboutBox(object control)
        {
            string name = control.GetType().Name;
            MessageBox.Show(name, "About " + name);
        }
    }
}
