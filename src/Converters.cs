/*
 * Property-grid and designer converters for gauge values. OpacityWithNaNConverter extends the
 * Windows Forms opacity converter so that NaN can be typed and shown. ValueColorConverter and
 * ValueImageConverter turn their values into display text, or into InstanceDescriptor objects that
 * designer serialization uses to write construction code.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Globalization;
using System.Reflection;

namespace C1.Win.CynoLio
{
	#region OpacityWithNaNConverter
	//use formatting that corresponds to currentculture instead of invariantculture in case of NaN value
	internal class OpacityWithNaNConverter : System.Windows.Forms.OpacityConverter
	{
		/// <summary>
		/// NaN text is matched against both the current culture's and the invariant culture's NaN
		/// symbol before the base parser sees it. Any other text, such as a percentage, goes to the
		/// opacity converter unchanged.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is String)
			{
				String str = (String)value;
				if (str == CultureInfo.CurrentCulture.NumberFormat.NaNSymbol || str == CultureInfo.InvariantCulture.NumberFormat.NaNSymbol)
				{
					return Double.NaN;
				}
			}
			return base.ConvertFrom(context, culture, value);
		}
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// NaN headed for a string is written with the current culture's NaN symbol, which
			// ConvertFrom accepts back, so the value survives a round trip through the grid. Every
			// other value or target uses the base formatting.
			double v = (double)value;
			if (Double.IsNaN(v) && destinationType == typeof(String))
			{
				return v.ToString(CultureInfo.CurrentCulture);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
	#endregion OpacityWithNaNConverter

	#region ValueColorConverter
	internal class ValueColorConverter : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type type)
		{
			if (type == typeof(string) || type == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
			{
				return true;
			}			
			return base.CanConvertTo(context, type);
		}
		public override Object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, Object value, Type destinationType)
		{
			if (destinationType == null)
			{
				throw new ArgumentNullException("destinationType");
			}			
			if (destinationType == typeof(String))
			{
				return value.ToString();
			}
			if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
			{
				Type type = value.GetType();
				// Looks up the five-parameter constructor (double, int, Color, double, long). It
				// passes Value, PointerIndex, Color, Opacity and ViewTag in that order, so the
				// generated call returns each property to its own parameter slot.
				ConstructorInfo cInfo = typeof(CynoLioValueColor).GetConstructor(new Type[] { typeof(double), typeof(int), typeof(Color), typeof(double), typeof(long) });
				PropertyInfo valueInfo = type.GetProperty("Value");
				PropertyInfo pointerIndexInfo = type.GetProperty("PointerIndex");
				PropertyInfo colorInfo = type.GetProperty("Color");
				PropertyInfo opacityInfo = type.GetProperty("Opacity");
				PropertyInfo viewTagInfo = type.GetProperty("ViewTag");
				return new System.ComponentModel.Design.Serialization.InstanceDescriptor(cInfo, new Object[] { valueInfo.GetValue(value, null), pointerIndexInfo.GetValue(value, null), colorInfo.GetValue(value, null), opacityInfo.GetValue(value, null), viewTagInfo.GetValue(value, null) });
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	} 
	#endregion ValueColorConverter

	#region ValueImageConverter
	internal class ValueImageConverter : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type type)
		{
			if (type == typeof(string) || type == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
			{
				return true;
			}			
			return base.CanConvertTo(context, type);
		}
		public override Object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, Object value, Type destinationType)
		{
			if (destinationType == null)
			{
				throw new ArgumentNullException("destinationType");
			}			
			if (destinationType == typeof(String))
			{
				return value.ToString();
			}
			if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
			{
				// Only the parameterless constructor is described. isComplete false tells the
				// serializer that the constructor call alone is not enough, so the value's
				// properties are to be written separately after it.
				ConstructorInfo cInfo = typeof(CynoLioValueImage).GetConstructor(Type.EmptyTypes);
				return new System.ComponentModel.Design.Serialization.InstanceDescriptor(cInfo, null, false);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
	#endregion ValueImageConverter	
}
