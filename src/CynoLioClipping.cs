using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using C1.Win.CynoLio.Localization;

namespace C1.Win.CynoLio
{
	/// <summary>
	/// Represents a single shape that can be used for clipping.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(ClippingConverter))]
	public class CynoLioClipping : ICloneable
	{
		//--------------------------------------------------------------------------

		private IGaugeElementOwner _owner;
		/// <summary>
		/// The default operation is None; Save leaves out the attribute for None, and Load treats a
		/// missing attribute as None.
		/// </summary>
		private CynoLioClipOperation _operation;
		private double _scaleFactor = 1.0;
		private string _shapeName = string.Empty;

		//--------------------------------------------------------------------------

		/// <summary>
		/// Initialize a new instance of CynoLioClipping.
		/// </summary>
		public CynoLioClipping()
		{}

		/// <summary>
		/// Initialize a new instance of CynoLioClipping.
		/// </summary>
		/// <param name="shapeName">The name of shape used for clipping.</param>
		/// <param name="operation">
		/// How the source and given clipping regions are combined.
		/// </param>
		/// <param name="scaleFactor">
		/// Scale factor for the given shape.
		/// </param>
		public CynoLioClipping(string shapeName, CynoLioClipOperation operation, double scaleFactor)
		{
			// A null name becomes an empty string, which refers to the owner element itself.
			_shapeName = (shapeName != null) ? shapeName : string.Empty;
			_operation = operation;
			// The constructor stores the scale factor without the non-negative check the setter
			// makes.
			_scaleFactor = scaleFactor;
		}

		//--------------------------------------------------------------------------

		internal void Load(System.Xml.XmlNode node)
		{
			ShapeName = C1.Framework.XmlUtil.Read(node, "shapeName", string.Empty);

			string sop = C1.Framework.XmlUtil.Read(node, "operation", string.Empty);
			if (sop.Length > 0)
			{
				// Enum.Parse is case-sensitive and throws for a name that is not a member of the
				// enum.
				Operation = (CynoLioClipOperation)Enum.Parse(typeof(CynoLioClipOperation), sop);
			}
			else
			{
				Operation = CynoLioClipOperation.None;
			}

			ScaleFactor = C1.Framework.XmlUtil.Read(node, "scaleFactor", 1.0);
		}

		internal void Save(System.Xml.XmlWriter writer)
		{
			writer.WriteStartElement("clipping");

			// Write attributes
			C1.Framework.XmlUtil.Write(writer, "shapeName", ShapeName, string.Empty);
			if (Operation != CynoLioClipOperation.None)
				writer.WriteAttributeString("operation", Operation.ToString());
			C1.Framework.XmlUtil.Write(writer, "scaleFactor", ScaleFactor, 1.0);

			writer.WriteEndElement();
		}

		object ICloneable.Clone()
		{
			return new CynoLioClipping(_shapeName, _operation, _scaleFactor);
		}

		//--------------------------------------------------------------------------

		/// <summary>
		/// Gets the owner of the object (usually a Gauge or a GaugeContainer).
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object Owner
		{
			get
			{
				return _owner;
			}
		}

		/// <summary>
		/// Gets or sets the name of shape used for clipping.
		/// Use an empty string to refer the shape where this object is a member.
		/// </summary>
		[C1Category("Clipping")]
		[C1Description("CynoLioClipping.ShapeName", "Specifies the name of a Shape that is used for clipping (empty string references the owner element).")]
		[DefaultValue("")]
		[Editor(typeof(C1.Win.CynoLio.Design.GaugeShapeNameEditor), typeof(UITypeEditor))]
		public string ShapeName
		{
			get
			{
				return _shapeName;
			}
			set
			{
				// A null name is stored as empty, so ShapeName is never null.
				if (value == null)
					value = string.Empty;
				if (_shapeName != value)
				{
					_shapeName = value;
					NotifyPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the value that specify how the source and
		/// given clipping regions are combined.
		/// </summary>
		[C1Category("Clipping")]
		[C1Description("CynoLioClipping.Operation", "Specifies how the source and given clipping regions are combined.")]
		[DefaultValue(CynoLioClipOperation.None)]
		public CynoLioClipOperation Operation
		{
			get
			{
				return _operation;
			}
			set
			{
				if (_operation != value)
				{
					_operation = value;
					NotifyPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the scale factor for the given shape.
		/// </summary>
		[C1Category("Clipping")]
		[C1Description("CynoLioClipping.ScaleFactor", "Specifies the scale factor for the given Shape when it is used for clipping.")]
		[DefaultValue(1.0)]
		public double ScaleFactor
		{
			get
			{
				return _scaleFactor;
			}
			set
			{
				// Negative scale factors are ignored.
				if ( (_scaleFactor != value) && (value >= 0) )
				{
					_scaleFactor = value;
					NotifyPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Fill a string collection which contain names of shapes available
		/// in a Gauge or GaugeContainer of this clipping object.
		/// </summary>
		/// <param name="list">Output collection which contain shape names.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FillShapeNames(IList list)
		{
			// The list is always cleared; with no owner it stays empty. Gauge shapes are added
			// before container shapes.
			list.Clear();

			if (_owner!=null)
			{
				CynoLioBase gauge = _owner.Gauge;
				if (gauge!=null)
					GaugeHelper.GetShapeNames(list, gauge.FaceShapes, gauge.CoverShapes);

				GaugeContainer container = _owner.GaugeContainer;
				if (container != null)
					GaugeHelper.GetShapeNames(list, container.FaceShapes, container.CoverShapes);
			}
		}

		//-----------------------------------------------------------------------------
		public override string ToString()
		{
			string result;
			// For example "Ring" with Union and scale 2 gives "[Ring]: Union (*2)"; an empty name
			// shows "<this>".
			if (_shapeName.Length > 0)
				result = string.Format("[{0}]: {1}", _shapeName, _operation);
			else
				result = string.Format("<{0}>: {1}", "this", _operation);
			if (_scaleFactor != 1.0)
				result = string.Format("{0} (*{1})", result, _scaleFactor);
			return result;
		}

		//-----------------------------------------------------------------------------

		internal IGaugeElementOwner OwnerInternal
		{
			get { return _owner; }
			set { _owner = value; }
		}

		internal void NotifyPropertyChanged()
		{
			// A clipping without an owner changes silently; nothing is repainted.
			if (_owner != null)
				_owner.Invalidate(true);
		}
	}
}
