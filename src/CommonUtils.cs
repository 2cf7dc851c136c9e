/*
 * Type converters that let a property grid show gauge elements either as expandable objects or as
 * a dropdown of shared, named items. CommonBaseExpandableConverter holds the dropdown and text
 * logic and reaches each element kind only through its abstract hooks. Each subclass binds those
 * hooks to one element kind (border, filling, gradient, image, shadow or shape) and to that kind's
 * named collections on the gauge and on the gauge container. A value travels as text: ConvertTo
 * shows the common item name, or the element's class name when the name is empty, and ConvertFrom
 * maps that class name back to an empty name before it builds a new element. ClippingConverter and
 * GenericExpandableConverter stand apart: the first describes constructor calls for designer code,
 * and the second only shortens type names for display.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace C1.Win.CynoLio
{
	//generic
	#region GenericExpandableConverter
	internal class GenericExpandableConverter : ExpandableObjectConverter
	{
		/// <summary>
		/// Shows an expandable value as its type name without the namespace. A value whose type
		/// prints as "C1.Win.CynoLio.CynoLioFilling" yields "CynoLioFilling". A name with no dot
		/// gives LastIndexOf -1, so Substring(0) returns the whole name. Null values and other
		/// target types go to the expandable base.
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
			{
				throw new ArgumentNullException("destinationType");
			}
			if (destinationType.Equals(typeof(String)) && value != null)
			{
				string str = value.GetType().ToString();
				return str.Substring(str.LastIndexOf('.') + 1);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
	#endregion GenericExpandableConverter

	//common items
	#region CommonBaseExpandableConverter
	internal abstract class CommonBaseExpandableConverter : TypeConverter
	{
		/// <summary>
		/// Hooks each element kind supplies: the owner used to reach the gauge and its container,
		/// the element's current common item name (empty when the element is not linked to a named
		/// item), an element built from the current one with a given name, the two named
		/// collections to offer, and the class name shown in place of an empty name.
		/// </summary>
		internal abstract IGaugeElementOwner GetElementOwner(Object obj);
		internal abstract string GetCommonItemName(Object obj);
		internal abstract Object CreateInstance(Object obj, string commonItemName);
		internal abstract CommonItemCollection GetGaugeItems(CynoLioBase gauge);
		internal abstract CommonItemCollection GetContainerItems(GaugeContainer container);
		internal abstract string GetOwnerClassName();

		#region override
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			// Child properties are offered only when the current value's common item name is
			// empty. A border whose CommonBorderName is "Frame" therefore shows no sub-properties,
			// while an unnamed one expands.
			if (context != null && context.Instance != null && context.PropertyDescriptor != null)
			{
				Object obj = context.PropertyDescriptor.GetValue(context.Instance);
				return (GetCommonItemName(obj).Length == 0);
			}
			return false;
		}
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, Object value, Attribute[] attributes)
		{
			// Child properties come from the value's own type descriptor, filtered by the
			// attributes the grid passes in.
			return TypeDescriptor.GetProperties(value, attributes);
		}
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			// Exclusive standard values make the grid offer only the listed entries.
			return true;
		}
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			if (context != null && context.Instance != null && context.PropertyDescriptor != null)
			{
				// The empty name is added before any collection names, and the gauge's names are
				// requested before the container's. The empty entry is displayed through ConvertTo
				// as the owner class name.
				ArrayList list = new ArrayList();
				//empty string
				list.Add(String.Empty);
				Object obj = context.PropertyDescriptor.GetValue(context.Instance);
				IGaugeElementOwner owner = GetElementOwner(obj);
				// Without an owner, only the empty entry is in the list.
				if (owner != null)
				{
					CynoLioBase gauge = owner.Gauge;
					if (gauge != null)
					{
						GetGaugeItems(gauge)._GetNames(list);
					}
					GaugeContainer container = owner.GaugeContainer;
					if (container != null)
					{
						GetContainerItems(container)._GetNames(list);
					}
				}
				// Each name becomes an element built by CreateInstance from the value now in the
				// property. The grid therefore receives elements rather than strings and displays
				// them through ConvertTo. For example, names "" and "Frame" give two elements: one
				// unnamed and one named "Frame".
				ArrayList newList = new ArrayList();
				foreach (string name in list)
				{
					newList.Add(CreateInstance(obj, name));
				}
				return new StandardValuesCollection(newList);
			}
			// Without a full context there is no current value to build from, so the base result
			// is returned.
			return base.GetStandardValues(context);
		}
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// Strings are accepted so that a chosen or typed name can come back through
			// ConvertFrom.
			if (sourceType.Equals(typeof(String)))
			{
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}
		public override Object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, Object value)
		{
			if (value is String)
			{
				string name = (string)value;
				//the class name is shown instead of an empty string
				if (name == GetOwnerClassName())
				{
					name = String.Empty;
				}
				// The new element is built from the value now in the property. Without a full
				// context, the string falls through to the base conversion.
				if (context != null && context.Instance != null && context.PropertyDescriptor != null)
				{
					Object obj = context.PropertyDescriptor.GetValue(context.Instance);
					return CreateInstance(obj, name);
				}
			}
			return base.ConvertFrom(context, culture, value);
		}
		public override Object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, Object value, Type destinationType)
		{
			if (destinationType.Equals(typeof(string)) && value != null)
			{
				// A value that is already a string is passed back unchanged rather than read as an
				// element.
				if (value is string)
				{
					return value;
				}
				string name = GetCommonItemName(value);
				//the class name is shown instead of an empty string
				return (name.Length > 0) ? name : GetOwnerClassName();
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
		#endregion override
	} 
	#endregion CommonBaseExpandableConverter

	#region BorderExpandableConverter
	/// <summary>
	/// Border hooks: the name comes from CommonBorderName, the choices come from the CommonBorders
	/// collections, and CreateInstance fills a new border through Assign before it sets the name.
	/// </summary>
	internal class BorderExpandableConverter : CommonBaseExpandableConverter
	{
		internal override IGaugeElementOwner GetElementOwner(Object obj)
		{
			return ((CynoLioBorder)obj).Owner;
		}
		internal override string GetCommonItemName(Object obj)
		{
			return ((CynoLioBorder)obj).CommonBorderName;
		}
		internal override Object CreateInstance(Object obj, string commonItemName)
		{
			CynoLioBorder border = new CynoLioBorder();
			border.Assign((CynoLioBorder)obj);
			border.CommonBorderName = commonItemName;
			return border;
		}
		internal override CommonItemCollection GetGaugeItems(CynoLioBase gauge)
		{
			return gauge.CommonBorders;
		}
		internal override CommonItemCollection GetContainerItems(GaugeContainer container)
		{
			return container.CommonBorders;
		}
		internal override string GetOwnerClassName()
		{
			return "CynoLioBorder";
		}
	} 
	#endregion BorderExpandableConverter

	#region FillingExpandableConverter
	/// <summary>
	/// Filling hooks: the name comes from CommonFillingName, the choices come from CommonFillings,
	/// and the new filling is filled through Assign.
	/// </summary>
	internal class FillingExpandableConverter : CommonBaseExpandableConverter
	{
		internal override IGaugeElementOwner GetElementOwner(Object obj)
		{
			return ((CynoLioFilling)obj).Owner;
		}
		internal override string GetCommonItemName(Object obj)
		{
			return ((CynoLioFilling)obj).CommonFillingName;
		}
		internal override Object CreateInstance(Object obj, string commonItemName)
		{
			CynoLioFilling filling = new CynoLioFilling();
			filling.Assign((CynoLioFilling)obj);
			filling.CommonFillingName = commonItemName;
			return filling;
		}
		internal override CommonItemCollection GetGaugeItems(CynoLioBase gauge)
		{
			return gauge.CommonFillings;
		}
		internal override CommonItemCollection GetContainerItems(GaugeContainer container)
		{
			return container.CommonFillings;
		}
		internal override string GetOwnerClassName()
		{
			return "CynoLioFilling";
		}
	} 
	#endregion FillingExpandableConverter

	#region GradientExpandableConverter
	/// <summary>
	/// Gradient hooks: the name comes from CommonGradientName, the choices come from
	/// CommonGradients, and the new gradient is filled through Assign.
	/// </summary>
	internal class GradientExpandableConverter : CommonBaseExpandableConverter
	{
		internal override IGaugeElementOwner GetElementOwner(Object obj)
		{
			return ((CynoLioGradient)obj).Owner;
		}
		internal override string GetCommonItemName(Object obj)
		{
			return ((CynoLioGradient)obj).CommonGradientName;
		}
		internal override Object CreateInstance(Object obj, string commonItemName)
		{
			CynoLioGradient gradient = new CynoLioGradient();
			gradient.Assign((CynoLioGradient)obj);
			gradient.CommonGradientName = commonItemName;
			return gradient;
		}
		internal override CommonItemCollection GetGaugeItems(CynoLioBase gauge)
		{
			return gauge.CommonGradients;
		}
		internal override CommonItemCollection GetContainerItems(GaugeContainer container)
		{
			return container.CommonGradients;
		}
		internal override string GetOwnerClassName()
		{
			return "CynoLioGradient";
		}
	} 
	#endregion GradientExpandableConverter

	#region CustomImageExpandableConverter
	internal class CustomImageExpandableConverter : CommonBaseExpandableConverter
	{
		internal override IGaugeElementOwner GetElementOwner(Object obj)
		{
			// The owner of an image is read from Owner_.
			return ((CynoLioCustomImage)obj).Owner_;
		}
		internal override string GetCommonItemName(Object obj)
		{
			return ((CynoLioCustomImage)obj).CommonImageName;
		}
		internal override Object CreateInstance(Object obj, string commonItemName)
		{
			// Images are copied with CopyFrom rather than Assign, unlike the other element
			// kinds.
			CynoLioCustomImage image = new CynoLioCustomImage();
			image.CopyFrom((CynoLioCustomImage)obj);
			image.CommonImageName = commonItemName;
			return image;
		}
		internal override CommonItemCollection GetGaugeItems(CynoLioBase gauge)
		{
			return gauge.CommonImages;
		}
		internal override CommonItemCollection GetContainerItems(GaugeContainer container)
		{
			return container.CommonImages;
		}
		internal override string GetOwnerClassName()
		{
			return "CynoLioCustomImage";
		}
	} 
	#endregion CustomImageExpandableConverter

	#region ShadowExpandableConverter
	/// <summary>
	/// Shadow hooks: the name comes from CommonShadowName and the choices come from CommonShadows.
	/// CreateInstance fills the new shadow by calling Clone with the edited shadow as the argument.
	/// </summary>
	internal class ShadowExpandableConverter : CommonBaseExpandableConverter
	{
		internal override IGaugeElementOwner GetElementOwner(Object obj)
		{
			return ((CynoLioShadow)obj).Owner;
		}
		internal override string GetCommonItemName(Object obj)
		{
			return ((CynoLioShadow)obj).CommonShadowName;
		}
		internal override Object CreateInstance(Object obj, string commonItemName)
		{
			CynoLioShadow shadow = new CynoLioShadow();
			shadow.Clone((CynoLioShadow)obj);
			shadow.CommonShadowName = commonItemName;
			return shadow;
		}
		internal override CommonItemCollection GetGaugeItems(CynoLioBase gauge)
		{
			return gauge.CommonShadows;
		}
		internal override CommonItemCollection GetContainerItems(GaugeContainer container)
		{
			return container.CommonShadows;
		}
		internal override string GetOwnerClassName()
		{
			return "CynoLioShadow";
		}
	} 
	#endregion ShadowExpandableConverter

	#region CustomShapeExpandableConverter
	/// <summary>
	/// Shape hooks: the owner comes from GaugeElementOwner, the name from CommonShapeName and the
	/// choices from CommonShapes. The new shape is filled through Assign.
	/// </summary>
	internal class CustomShapeExpandableConverter : CommonBaseExpandableConverter
	{
		internal override IGaugeElementOwner GetElementOwner(Object obj)
		{
			return ((CynoLioCustomShape)obj).GaugeElementOwner;
		}
		internal override string GetCommonItemName(Object obj)
		{
			return ((CynoLioCustomShape)obj).CommonShapeName;
		}
		internal override Object CreateInstance(Object obj, string commonItemName)
		{
			CynoLioCustomShape shape = new CynoLioCustomShape();
			shape.Assign((CynoLioCustomShape)obj);
			shape.CommonShapeName = commonItemName;
			return shape;
		}
		internal override CommonItemCollection GetGaugeItems(CynoLioBase gauge)
		{
			return gauge.CommonShapes;
		}
		internal override CommonItemCollection GetContainerItems(GaugeContainer container)
		{
			return container.CommonShapes;
		}
		internal override string GetOwnerClassName()
		{
			return "CynoLioCustomShape";
		}
	}
	#endregion CustomShapeExpandableConverter

	#region ClippingConverter
	internal class ClippingConverter : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type type)
		{
			// InstanceDescriptor support lets designer code serialization write a clipping as a
			// constructor call.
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
				// The display text is whatever the value's ToString returns.
				return value.ToString();
			}
			if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
			{
				// Property values are read from the runtime type of the value, while the
				// constructor is always taken from CynoLioClipping. Argument order must match the
				// three-parameter constructor signature.
				Type type = value.GetType();
				ConstructorInfo cInfo = typeof(CynoLioClipping).GetConstructor(new Type[] { typeof(String), typeof(CynoLioClipOperation), typeof(double) });
				PropertyInfo shapeNameInfo = type.GetProperty("ShapeName");
				PropertyInfo operationInfo = type.GetProperty("Operation");
				PropertyInfo scaleFactorInfo = type.GetProperty("ScaleFactor");
				// The two-argument InstanceDescriptor constructor marks the description as
				// complete, so the constructor call alone rebuilds the value.
				return new System.ComponentModel.Design.Serialization.InstanceDescriptor(cInfo, new Object[] { shapeNameInfo.GetValue(value, null), operationInfo.GetValue(value, null), scaleFactorInfo.GetValue(value, null) });
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
	#endregion ClippingConverter	

}
