using System.ComponentModel;
using C1.Win.CynoLio.Localization;

namespace C1.Win.CynoLio.BulletGraph
{
	/// <summary>
	/// C1BulletGraph theme.
	/// </summary>
	public class BulletGraphTheme : BaseTheme
	{
		/// <summary>
		/// Every key read by this theme's styles starts with this Root path.
		/// </summary>
		internal BulletGraphTheme(BulletGraphThemeProvider owner)
			: base(owner, null)
		{
			Root = @"CynoLio\BulletGraph";
            // The four style groups are created once and never replaced; their setters are
            // private.
            this.Common = new BulletGraphCommonStyle();
            this.Ranges = new BulletGraphRangeStyles();
            this.Marks = new BulletGraphMarkStyles();
            this.Labels = new BulletGraphLabelStyles();

		}
        /// <summary>
        /// Gets BulletGraphCommonStyle object containing display attributes that 
        /// determine the general appearance of the control on the screen.
        /// </summary>
        [C1Description("BulletGraphTheme.Common", "Gets BulletGraphCommonStyle object containing display attributes that determine the general appearance of the control on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BulletGraphCommonStyle Common
        {
            get
            {
                return (BulletGraphCommonStyle)this.GetProperty("Common");
            }
            private set
            {
                this.SetProperty(value, "Common");
            }
        }
        /// <summary>
        /// The designer finds these ShouldSerialize and Reset pairs by name. A group is written out
        /// only when one of its child values differs from its default.
        /// </summary>
        internal bool ShouldSerializeCommon()
        {
            return !this.Common.IsDefault;
        }
        /// <summary>
        /// Resets the contents of the group in place, so other objects holding a reference see the
        /// reset values.
        /// </summary>
        internal void ResetCommon()
        {
            this.Common.Reset();
        }
        /// <summary>
        /// Gets BulletGraphRangeStyles object containing display attributes that 
        /// determine the general appearance of the ranges on the screen.
        /// </summary>
        [C1Description("BulletGraphTheme.Ranges", "Gets BulletGraphRangeStyles object containing display attributes that determine the general appearance of the ranges on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BulletGraphRangeStyles Ranges
        {
            get
            {
                return (BulletGraphRangeStyles)this.GetProperty("Ranges");
            }
            private set
            {
                this.SetProperty(value, "Ranges");
            }
        }
        internal bool ShouldSerializeRanges()
        {
            return !this.Ranges.IsDefault;
        }
        /// <summary>
        /// Resets the existing range styles rather than creating new ones.
        /// </summary>
        internal void ResetRanges()
        {
            this.Ranges.Reset();
        }
        /// <summary>
        /// Gets BulletGraphMarkStyles object containing display attributes that 
        /// determine the general appearance of the marks on the screen.
        /// </summary>
        [C1Description("BulletGraphTheme.Marks", "Gets BulletGraphMarkStyles object containing display attributes that determine the general appearance of the marks on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BulletGraphMarkStyles Marks
        {
            get
            {
                return (BulletGraphMarkStyles)this.GetProperty("Marks");
            }
            private set
            {
                this.SetProperty(value, "Marks");
            }
        }
        internal bool ShouldSerializeMarks()
        {
            return !this.Marks.IsDefault;
        }
        /// <summary>
        /// Resets the existing mark styles rather than creating new ones.
        /// </summary>
        internal void ResetMarks()
        {
            this.Marks.Reset();
        }
        /// <summary>
        /// Gets BulletGraphLabelStyles object containing display attributes that 
        /// determine the general appearance of the labels on the screen.
        /// </summary>
        [C1Description("BulletGraphTheme.Labels", "Gets BulletGraphLabelStyles object containing display attributes that determine the general appearance of the labels on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BulletGraphLabelStyles Labels
        {
            get
            {
                return (BulletGraphLabelStyles)this.GetProperty("Labels");
            }
            private set
            {
                this.SetProperty(value, "Labels");
            }
        }
        internal bool ShouldSerializeLabels()
        {
            return !this.Labels.IsDefault;
        }
        /// <summary>
        /// Resets the existing label styles rather than creating new ones.
        /// </summary>
        internal void ResetLabels()
        {
            this.Labels.Reset();
        }
	}
}
