// Stand-in for the maker's localization library (C1.Win.Localization), which no package registry
// serves: the string lookup behind Strings/DesignStrings and the two attribute bases.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace C1.Win.Localization
{
    /// <summary>
    /// Looks up localized strings in the ResourceManager of a strings class.
    /// </summary>
    internal static class StringsManager
    {
        /// <summary>
        /// Returns the string for a property getter of a strings class (key: nested class names and
        /// the property name, e.g. "Common.ArgumentException"), or <paramref name="defaultValue"/>
        /// when the class has no ResourceManager or the manager has no such key.
        /// </summary>
        public static string GetString(MethodBase member, string defaultValue)
        {
            string key = member.Name.StartsWith("get_") ? member.Name.Substring(4) : member.Name;
            Type root = member.DeclaringType;
            while (root.DeclaringType != null)
            {
                key = root.Name + "." + key;
                root = root.DeclaringType;
            }
            return GetString(root, key, defaultValue);
        }

        /// <summary>
        /// Returns the string for <paramref name="key"/> from the ResourceManager of
        /// <paramref name="stringsType"/>, or <paramref name="defaultValue"/>.
        /// </summary>
        internal static string GetString(Type stringsType, string key, string defaultValue)
        {
            const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            PropertyInfo rmProp = stringsType.GetProperty("ResourceManager", flags);
            ResourceManager rm = rmProp == null ? null : rmProp.GetValue(null, null) as ResourceManager;
            if (rm == null)
                return defaultValue;
            PropertyInfo cultureProp = stringsType.GetProperty("UICulture", flags);
            CultureInfo culture = cultureProp == null ? null : cultureProp.GetValue(null, null) as CultureInfo;
            string s = rm.GetString(key, culture ?? CultureInfo.CurrentUICulture);
            return s ?? defaultValue;
        }
    }

    /// <summary>
    /// A description looked up by key in a strings class, with a built-in default.
    /// </summary>
    internal class C1DescriptionAttribute : DescriptionAttribute
    {
        readonly Type _stringsType;
        readonly string _key;

        public C1DescriptionAttribute(Type stringsType, string key, string defaultDescription)
            : base(defaultDescription)
        {
            _stringsType = stringsType;
            _key = key;
        }

        /// <summary>
        /// The looked-up description.
        /// </summary>
        public override string Description
        {
            get { return StringsManager.GetString(_stringsType, _key, base.Description); }
        }
    }

    /// <summary>
    /// A category looked up by key in a strings class, with a built-in default.
    /// </summary>
    internal class C1CategoryAttribute : CategoryAttribute
    {
        readonly Type _stringsType;
        readonly string _key;

        public C1CategoryAttribute(Type stringsType, string categoryName)
            : this(stringsType, categoryName, categoryName)
        {
        }

        public C1CategoryAttribute(Type stringsType, string key, string categoryName)
            : base(categoryName)
        {
            _stringsType = stringsType;
            _key = key;
        }

        /// <summary>
        /// Returns the looked-up category name.
        /// </summary>
        protected override string GetLocalizedString(string value)
        {
            return StringsManager.GetString(_stringsType, _key, value);
        }
    }
}
