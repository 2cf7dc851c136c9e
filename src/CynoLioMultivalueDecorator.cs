using System;
using System.ComponentModel;
using System.Xml;

namespace C1.Win.CynoLio
{
	/// <summary>
	/// Base class for gauge elements with multiple gauge ranges and/or pointer bindings.
	/// </summary>
	public abstract class CynoLioMultivalueDecorator : CynoLioDecorator
	{
		// constructor
		/// <summary>
		/// Prevents the construction except in C1 assemblies.
		/// </summary>
		protected CynoLioMultivalueDecorator()
		{
		}

		#region ** XML

		/// <summary>
		/// NaN and -1 are the defaults for "not set", matching the defaults that Save leaves out.
		/// </summary>
		internal override void LoadDecoratorParams(XmlNode node)
		{
			base.LoadDecoratorParams(node);
			Location2 = C1.Framework.XmlUtil.Read(node, "location2", double.NaN);
			From = C1.Framework.XmlUtil.Read(node, "from", double.NaN);
			To = C1.Framework.XmlUtil.Read(node, "to", double.NaN);
			FromPointerIndex = C1.Framework.XmlUtil.Read(node, "fromPointerIndex", -1);
			ToPointerIndex = C1.Framework.XmlUtil.Read(node, "toPointerIndex", -1);
			ScaleFrom = C1.Framework.XmlUtil.Read(node, "scaleFrom", double.NaN);
			ScaleTo = C1.Framework.XmlUtil.Read(node, "scaleTo", double.NaN);
		}

		internal override void SaveDecoratorParams(XmlWriter writer)
		{
			base.SaveDecoratorParams(writer);
			C1.Framework.XmlUtil.Write(writer, "location2", Location2, double.NaN);
			C1.Framework.XmlUtil.Write(writer, "from", From, double.NaN);
			C1.Framework.XmlUtil.Write(writer, "to", To, double.NaN);
			C1.Framework.XmlUtil.Write(writer, "fromPointerIndex", FromPointerIndex, -1);
			C1.Framework.XmlUtil.Write(writer, "toPointerIndex", ToPointerIndex, -1);
			C1.Framework.XmlUtil.Write(writer, "scaleFrom", ScaleFrom, double.NaN);
			C1.Framework.XmlUtil.Write(writer, "scaleTo", ScaleTo, double.NaN);
		}

		/// <summary>
		/// The view holds only Location2 among the range settings; From, To, pointer indexes and
		/// scale bounds stay as they are.
		/// </summary>
		internal override void LoadDecoratorViewParams(XmlNode node)
		{
			base.LoadDecoratorViewParams(node);
			Location2 = C1.Framework.XmlUtil.Read(node, "location2", double.NaN);
		}

		internal override void SaveDecoratorViewParams(XmlWriter writer)
		{
			base.SaveDecoratorViewParams(writer);
			C1.Framework.XmlUtil.Write(writer, "location2", Location2, double.NaN);
		}

		#endregion

		#region ** ICloneable impl 

		internal override void AssignNonUnique(CynoLioDecorator c)
		{
			base.AssignNonUnique(c);

			// The cast expects the source to be a CynoLioMultivalueDecorator, which holds when the
			// clone comes from CtorCreateDecorator of the same type.
			CynoLioMultivalueDecorator c1 = (CynoLioMultivalueDecorator)c;

			_location2 = c1._location2;
			_from = c1._from;
			_to = c1._to;
			_fromPointerIndex = c1._fromPointerIndex;
			_toPointerIndex = c1._toPointerIndex;
			_scaleFrom = c1._scaleFrom;
			_scaleTo = c1._scaleTo;
		}

		#endregion

		#region ** public

