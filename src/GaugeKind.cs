namespace C1.Win.CynoLio
{
	/// <summary>
	/// Kind of a gauge template, decided by the root element of its XML: "gaugeContainer",
	/// "radialGauge" or "linearGauge". The load-template dialog lists only the templates of the
	/// kind it is asked for.
	/// </summary>
	internal enum GaugeKind
	{
		/// <summary>
		/// Not a gauge template (any other root element).
		/// </summary>
		None,
		/// <summary>
		/// A whole CynoLio control (root "gaugeContainer").
		/// </summary>
		Container,
		/// <summary>
		/// A C1RadialGauge (root "radialGauge").
		/// </summary>
		Radial,
		/// <summary>
		/// A C1LinearGauge (root "linearGauge").
		/// </summary>
		Linear
	}
}
