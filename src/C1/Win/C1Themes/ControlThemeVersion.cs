namespace C1.Win.C1Themes
{
	/// <summary>
	/// Both values hold two space-separated parts, a format version followed by an engine version.
	/// </summary>
	internal class ControlThemeVersion
	{
		/// <summary>
		/// Minimal engine version required to load themes from compressed (.cs2) files.
		/// </summary>
        public static readonly string Min = "1.0 4.5.20133.12";
        /// <summary>
		/// Current format of compressed (.cs2), (.xml), (.js) theme files.
		/// </summary>
        public static readonly string Current = "1.1 4.5.20141.20"; 
	}
}
