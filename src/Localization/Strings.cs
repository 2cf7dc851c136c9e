using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Text;
using C1.Win.Localization;

namespace C1.Win.CynoLio.Localization
{
    /// <summary>
    /// Provides a list of localized strings.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// Overrides the default ResourceManager object 
        /// </summary>
        public static ResourceManager ResourceManager
        {
            // Setting this replaces the resource manager for the whole process, because the
            // backing field is static and shared by every caller.
            get
            {
                return Strings.s_ResourceManager;
            }
            set
            {
                Strings.s_ResourceManager = value;
            }

        }

       /// <summary>
       /// This is read fresh on each call, so it follows later changes to the thread's UI culture
       /// instead of keeping the culture seen at first use.
       /// </summary>
       public static CultureInfo UICulture
        {
           get { return CultureInfo.CurrentUICulture; }
        }

        /// <summary>
        /// This is null until the setter is called; the string getters below do not read this field
        /// directly.
        /// </summary>
        static ResourceManager  s_ResourceManager = null;

        /// <summary>
        /// Key names for the region 'Common'.
        /// </summary>
        public static class Common
        {

             /// <summary>
             /// Looks up a localized string similar to 'Invalid parameter.' .
             /// </summary>
             public static string ArgumentException
             {
                // GetCurrentMethod returns this property's getter, so the property itself acts as
                // the lookup key. The literal is the built-in English text used as the default.
                // Renaming the property changes the key, so localized resources would need the new
                // name.
                get { return  StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid parameter."); }
             }

             /// <summary>
             /// Looks up a localized string similar to 'Can't increment Value of an orphan CynoLioPointer.' .
             /// </summary>
             public static string CanNotIncrementValue
             {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Can't increment Value of an orphan CynoLioPointer."); }
             }

             /// <summary>
             /// Looks up a localized string similar to 'Can't update Value of an orphan CynoLioPointer.' .
             /// </summary>
             public static string CanNotUpdateValue
             {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Can't update Value of an orphan CynoLioPointer."); }
             }

             /// <summary>
             /// Looks up a localized string similar to 'Definition of {0} is not found.' .
             /// </summary>
             public static string DefinitionOfGaugeNotFound
             {
                // The {0} placeholder must be filled with string.Format by the caller. Localized
                // versions have to keep the placeholder, or formatting will drop or reject the
                // argument.
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Definition of {0} is not found."); }
             }

             /// <summary>
             /// Looks up a localized string similar to 'Definition of {0} view is not found.' .
             /// </summary>
             public static string DefinitionOfViewNotFound
             {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Definition of {0} view is not found."); }
             }

             /// <summary>
             /// Looks up a localized string similar to 'Definition of a Gauge Container is not found.' .
             /// </summary>
            public static string DefinitionOfContainerNotFound
             {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Definition of a Gauge Container is not found."); }
             }

             /// <summary>
             /// Looks up a localized string similar to 'Definition of a View for the Gauge Container is not found.' .
             /// </summary>
             public static string ContainerViewNotFound
             {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Definition of a View for the Gauge Container is not found."); }
             }

             /// <summary>
             /// Looks up a localized string similar to 'Item does not derive from '{0}'.' .
             /// </summary>
             public static string NotDerivedFromX
             {
                // This has one format argument, {0}, which is quoted in the message; translations
                // must keep it.
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Item does not derive from '{0}'."); }
             }

             /// <summary>
             /// Looks up a localized string similar to 'The Gauge has already been added to some container.' .
             /// </summary>
             public static string GaugeAlreadyAdded
             {
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The Gauge has already been added to some container."); }
             }

             /// <summary>
             /// Looks up a localized string similar to 'The type of the given value is not '{0}'.' .
             /// </summary>
            public static string WrongTypeOfValue
             {
                // This has one format argument, {0}, which is the expected type name; translations
                // must keep it.
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The type of the given value is not '{0}'."); }
             }

             /// <summary>
             /// Looks up a localized string similar to 'This {0} has already been added to another collection.' .
             /// </summary>
             public static string ItemAlreadyAdded
             {
                // This has one format argument, {0}, which names the item kind; translations must
                // keep it.
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "This {0} has already been added to another collection."); }
             }

             /// <summary>
             /// Looks up a localized string similar to 'This CynoLioPointer is already used in some Gauge.' .
             /// </summary>
             public static string PointerAlreadyUsed
             {
                 get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "This CynoLioPointer is already used in some Gauge."); }
             }

             /// <summary>
             /// Looks up a localized string similar to 'This View was created for the other instance of {0}.' .
             /// </summary>
             public static string ViewCreatedForOtherGauge
             {
                 // This has one format argument, {0}, which names the gauge type; translations
                 // must keep it.
                 get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "This View was created for the other instance of {0}."); }
             }

             /// <summary>
             /// Looks up a localized string similar to 'This View was created for the other instance of the Gauge Container.' .
             /// </summary>
             public static string ViewCreatedForOtherContainer
             {
                 get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "This View was created for the other instance of the Gauge Container."); }
             }
        }
    }
}
