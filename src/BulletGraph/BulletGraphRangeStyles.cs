using C1.Win.CynoLio.Localization;
using System.ComponentModel;
using C1.Win.CynoLio;

namespace C1.Win.CynoLio.BulletGraph
{
    /// <summary>
	/// Defines a collection of all possible ranges.
	/// </summary>
	public class BulletGraphRangeStyles : BaseStyle
	{
		/// <summary>
		/// All four range styles are created here and never replaced, because their setters are
		/// private.
		/// </summary>
		internal BulletGraphRangeStyles()
        {
            // Bar, Good, Bad and Value are separate style objects even where their values match,
            // so each range can be themed on its own.
            this.Bar = new BulletGraphBarRangeStyle();
            this.Good = new BulletGraphGoodRangeStyle();
            this.Bad = new BulletGraphBadRangeStyle();
            this.Value = new BulletGraphValueRangeStyle();
        }

        /// <summary>
        /// Gets style containing display attributes that determine the general
        /// appearance of the bar element on the screen.
        /// </summary>
        [C1Description("BulletGraphRangeStyles.Bar", "Gets style containing display attributes that determine the general appearance of the bar element on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BulletGraphBarRangeStyle Bar
        {
            get
            {
                return (BulletGraphBarRangeStyle) this.GetProperty("Bar");
            }
            private set
            {
                this.SetProperty(value, "Bar");
            }
        }

        /// <summary>
        /// Called by the designer through naming convention; the bar style is serialized only when
        /// one of its settings is not the default.
        /// </summary>
        internal bool ShouldSerializeBar()
        {
            return !this.Bar.IsDefault;
        }

        /// <summary>
        /// Resets the contents of the existing bar style rather than assigning a new one.
        /// </summary>
        internal void ResetBar()
        {
            this.Bar.Reset();
        }

        /// <summary>
        /// Gets style containing display attributes that determine the general
        /// appearance of the good range element on the screen.
        /// </summary>
        [C1Description("BulletGraphRangeStyles.Good", "Gets style containing display attributes that determine the general appearance of the good range element on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BulletGraphGoodRangeStyle Good
        {
            get
            {
                return (BulletGraphGoodRangeStyle)this.GetProperty("Good");
            }
            private set
            {
                this.SetProperty(value, "Good");
            }
        }

        /// <summary>
        /// The good range style is serialized only when it differs from its default.
        /// </summary>
        internal bool ShouldSerializeGood()
        {
            return !this.Good.IsDefault;
        }

        internal void ResetGood()
        {
            this.Good.Reset();
        }

		/// <summary>
		/// Gets style containing display attributes that determine the general
		/// appearance of the bad range element on the screen.
		/// </summary>
		[C1Description("BulletGraphRangeStyles.Bad", "Gets style containing display attributes that determine the general appearance of the bad range element on the screen.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public BulletGraphBadRangeStyle Bad
		{
			get
			{
				return (BulletGraphBadRangeStyle)this.GetProperty("Bad");
			}
			private set
			{
				this.SetProperty(value, "Bad");
			}
		}

		/// <summary>
		/// The bad range style is serialized only when it differs from its default.
		/// </summary>
		internal bool ShouldSerializeBad()
		{
			return !this.Bad.IsDefault;
		}

		internal void ResetBad()
		{
			this.Bad.Reset();
		}

        /// <summary>
        /// Gets style containing display attributes that determine the general
        /// appearance of the value range element on the screen.
        /// </summary>
        [C1Description("BulletGraphRangeStyles.Value", "Gets style containing display attributes that determine the general appearance of the value range element on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BulletGraphValueRangeStyle Value
        {
            get
            {
                return (BulletGraphValueRangeStyle)this.GetProperty("Value");
            }
            private set
            {
                this.SetProperty(value, "Value");
            }
        }

        /// <summary>
        /// The value range style is serialized only when it differs from its default.
        /// </summary>
        internal bool ShouldSerializeValue()
        {
            return !this.Value.IsDefault;
        }

        internal void ResetValue()
        {
            this.Value.Reset();
        }
    }

    /// <summary>
    /// Stores properties corresponding to the style of bar range.
    /// </summary>
    public class BulletGraphBarRangeStyle : BulletGraphShapeStyle
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BulletGraphBarRangeStyle"/> class.
        /// </summary>
        public BulletGraphBarRangeStyle()
        {
        }
    }

    /// <summary>
    /// Stores properties corresponding to the style of good range.
    /// </summary>
    public class BulletGraphGoodRangeStyle : BulletGraphShapeStyle
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BulletGraphGoodRangeStyle"/> class.
        /// </summary>
        public BulletGraphGoodRangeStyle()
        {
        }
    }

    /// <summary>
    /// Stores properties corresponding to the style of bad range.
    /// </summary>
    public class BulletGraphBadRangeStyle : BulletGraphShapeStyle
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BulletGraphBadRangeStyle"/> class.
        /// </summary>
        public BulletGraphBadRangeStyle()
        {
        }
    }

    /// <summary>
    /// Stores properties corresponding to the style of value range.
    /// </summary>
    public class BulletGraphValueRangeStyle : BulletGraphShapeStyle
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BulletGraphValueRangeStyle"/> class.
        /// </summary>
        public BulletGraphValueRangeStyle()
        {
        }
    }
}
