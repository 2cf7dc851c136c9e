using System;
using System.Linq;
using C1.Win.CynoLio.Localization;

namespace C1.Win.CynoLio
{
    /// <summary>
    /// Defines a bullet graph range.
    /// </summary>
    public sealed class BulletGraphRange
    {
        private double _fromDef;
        private double _toDef;
        private CynoLioRange _range;

        internal BulletGraphRange(CynoLioRange range, double from = double.NaN, double to = double.NaN)
        {
            // The range object holds From and To. Reset below writes the defaults into it,
            // replacing its current values.
            Range = range;
            _fromDef = from;
            _toDef = to;

            Reset();
        }

        internal CynoLioRange Range
        {
            get { return _range; }
            private set { _range = value; }
        }

        /// <summary>
        /// Gets or sets the value where the range starts. Set to Double.NaN to bind to graph's minimum.
        /// </summary>
        [C1Description("BulletGraphModel.From", "Specifies the value where the range starts. Set to Double.NaN to bind to graph's minimum.")]
        public double From
        {
            get { return Range.From; }
            set { Range.From = value; }
        }
        internal bool ShouldSerializeFrom()
        {
            // Equals treats a NaN default as equal to NaN, so an end left unbound is not
            // serialized.
            return !_fromDef.Equals(From);
        }
        internal void ResetFrom()
        {
            this.From = _fromDef;
        }
        /// <summary>
        /// Gets or sets the value where the bullet graph ends. Set to Double.NaN to bind to graph's maximum.
        /// </summary>
        [C1Description("BulletGraphModel.To", "Specifies the value where the range ends. Set to Double.NaN to bind to graph's maximum.")]
        public double To
        {
            get { return Range.To; }
            set { Range.To = value; }
        }
        internal bool ShouldSerializeTo()
        {
            return !_toDef.Equals(To);
        }
        internal void ResetTo()
        {
            To = _toDef;
        }
        internal void Reset()
        {
            ResetFrom();
            ResetTo();
        }
        internal bool ShouldSerialize()
        {
            return ShouldSerializeFrom() || ShouldSerializeTo(); 
        }

    } 
}
