using C1.Win.CynoLio.Localization;

namespace C1.Win.CynoLio
{
	/// <summary>
	/// Texts of the New Gauge Gallery (NewGaugeForm). Each one is the design string that says the
	/// same, so a translation of DesignStrings covers the gallery too.
	/// </summary>
	internal static class GalleryStrings
	{
		/// <summary>
		/// Path label shown while the built-in templates are listed.
		/// </summary>
		internal static string BuiltInLocation
		{
			get { return DesignStrings.Misc.BuiltInGallery; }
		}

		/// <summary>
		/// Group of the templates that name no group: built-in resources without a group part and
		/// files directly in the chosen folder. The load-template dialog uses the same text.
		/// </summary>
		internal static string DefaultGroup
		{
			get { return DesignStrings.Misc.DefaultItem; }
		}

		/// <summary>
		/// Placeholder at the top of each gauge list; picking it gives a blank gauge.
		/// </summary>
		internal static string None
		{
			get { return DesignStrings.Misc.EmptyItem; }
		}
	}
}