		/// <summary>
		/// Specifies the value where the decorator starts.
		/// </summary>
		/// <remarks>
		/// You can specify the From property by setting this property to a value from the gauge scale.
		/// </remarks>
		[C1.Win.CynoLio.Localization.C1Category("Behavior")]
		[C1.Win.CynoLio.Localization.C1Description("CynoLioMultivalueDecorator.From", "Specifies the value where the decorator starts. Set to Double.NaN to bind to Gauge's minimum.")]
		[DefaultValue(double.NaN)]
		public double From
		{
			get { return _from; }
			set
			{
				if (_from != value)
				{
					_from = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Specifies the value where the ring ends.
		/// </summary>
		/// <remarks>
		/// You can specify the To property by setting this property to a value from the gauge scale.
		/// </remarks>
		[C1.Win.CynoLio.Localization.C1Category("Behavior")]
		[C1.Win.CynoLio.Localization.C1Description("CynoLioMultivalueDecorator.To", "Specifies the value where the decorator ends. Set to Double.NaN to bind to Gauge's maximum.")]
		[DefaultValue(double.NaN)]
		public double To
		{
			get { return _to; }
			set
			{
				if (_to != value)
				{
					_to = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Specifies a Pointer that the decorator begins with.
		/// </summary>
		[C1.Win.CynoLio.Localization.C1Category("Behavior")]
		[C1.Win.CynoLio.Localization.C1Description("CynoLioMultivalueDecorator.FromPointerIndex", "Index of a Pointer that specifies where the decorator starts (large value binds to the main Pointer).")]
		[DefaultValue(-1)]
		public int FromPointerIndex
		{
			get { return _fromPointerIndex; }
			set
			{
				if (_fromPointerIndex != value)
				{
					_fromPointerIndex = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Specifies a Pointer that the decorator ends with.
		/// </summary>
		[C1.Win.CynoLio.Localization.C1Category("Behavior")]
		[C1.Win.CynoLio.Localization.C1Description("CynoLioMultivalueDecorator.ToPointerIndex", "Index of a Pointer that specifies where the decorator ends (large value binds to the main Pointer).")]
		[DefaultValue(-1)]
		public int ToPointerIndex
		{
			get { return _toPointerIndex; }
			set
			{
				if (_toPointerIndex != value)
				{
					_toPointerIndex = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Specifies the value where the scale graduation ring starts.
		/// </summary>
		[C1.Win.CynoLio.Localization.C1Category("Behavior")]
		[C1.Win.CynoLio.Localization.C1Description("CynoLioMultivalueDecorator.ScaleFrom", "Specifies the value where the scale graduation starts. Set to Double.NaN to bind to the From value.")]
		[DefaultValue(double.NaN)]
		public double ScaleFrom
		{
			get { return _scaleFrom; }
			set
			{
				if (_scaleFrom != value)
				{
					_scaleFrom = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Specifies the value where the scale graduation ring ends.
		/// </summary>
		[C1.Win.CynoLio.Localization.C1Category("Behavior")]
		[C1.Win.CynoLio.Localization.C1Description("CynoLioMultivalueDecorator.ScaleTo", "Specifies the value where the scale graduation ends. Set to Double.NaN to bind to the To value.")]
		[DefaultValue(double.NaN)]
		public double ScaleTo
		{
			get { return _scaleTo; }
			set
			{
				if (_scaleTo != value)
				{
					_scaleTo = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the end location of the Gauge Decorator (Location is the start location).
		/// </summary>
		[C1.Win.CynoLio.Localization.C1Category("Layout")]
		[C1.Win.CynoLio.Localization.C1Description("CynoLioMultivalueDecorator.Location2", "Specifies the end location of the CynoLioDecorator (Location is the start location).")]
		[DefaultValue(double.NaN)]
		public double Location2
		{
			get { return _location2; }
			set
			{
				// Equals is used because NaN, the default, is never == to itself; with != a NaN
				// assignment would always look like a change.
				if (!_location2.Equals(value))
				{
					_location2 = value;
					OnPropertyChanged();
				}
			}
		}

		#endregion

		#region ** miscellaneous

		internal override bool RequiresMainPointer()
		{
			// A pointer index counts only when its fixed From or To value is NaN, since a fixed
			// value overrides the pointer binding.
			if (_fromPointerIndex >= 0 && double.IsNaN(_from))
				return true;
			if (_toPointerIndex >= 0 && double.IsNaN(_to))
				return true;

			return base.RequiresMainPointer();
		}

		/// <summary>
		/// Resolves the range to a..b and the scale to c..d. An unset end falls back to a pointer
		/// value, or to the gauge minimum or maximum when no pointer is bound. Returns false if a
		/// bound pointer has no value.
		/// </summary>
		internal bool HandleMultivalueBinding(out double a, out double b, out double c, out double d)
		{
			// gather info
			double mingauge = Owner.Minimum;
			double maxgauge = Owner.Maximum;
			// Minimum and maximum are ordered first, so the clamping below works even for a
			// reversed gauge.
			if (mingauge > maxgauge)
				GaugeHelper.Swap(ref mingauge, ref maxgauge);

			a = From;
			b = To;
			c = ScaleFrom;
			d = ScaleTo;

			if (double.IsNaN(a))
			{
				if (FromPointerIndex < 0)
					a = mingauge;
				else
				{
					a = Owner.GetPointerValue(FromPointerIndex, false);
					if (double.IsNaN(a))
						return false;
				}
			}

			if (double.IsNaN(b))
			{
				if (ToPointerIndex < 0)
					b = maxgauge;
				else
				{
					b = Owner.GetPointerValue(ToPointerIndex, false);
					if (double.IsNaN(b))
						return false;
				}
			}

			// Example: From 80 and To 20 on a 0..100 gauge become a 20, b 80; From -10 is clamped
			// to 0.
			if (a > b)
				GaugeHelper.Swap(ref a, ref b);
			if (a < mingauge)
				a = mingauge;
			if (b > maxgauge)
				b = maxgauge;

			// Unset scale bounds follow the resolved range, so the default scale graduation
			// matches a..b.
			if (double.IsNaN(c))
				c = a;
			if (double.IsNaN(d))
				d = b;

			if (c > d)
				GaugeHelper.Swap(ref c, ref d);

			// Non-positive scale bounds have no logarithm and are moved to the gauge minimum.
			if (Owner.IsLogarithmic)
			{
				if (c <= 0)
					c = mingauge;
				if (d <= 0)
					d = mingauge;
			}

			return true;
		}

		/// <summary>
		/// Unset positions fall back to DefaultLocation for the start and to the start for the end.
		/// Example: Location 0.5, Location2 NaN and coeff 100 give 50 and 50.
		/// </summary>
		internal void GetLocation(out double location, out double location2, double coeff)
		{
			location = Location;
			if (double.IsNaN(location))
				location = DefaultLocation;
			location2 = Location2;
			if (double.IsNaN(location2))
				location2 = location;
			location *= coeff;
			location2 *= coeff;
		}

		#endregion

		double _from = Double.NaN, _to = Double.NaN, _scaleFrom = Double.NaN, _scaleTo = Double.NaN;
		double _location2 = Double.NaN;
		/// <summary>
		/// -1 means no pointer binding; From and To then fall back to the gauge minimum and
		/// maximum.
		/// </summary>
		int _fromPointerIndex = -1, _toPointerIndex = -1;
	}
}
