using System;

namespace C1.Win.CynoLio
{
	/// <summary>
	/// Provides data for the FormatLabel event of a gauge, raised for each label text that a
	/// <see cref="CynoLioLabels"/> or <see cref="CynoLioSingleLabel"/> decorator is about to draw.
	/// </summary>
	/// <remarks>
	/// The handler may replace <see cref="Text"/>; an empty text hides the label.
	/// </remarks>
	public class FormatLabelEventArgs : EventArgs
	{
		object _label;
		double _value = double.NaN;
		double _displayValue = double.NaN;
		string _text = string.Empty;

		/// <summary>
		/// Constructs a new instance of the FormatLabelEventArgs class for the given labels decorator.
		/// </summary>
		/// <param name="label">The decorator that draws the label.</param>
		public FormatLabelEventArgs(object label)
		{
			_label = label;
		}

		/// <summary>
		/// Prepares the arguments for the next label; the decorators reuse one instance for all
		/// labels they draw.
		/// </summary>
		/// <param name="value">The scale value of the label.</param>
		/// <param name="displayValue">The value shown (after ValueFactor and ValueOffset).</param>
		/// <param name="text">The text formatted with the label's Format.</param>
		internal void Init(double value, double displayValue, string text)
		{
			_value = value;
			_displayValue = displayValue;
			_text = text;
		}

		/// <summary>
		/// Gets the decorator (<see cref="CynoLioLabels"/> or <see cref="CynoLioSingleLabel"/>) that draws the label.
		/// </summary>
		public object Label
		{
			get { return _label; }
		}

		/// <summary>
		/// Gets the value on the gauge scale where the label is drawn.
		/// </summary>
		public double Value
		{
			get { return _value; }
		}

		/// <summary>
		/// Gets the value that the label displays (the scale value multiplied by ValueFactor plus ValueOffset).
		/// </summary>
		public double DisplayValue
		{
			get { return _displayValue; }
		}

		/// <summary>
		/// Gets or sets the text of the label. An empty string hides the label.
		/// </summary>
		public string Text
		{
			get { return _text; }
			set { _text = value; }
		}
	}
}
