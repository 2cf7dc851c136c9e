using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml;

using C1.Framework;
using C1.Win.CynoLio.Localization;

namespace C1.Win.CynoLio
{
	/// <summary>
	/// The base class for shapes with an interior filling and a border: <see cref="CynoLioRectangle"/>,
	/// <see cref="CynoLioSector"/> and <see cref="CynoLioSegment"/>.
	/// </summary>
	/// <remarks>
	/// A filled shape can also serve as a clipping shape: other elements refer to it by
	/// <see cref="CynoLioBaseShape.Name"/> in their <see cref="CynoLioClipping"/> objects.
	/// </remarks>
	public abstract class CynoLioFilledShape : CynoLioBaseShape, GaugeElementOwner
	{
		private CynoLioBorder _border;
		private CynoLioFilling _filling;
		private CynoLioGradient _gradient;

		/// <summary>
		/// Initializes the border, filling and gradient of the shape.
		/// </summary>
		internal CynoLioFilledShape()
		{
			_border = new CynoLioBorder(this);
			_filling = new CynoLioFilling(this);
			_gradient = new CynoLioGradient(this);
		}

		#region Slots for the derived shapes

		/// <summary>
		/// Builds the shape's outline as a region in device coordinates, as drawn in the view of
		/// <paramref name="pi"/>, with every size multiplied by <paramref name="scale"/>. Returns
		/// null for an empty shape; the caller disposes the region. Used for clipping and shadows.
		/// </summary>
		internal abstract Region CreateScaledRegion(ProjectionInfo pi, double scale);

		internal override void ReadXml(XmlNode node)
		{
			base.ReadXml(node);
			_border.Read(XmlUtil.GetSubNode(node, "border"));
			_filling.Read(XmlUtil.GetSubNode(node, "filling"));
			_gradient.Read(XmlUtil.GetSubNode(node, "gradient"));
		}

		internal override void WriteSubElements(XmlWriter writer)
		{
			base.WriteSubElements(writer);
			if (GaugeHelper.ShouldSerialize(_border))
				_border.Write(writer, "border");
			if (GaugeHelper.ShouldSerialize(_filling))
				_filling.Write(writer, "filling");
			if (GaugeHelper.ShouldSerialize(_gradient))
				_gradient.Write(writer, "gradient");
		}

		internal override void Assign(CynoLioBaseShape src)
		{
			base.Assign(src);
			CynoLioFilledShape fs = (CynoLioFilledShape)src;
			_border.Assign(fs._border);
			_filling.Assign(fs._filling);
			_gradient.Assign(fs._gradient);
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets or sets the border (outline) of the shape.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("CynoLioFilledShape.Border", "Adjusts the border of the shape.")]
		[RefreshProperties(RefreshProperties.All)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(BorderExpandableConverter))]
		public CynoLioBorder Border
		{
			get { return _border; }
			set
			{
				// The held instance never changes; a non-null value has its properties copied in.
				if (value != null)
				{
					_border.Assign(value);
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Determines whether the <see cref="Border"/> should be persisted.
		/// </summary>
		protected bool ShouldSerializeBorder()
		{
			return GaugeHelper.ShouldSerialize(_border);
		}

		/// <summary>
		/// Gets or sets the interior filling of the shape.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("CynoLioFilledShape.Filling", "Adjusts the interior filling of the shape.")]
		[RefreshProperties(RefreshProperties.All)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(FillingExpandableConverter))]
		public CynoLioFilling Filling
		{
			get { return _filling; }
			set
			{
				if (value != null)
				{
					_filling.Assign(value);
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Determines whether the <see cref="Filling"/> should be persisted.
		/// </summary>
		protected bool ShouldSerializeFilling()
		{
			return GaugeHelper.ShouldSerialize(_filling);
		}

		/// <summary>
		/// Gets or sets the gradient used when the <see cref="Filling"/> has a gradient brush.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("CynoLioFilledShape.Gradient", "Adjusts the gradient of the shape filling.")]
		[RefreshProperties(RefreshProperties.All)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(GradientExpandableConverter))]
		public CynoLioGradient Gradient
		{
			get { return _gradient; }
			set
			{
				if (value != null)
				{
					_gradient.Assign(value);
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Determines whether the <see cref="Gradient"/> should be persisted.
		/// </summary>
		protected bool ShouldSerializeGradient()
		{
			return GaugeHelper.ShouldSerialize(_gradient);
		}

		#endregion

		#region GaugeElementOwner

		CynoLioFilling GaugeElementOwner.Filling
		{
			get { return _filling; }
		}

		CynoLioGradient GaugeElementOwner.Gradient
		{
			get { return _gradient; }
		}

		#endregion
	}
}
