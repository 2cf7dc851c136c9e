/*
 * Checks that localized strings and the description and category attributes read their text
 * through the static resource managers. A dictionary-backed manager is swapped into Strings and
 * DesignStrings, and the previous managers are put back in a finally block.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using C1.Win.CynoLio.Localization;
using Xunit;

namespace C1.Win.CynoLio.Tests
{
    public class LocalizationTests
    {
        /// <summary>
        /// Answers GetString from a fixed dictionary and ignores the culture; a missing key gives
        /// null.
        /// </summary>
        class TableResourceManager : ResourceManager
        {
            readonly Dictionary<string, string> _table;
            public TableResourceManager(Dictionary<string, string> table) { _table = table; }
            public override string GetString(string name, CultureInfo culture)
            {
                string s;
                return _table.TryGetValue(name, out s) ? s : null;
            }
        }

        [Fact]
        public void StringsAndAttributesUseResourceManagerWhenItHoldsTheKey()
        {
            Assert.Equal("Invalid parameter.", Strings.Common.ArgumentException);
            // The attributes are built before the managers are swapped, so the later assertions
            // show they look up their key when the property is read, not at construction.
            var description = new C1DescriptionAttribute("CynoLio.Gauges", "The gauges.");
            var category = new C1CategoryAttribute("Category.Data", "Data");
            Assert.Equal("The gauges.", description.Description);

            // The managers are static and shared by every test, so the originals are restored in
            // finally even if an assertion fails.
            var old = Strings.ResourceManager;
            var oldDesign = DesignStrings.ResourceManager;
            try
            {
                Strings.ResourceManager = new TableResourceManager(new Dictionary<string, string> { { "Common.ArgumentException", "Ungültig." } });
                DesignStrings.ResourceManager = new TableResourceManager(new Dictionary<string, string>
                    { { "CynoLio.Gauges", "Die Skalen." }, { "Category.Data", "Daten" }, { "Form.RadialGauges", "Radial-Skalen" } });
                Assert.Equal("Ungültig.", Strings.Common.ArgumentException);
                Assert.Equal("Radial-Skalen", DesignStrings.Form.RadialGauges);
                Assert.Equal("Die Skalen.", description.Description);
                Assert.Equal("Daten", category.Category);
            }
            finally
            {
                Strings.ResourceManager = old;
                DesignStrings.ResourceManager = oldDesign;
            }
        }
    }
}
