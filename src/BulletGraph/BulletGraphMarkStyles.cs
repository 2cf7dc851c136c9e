using C1.Win.CynoLio.Localization;
using System.ComponentModel;
using C1.Win.CynoLio;

namespace C1.Win.CynoLio.BulletGraph
{
    /// <summary>
	/// Defines a collection of all possible marks.
	/// </summary>
	public class BulletGraphMarkStyles : BaseStyle
	{
      
		/// <summary>
		/// The marks object is built with all three child styles already in place; their setters
		/// are private, so these instances are kept for the life of the object and only their
		/// contents change.
		/// </summary>
		internal BulletGraphMarkStyles()
		{  
            this.Target = new BulletGraphTargetMarkStyle();
            this.Scale = new BulletGraphScaleMarkStyle();
            this.Value = new BulletGraphValueMarkStyle();
        }

        /// <summary>
        /// Gets style containing display attributes that determine the general
        /// appearance of the target mark element on the screen.
        /// </summary>
        [C1Description("BulletGraphMarkStyles.Target", "Gets style containing display attributes that determine the general appearance of the target mark element on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BulletGraphTargetMarkStyle Target
        {
            get
            {
                return (BulletGraphTargetMarkStyle) this.GetProperty("Target");
            }
            private set
            {
                this.SetProperty(value, "Target");
            }
        }

        /// <summary>
        /// The designer calls this by naming convention; the child is serialized only when one of
        /// its own settings differs from its default.
        /// </summary>
        internal bool ShouldSerializeTarget()
        {
            return !this.Target.IsDefault;
        }

        /// <summary>
        /// Resets the existing child style in place rather than replacing it, so references held
        /// elsewhere stay valid.
        /// </summary>
        internal void ResetTarget()
        {
            this.Target.Reset();
        }

        /// <summary>
        /// Gets style containing display attributes that determine the general
        /// appearance of the scale mark element on the screen.
        /// </summary>
        [C1Description("BulletGraphMarkStyles.Scale", "Gets style containing display attributes that determine the general appearance of the scale mark element on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BulletGraphScaleMarkStyle Scale
        {
            get
            {
                return (BulletGraphScaleMarkStyle) this.GetProperty("Scale");
            }
            private set
            {
                this.SetProperty(value, "Scale");
            }
        }

        /// <summary>
        /// Same convention as for Target: the scale mark style is written out only when it has
        /// changed.
        /// </summary>
        internal bool ShouldSerializeScale()
        {
            return !this.Scale.IsDefault;
        }

        internal void ResetScale()
        {
            this.Scale.Reset();
        }

        /// <summary>
        /// Gets style containing display attributes that determine the general
        /// appearance of the value mark element on the screen.
        /// </summary>
        [C1Description("BulletGraphMarkStyles.Value", "Gets style containing display attributes that determine the general appearance of the value mark element on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BulletGraphValueMarkStyle Value
        {
            get
            {
                return (BulletGraphValueMarkStyle) this.GetProperty("Value");
            }
            private set
            {
                this.SetProperty(value, "Value");
            }
        }

        /// <summary>
        /// The value mark style is written out only when it differs from its default.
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
    /// Stores properties corresponding to the style of target mark.
    /// </summary>
    public class BulletGraphTargetMarkStyle : BulletGraphMarkStyle
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BulletGraphTargetMarkStyle"/> class.
        /// </summary>
        public BulletGraphTargetMarkStyle()
        {
        }
    }

    /// <summary>
    /// Stores properties corresponding to the style of mark placed on scale.
    /// </summary>
    public class BulletGraphScaleMarkStyle : BulletGraphMarkStyle
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BulletGraphScaleMarkStyle"/> class.
        /// </summary>
        public BulletGraphScaleMarkStyle()
        {
        }

    }

    /// <summary>
    /// Stores properties corresponding to the style of mark placed on scale by value.
    /// </summary>
    public class BulletGraphValueMarkStyle : BulletGraphShapeStyle
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BulletGraphValueMarkStyle"/> class.
        /// </summary>
        public BulletGraphValueMarkStyle()
        {
        }
    }
}
