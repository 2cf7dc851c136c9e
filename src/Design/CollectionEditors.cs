using System;
using System.ComponentModel.Design;

namespace C1.Win.CynoLio.Design
{
	/// <summary>
	/// Base of the gauge collection editors. The collections derive from CollectionBase and have
	/// both an int and a string indexer, so each editor names its item type instead of letting it
	/// be guessed from an "Item" property. Collections of an abstract base type offer each
	/// concrete type in the Add drop-down; the first one is what a plain Add creates.
	/// </summary>
	internal abstract class ItemCollectionEditor : CollectionEditor
	{
		protected ItemCollectionEditor(Type type) : base(type)
		{
		}

		/// <summary>
		/// Gets the type of the items in the collection. Overrides return a constant: some
		/// CollectionEditor implementations ask for it from their own constructor.
		/// </summary>
		protected abstract Type ItemType { get; }

		/// <summary>
		/// Gets the types the Add button offers; by default the item type alone.
		/// </summary>
		protected virtual Type[] NewTypes
		{
			get { return new Type[] { ItemType }; }
		}

		protected override Type CreateCollectionItemType()
		{
			return ItemType;
		}

		protected override Type[] CreateNewItemTypes()
		{
			return NewTypes;
		}
	}

	#region gauge, element and shape collections

	/// <summary>
	/// Edits CynoLio.Gauges: radial and linear gauges. Through a designer host the new gauges are
	/// created as sited components, so they generate code.
	/// </summary>
	internal class GaugeCollectionEditor : ItemCollectionEditor
	{
		public GaugeCollectionEditor(Type type)
			: base(type)
		{
		}

		protected override Type ItemType
		{
			get { return typeof(CynoLioBase); }
		}

		protected override Type[] NewTypes
		{
			get { return new Type[] { typeof(C1RadialGauge), typeof(C1LinearGauge) }; }
		}
	}

	/// <summary>
	/// Edits FaceShapes and CoverShapes of a gauge or the control.
	/// </summary>
	internal class ShapeCollectionEditor : ItemCollectionEditor
	{
		public ShapeCollectionEditor(Type type)
			: base(type)
		{
		}

		protected override Type ItemType
		{
			get { return typeof(CynoLioBaseShape); }
		}

		protected override Type[] NewTypes
		{
			get { return new Type[] { typeof(CynoLioRectangle), typeof(CynoLioSector), typeof(CynoLioSegment), typeof(CynoLioCaption) }; }
		}
	}

	/// <summary>
	/// Edits a gauge's Decorators: marks, labels, ranges, single marks and single labels.
	/// </summary>
	internal class DecoratorCollectionEditor : ItemCollectionEditor
	{
		public DecoratorCollectionEditor(Type type)
			: base(type)
		{
		}

		protected override Type ItemType
		{
			get { return typeof(CynoLioDecorator); }
		}

		protected override Type[] NewTypes
		{
			get { return new Type[] { typeof(CynoLioMarks), typeof(CynoLioLabels), typeof(CynoLioRange), typeof(CynoLioSingleMark), typeof(CynoLioSingleLabel) }; }
		}
	}

	/// <summary>
	/// Edits a gauge's MorePointers.
	/// </summary>
	internal class PointerCollectionEditor : ItemCollectionEditor
	{
		public PointerCollectionEditor(Type type)
			: base(type)
		{
		}

		protected override Type ItemType
		{
			get { return typeof(CynoLioPointer); }
		}
	}

	/// <summary>
	/// Edits the circles of a radial gauge's cap.
	/// </summary>
	internal class CapCircleCollectionEditor : ItemCollectionEditor
	{
		public CapCircleCollectionEditor(Type type)
			: base(type)
		{
		}

		protected override Type ItemType
		{
			get { return typeof(CynoLioCapCircle); }
		}
	}

	/// <summary>
	/// Edits the shape clippings of an element.
	/// </summary>
	internal class ClippingCollectionEditor : ItemCollectionEditor
	{
		public ClippingCollectionEditor(Type type)
			: base(type)
		{
		}

