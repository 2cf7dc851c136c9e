/*
 * Binds the design-time description and category attributes to the DesignStrings type. Each
 * constructor passes typeof(DesignStrings), with the key and text, to the same-named base
 * attribute in C1.Win.Localization.
 */
using System;
using C1.Win.Localization;

namespace C1.Win.CynoLio.Localization
{
    [AttributeUsage(AttributeTargets.All)]
    internal class C1DescriptionAttribute : C1.Win.Localization.C1DescriptionAttribute
    {
        /// <summary>
        /// With no text given, an empty string is passed as the description.
        /// </summary>
        public C1DescriptionAttribute(string key)
            : base(typeof(DesignStrings), key, string.Empty)
        {
        }
        public C1DescriptionAttribute(string key, string description)
            : base(typeof(DesignStrings), key, description)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    internal class C1CategoryAttribute : C1.Win.Localization.C1CategoryAttribute
    {
        public C1CategoryAttribute(string categoryName)
            : base(typeof(DesignStrings), categoryName)
        {
        }
        public C1CategoryAttribute(string key, string categoryName)
            : base(typeof(DesignStrings), key, categoryName)
        {
        }
    }
}