		protected override Type ItemType
		{
			get { return typeof(CynoLioClipping); }
		}
	}

	/// <summary>
	/// Edits the value-dependent colours of a decorator or colour map.
	/// </summary>
	internal class ValueColorCollectionEditor : ItemCollectionEditor
	{
		public ValueColorCollectionEditor(Type type)
			: base(type)
		{
		}

		protected override Type ItemType
		{
			get { return typeof(CynoLioValueColor); }
		}
	}

	/// <summary>
	/// Edits the value-dependent images of a decorator or image map.
	/// </summary>
	internal class ValueImageCollectionEditor : ItemCollectionEditor
	{
		public ValueImageCollectionEditor(Type type)
			: base(type)
		{
		}

		protected override Type ItemType
		{
			get { return typeof(CynoLioValueImage); }
		}
	}

	#endregion

	#region common (shared, named) items

	/// <summary>
	/// Edits the common borders of a gauge or the control.
	/// </summary>
	internal class CommonBorderCollectionEditor : ItemCollectionEditor
	{
		public CommonBorderCollectionEditor(Type type)
			: base(type)
		{
		}

		protected override Type ItemType
		{
			get { return typeof(CommonBorder); }
		}
	}

	/// <summary>
	/// Edits the common fillings of a gauge or the control.
	/// </summary>
	internal class CommonFillingCollectionEditor : ItemCollectionEditor
	{
		public CommonFillingCollectionEditor(Type type)
			: base(type)
		{
		}

		protected override Type ItemType
		{
			get { return typeof(CommonFilling); }
		}
	}

	/// <summary>
	/// Edits the common fonts of a gauge or the control.
	/// </summary>
	internal class CommonFontCollectionEditor : ItemCollectionEditor
	{
		public CommonFontCollectionEditor(Type type)
			: base(type)
		{
		}

		protected override Type ItemType
		{
			get { return typeof(CommonFont); }
		}
	}

	/// <summary>
	/// Edits the common gradients of a gauge or the control.
	/// </summary>
	internal class CommonGradientCollectionEditor : ItemCollectionEditor
	{
		public CommonGradientCollectionEditor(Type type)
			: base(type)
		{
		}

		protected override Type ItemType
		{
			get { return typeof(CommonGradient); }
		}
	}

	/// <summary>
	/// Edits the common images of a gauge or the control.
	/// </summary>
	internal class CommonImageCollectionEditor : ItemCollectionEditor
	{
		public CommonImageCollectionEditor(Type type)
			: base(type)
		{
		}

		protected override Type ItemType
		{
			get { return typeof(CommonImage); }
		}
	}

	/// <summary>
	/// Edits the common shadows of a gauge or the control.
	/// </summary>
	internal class CommonShadowCollectionEditor : ItemCollectionEditor
	{
		public CommonShadowCollectionEditor(Type type)
			: base(type)
		{
		}

		protected override Type ItemType
		{
			get { return typeof(CommonShadow); }
		}
	}

	/// <summary>
	/// Edits the common shapes of a gauge or the control.
	/// </summary>
	internal class CommonShapeCollectionEditor : ItemCollectionEditor
	{
		public CommonShapeCollectionEditor(Type type)
			: base(type)
		{
		}

		protected override Type ItemType
		{
			get { return typeof(CommonShape); }
		}
	}

	/// <summary>
	/// Edits a gauge's named colour maps.
	/// </summary>
	internal class CommonColorMapCollectionEditor : ItemCollectionEditor
	{
		public CommonColorMapCollectionEditor(Type type)
			: base(type)
		{
		}

		protected override Type ItemType
		{
			get { return typeof(CommonColorMap); }
		}
	}

	/// <summary>
	/// Edits a gauge's named image maps.
	/// </summary>
	internal class CommonImageMapCollectionEditor : ItemCollectionEditor
	{
		public CommonImageMapCollectionEditor(Type type)
			: base(type)
		{
		}

		protected override Type ItemType
		{
			get { return typeof(CommonImageMap); }
		}
	}

	#endregion
}
