/*
 * Works out the values at which a scale decorator places its marks or labels, and keeps the
 * settings that control that spacing. The settings pass through range-checked property setters,
 * are read from and written to XML attributes, and are copied field by field between decorators.
 * AddWithInterval spaces marks by Interval in value units, or in powers of Owner.LogarithmicBase
 * on a log scale. AddWithIntervalLength and AddWithLinearIntervalLength space them by a fixed
 * length along an arc or a straight line, and AddAllExcept adds only the From and To ends. A
 * positive interval or step counts from the lower end, any other from the upper end, and each path
 * emits its marks lowest first.
 */
using C1.Win.CynoLio.Localization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml;

namespace C1.Win.CynoLio
{    
    /// <summary>
    /// Base class for scale-based decorators.
    /// </summary>
    public abstract class CynoLioScaleDecorator : CynoLioMultivalueDecorator
    {
        /// <summary>
        /// These initial values must match the DefaultValue attributes and the defaults passed to
        /// XmlUtil in LoadDecoratorParams and SaveDecoratorParams.
        /// </summary>
        private double interval = double.NaN;
        private double intervalCoeff = 1d;
        private double intervalWidth = double.NaN;
        private double resolution = 0;
        private int sequenceNo = 0;
        private bool showIrregularFrom = false;
        private bool showIrregularTo = false;

        /// <summary>
        /// Values are assigned through the properties, so an out-of-range value in the XML, such as
        /// an interval of 0, leaves the current value in place. Each accepted change calls OnPropertyChanged().
        /// </summary>
        internal override void LoadDecoratorParams(XmlNode node)
        {
            base.LoadDecoratorParams(node);
            // A NaN read here passes the Interval and IntervalWidth setters, since they refuse
            // only zero, so those fields can go back to NaN. For IntervalCoeff and Resolution a
            // NaN fails the > 0 and >= 0 tests and is ignored.
            Interval = C1.Framework.XmlUtil.Read(node, "interval", double.NaN);
            IntervalCoeff = C1.Framework.XmlUtil.Read(node, "intervalCoeff", 1d);
            IntervalWidth = C1.Framework.XmlUtil.Read(node, "intervalWidth", double.NaN);
            Resolution = C1.Framework.XmlUtil.Read(node, "resolution", 0d);
            ShowIrregularFrom = C1.Framework.XmlUtil.Read(node, "showIrregularFrom", false);
            ShowIrregularTo = C1.Framework.XmlUtil.Read(node, "showIrregularTo", false);
            SequenceNo = C1.Framework.XmlUtil.Read(node, "sequenceNo", 0);
        }

        /// <summary>
        /// The base class writes its own attributes first. The attribute names and defaults below
        /// must stay the same as the ones LoadDecoratorParams reads, or a saved decorator no longer
        /// round-trips.
        /// </summary>
        internal override void SaveDecoratorParams(XmlWriter writer)
        {
            base.SaveDecoratorParams(writer);
            C1.Framework.XmlUtil.Write(writer, "interval", Interval, double.NaN);
            C1.Framework.XmlUtil.Write(writer, "intervalCoeff", IntervalCoeff, 1d);
            C1.Framework.XmlUtil.Write(writer, "intervalWidth", IntervalWidth, double.NaN);
            C1.Framework.XmlUtil.Write(writer, "resolution", Resolution, 0d);
            C1.Framework.XmlUtil.Write(writer, "showIrregularFrom", ShowIrregularFrom, false);
            C1.Framework.XmlUtil.Write(writer, "showIrregularTo", ShowIrregularTo, false);
            C1.Framework.XmlUtil.Write(writer, "sequenceNo", SequenceNo, 0);
        }

        /// <summary>
        /// Copies the fields directly, bypassing the property checks and the OnPropertyChanged() calls. decorator
        /// must be a CynoLioScaleDecorator, or the cast throws InvalidCastException.
        /// </summary>
        internal override void AssignNonUnique(CynoLioDecorator decorator)
        {
            base.AssignNonUnique(decorator);
            var source = (CynoLioScaleDecorator)decorator;
            interval = source.interval;
            intervalCoeff = source.intervalCoeff;
            intervalWidth = source.intervalWidth;
            resolution = source.resolution;
            showIrregularFrom = source.showIrregularFrom;
            showIrregularTo = source.showIrregularTo;
            sequenceNo = source.sequenceNo;
        }

        /// <summary>
        /// Gets or sets the value interval to draw each mark or label.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("CynoLioScaleDecorator.Interval", "Value interval to draw each mark or label.")]
        [DefaultValue(double.NaN)]
        public double Interval
        {
            get { return interval; }
            set
            {
                // Zero is ignored and the old value is kept. Negative values are accepted and make
                // AddWithInterval count from the upper end. Equals is used so that assigning NaN to a NaN field
                // counts as no change, whereas != would always report a change.
                if (!interval.Equals(value) && (value != 0))
                {
                    interval = value;                    
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the multiplier for the value interval (or the number of subintervals for logarithmic scale).
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("CynoLioScaleDecorator.IntervalCoeff", "Specifies the multiplier for the value interval (or the number of subintervals for logarithmic scale).")]
        [DefaultValue(1d)]
        public double IntervalCoeff
        {
            get { return intervalCoeff; }
            set
            {
                // NaN fails value > 0 and is refused, so this setter never stores a NaN or a
                // non-positive coefficient. A coefficient of exactly 1 selects even spacing in the
                // linear paths, and values above 1 set the subdivision count in the log paths.
                if ((intervalCoeff != value) && (value > 0))
                {
                    intervalCoeff = value;                    
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the logical distance between tick marks or labels.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("CynoLioScaleDecorator.IntervalWidth", "Specifies the logical distance between tick marks or labels.")]
        [DefaultValue(double.NaN)]
        public double IntervalWidth
        {
            get { return intervalWidth; }
            set
            {
                // Negative widths are accepted; only zero is refused.
                if (!intervalWidth.Equals(value) && (value != 0))
                {
                    intervalWidth = value;                    
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the minimum displayed value interval if the scale is nonuniform.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("CynoLioScaleDecorator.Resolution", "Specifies the minimum displayed value interval if the scale is nonuniform.")]
        [DefaultValue(0d)]
        public double Resolution
        {
            get { return resolution; }
            set
            {
                // Resolution is compared with each gap width in the linear geometric spacing, and
                // with the difference in powers of the base between log sub-marks; GetNextLogValue
                // scales it by ln(base). Negative values and NaN are refused.
                if ((resolution != value) && (value >= 0))
                {
                    resolution = value;                    
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if the From value should appear even
        /// if it doesn't conform with the specified interval.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("CynoLioScaleDecorator.ShowIrregularFrom", "Indicates if the From value should appear even if it doesn't conform with the specified interval.")]
        [DefaultValue(false)]
        public bool ShowIrregularFrom
        {
            get { return showIrregularFrom; }
            set
            {
                if (showIrregularFrom != value)
                {
                    showIrregularFrom = value;                    
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if the To value should appear even
        /// if it doesn't conform with the specified interval.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("CynoLioScaleDecorator.ShowIrregularTo", "Indicates if the To value should appear even if it doesn't conform with the specified interval.")]
        [DefaultValue(false)]
        public bool ShowIrregularTo
        {
            get { return showIrregularTo; }
            set
            {
                if (showIrregularTo != value)
                {
                    showIrregularTo = value;                    
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the sequence number (set to -1 to ignore the order of this decorator).
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("CynoLioScaleDecorator.SequenceNo", "Specifies the sequence number (set to -1 to ignore the order of this decorator).")]
        [DefaultValue(0)]
        public int SequenceNo
        {
            get { return sequenceNo; }
            set
            {
                // Values below -1 are refused silently; -1 itself is accepted.
                if ((sequenceNo != value) && (value >= -1))
                {
                    sequenceNo = value;                    
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Appends value to values. A null usedValues turns sharing off. Otherwise a value within
        /// Owner.ValueEpsilon of any entry already in usedValues is dropped, so callers passing the same list
        /// never get two values at one position. The scan is linear in the list size.
        /// </summary>
        private void AddValue(List<double> usedValues, List<double> values, double value)
        {
            if (usedValues == null)
            {
                values.Add(value);
                return;
            }
            var tolerance = Owner.ValueEpsilon;
            for (var i = 0; i < usedValues.Count; i++)
            {
                if (Math.Abs(usedValues[i] - value) <= tolerance)
                {
                    return;
                }
            }
            values.Add(value);
            usedValues.Add(value);
        }

        /// <summary>
        /// Works like AddValue, but usedLogValues holds natural logs and the comparison is made on
        /// them. The threshold is therefore a ratio: a value is dropped when it lies within a
        /// factor of e^Owner.ValueEpsilon of one already used. value must be positive, because Math.Log gives
        /// NaN for negatives, which matches nothing and is always added. A list filled here must
        /// not be mixed with AddValue, because the two hold different units.
        /// </summary>
        private void AddLogValue(List<double> usedLogValues, List<double> values, double value)
        {
            if (usedLogValues == null)
            {
                values.Add(value);
                return;
            }
            var tolerance = Owner.ValueEpsilon;
            var logValue = Math.Log(value);
            for (var i = 0; i < usedLogValues.Count; i++)
            {
                if (Math.Abs(usedLogValues[i] - logValue) <= tolerance)
                {
                    return;
                }
            }
            values.Add(value);
            usedLogValues.Add(logValue);
        }

        /// <summary>
        /// Returns a tolerance of 1e-11 times the larger end magnitude when from &lt; to, so it
        /// scales with the numbers involved: from 0 and to 1000 give 1e-8. When from &gt;= to there
        /// is no span to scale by, and a fixed 1e-11 is used.
        /// </summary>
        private static double GetEpsilon(double from, double to)
        {
            return from < to ? Math.Max(Math.Abs(from), Math.Abs(to)) * 1.0e-11 : 1.0e-11;
        }

        /// <summary>
        /// Smallest gap kept between an irregular end value and the first regular value: the
        /// largest of Resolution, Owner.ValueEpsilon and epsilon.
        /// </summary>
        private double GetMinStep(double epsilon)
        {
            return Math.Max(Math.Max(Resolution, Owner.ValueEpsilon), epsilon);
        }

        /// <summary>
        /// Moves value up by at least Resolution powers of the base; Resolution * lnBase turns that
        /// into a natural-log step, floored at Owner.ValueEpsilon. With base 10 and Resolution 0.1,
        /// 100 becomes 100·e^0.2303 ≈ 125.9, which is 10^2.1. The value * 1.00000000001 floor keeps
        /// the result strictly above value even when rounding swallows a tiny step. value must be
        /// positive.
        /// </summary>
        private double GetNextLogValue(double value, double lnBase)
        {
            var step = Math.Max(Resolution * lnBase, Owner.ValueEpsilon);
            return Math.Max(Math.Exp(Math.Log(value) + step), value * 1.00000000001);
        }

        /// <summary>
        /// Mirror of GetNextLogValue: with base 10 and Resolution 0.1, 100 becomes 10^1.9 ≈ 79.4.
        /// The 0.99999999999 factor keeps the result strictly below value.
        /// </summary>
        private double GetPrevLogValue(double value, double lnBase)
        {
            var step = Math.Max(Resolution * lnBase, Owner.ValueEpsilon);
            return Math.Min(Math.Exp(Math.Log(value) - step), value * 0.99999999999);
        }

        /// <summary>
        /// Adds only the irregular From and To ends, and no regular marks. Each end is added when
        /// its flag is set and it lies within [min, max]. After From is added, min is raised past
        /// it, so To is added only when it lies far enough above From. On log scales the shared
        /// list is filled through AddLogValue and therefore holds natural logs.
        /// </summary>
        internal void AddAllExcept(List<double> usedValues, List<double> values, double from, double to, double min, double max)
        {
            if (ShowIrregularFrom && min <= from && from <= max)
            {
                if (Owner.IsLogarithmic)
                {
                    AddLogValue(usedValues, values, from);
                    // On a log scale the required gap is Resolution powers of the base, applied
                    // through GetNextLogValue.
                    min = GetNextLogValue(from, Math.Log(Owner.LogarithmicBase));
                }
                else
                {
                    AddValue(usedValues, values, from);
                    // GetEpsilon(from, to) ties the extra gap to the size of the span. To must
                    // then lie at least GetMinStep above From.
                    min = GetMinStep(GetEpsilon(from, to)) + from;
                }
            }
            if (ShowIrregularTo && min <= to && to <= max)
            {
                if (Owner.IsLogarithmic)
                {
                    AddLogValue(usedValues, values, to);
                    return;
                }

                AddValue(usedValues, values, to);
            }
        }

        /// <summary>
        /// Returns at once when [from, to] and [min, max] do not overlap. Otherwise min or max
        /// anchors the grid, and from and to only limit which marks are kept. An Interval above
        /// zero counts upward from min; any other value, including a negative one or the NaN
        /// default, takes the backward variant that counts down from max. Log scales use the
        /// power-based variants, and their usedValues list receives logs.
        /// </summary>
        internal void AddWithInterval(List<double> usedValues, List<double> values, double from, double to, double min, double max)
        {
            if (to < min || from > max)
            {
                return;
            }
            if (!Owner.IsLogarithmic)
            {
                if (Interval > 0d)
                {
                    AddLinearForward(usedValues, values, from, to, min, max);
                    return;
                }
                AddLinearBackward(usedValues, values, from, to, min, max);
                return;
            }
            if (Interval > 0d)
            {
                AddLogForward(usedValues, values, from, to, min, max);
                return;
            }
            AddLogBackward(usedValues, values, from, to, min, max);
        }

        /// <summary>
        /// Linear marks are anchored at min and counted upward. With IntervalCoeff 1 they are
        /// evenly spaced; otherwise each gap is IntervalCoeff times the previous one. The irregular
        /// From is added first and the irregular To last, and regular marks are kept at least
        /// GetMinStep away from both.
        /// </summary>
        private void AddLinearForward(List<double> usedValues, List<double> values, double from, double to, double min, double max)
        {
            double step = Interval;
            double coeff = IntervalCoeff;
            double epsilon = GetEpsilon(from, to);
            // from is pushed up by the minimum gap so that no regular mark lands right beside the
            // irregular one. If that moves it past max or to, the irregular From is the only mark.
            if (ShowIrregularFrom && min <= from)
            {
                AddValue(usedValues, values, from);
                from += GetMinStep(epsilon);
                if (from > max || from > to)
                {
                    return;
                }
            }
            // irregularTo is held back and appended after the regular marks so that the output
            // stays ascending; NaN means there is none.
            double irregularTo = double.NaN;
            if (ShowIrregularTo && to <= max)
            {
                irregularTo = to;
                to -= GetMinStep(epsilon);
                // If lowering to leaves no room for regular marks, only the irregular To is added,
                // after any irregular From added above.
                if (to < min || to < from)
                {
                    AddValue(usedValues, values, irregularTo);
                    return;
                }
            }
            // Half the span tolerance absorbs rounding when the last grid point lands exactly on
            // to.
            epsilon *= 0.5;
            double range = max - min;
            // Even spacing is used when coeff is 1. It is also used when coeff < 1 and the
            // geometric gaps, whose total never exceeds step / (1 - coeff), could not reach across
            // the range. That second test also keeps the Math.Log argument in the geometric branch
            // from going negative.
            if ((coeff == 1.0) || ((coeff < 1.0) && (step/(1.0 - coeff)) < range))
            {
                if (min < from)
                {
                    // Advances min to the first grid point at or above from: with min 0, from 7
                    // and step 5, ceil(1.4) = 2 steps make min 10.
                    min += Math.Ceiling((from - min)/step)*step;
                }
                if (max < to)
                {
                    to = max;
                }
                if (min <= to + epsilon)
                {
                    // Continuing the example with to 33: (33 - 10) / 5 = 4.6 truncates to 4, which
                    // gives the marks 10, 15, 20, 25 and 30.
                    var count = (int) ((to - min)/step);
                    for (var i = 0; i <= count; i++)
                    {
                        AddValue(usedValues, values, (step*i) + min);
                    }
                }
            }
            else
            {
                if (from <= min)
                {
                    // In geometric spacing min is the origin mark, and it is emitted when from
                    // does not exceed it.
                    AddValue(usedValues, values, min);
                }

                var coeffLess1 = coeff - 1.0;
                // count is the largest j for which the first j gaps (step, step*coeff, ...) fit in
                // range, taken from the geometric sum step*(coeff^j - 1)/(coeff - 1) <= range.
                // With step 1, coeff 2 and range 10, log2(11) ≈ 3.46 gives 3 marks beyond min:
                // min+1, min+3 and min+7.
                var count = (int) (Math.Log((range*coeffLess1)/step + 1.0)/Math.Log(coeff));
                for (var j = 1; j <= count; j++)
                {
                    var width = Math.Pow(coeff, j - 1)*step;
                    // Gaps narrower than Resolution are skipped. Later positions still include
                    // them, because value comes from the closed-form sum rather than from a
                    // running total.
                    if (width >= Resolution)
                    {
                        // width*coeff equals step*coeff^j, so this is min plus the sum of the
                        // first j gaps.
                        double value = (width*coeff - step)/coeffLess1 + min;
                        // Positions only increase, so the first one past to ends the loop.
                        if (value > to + epsilon)
                        {
                            break;
                        }
                        if (value >= (from - epsilon))
                        {
                            AddValue(usedValues, values, value);
                        }
                    }
                }
            }
            if (!double.IsNaN(irregularTo))
            {
                AddValue(usedValues, values, irregularTo);
            }
        }

        /// <summary>
        /// Mirror of AddLinearForward, anchored at max and counted downward, though the marks are
        /// still appended lowest first. The To end is checked first, so a To that leaves no room
        /// for regular marks also suppresses the irregular From. This is the reverse of the forward
        /// case.
        /// </summary>
        private void AddLinearBackward(List<double> usedValues, List<double> values, double from, double to, double min, double max)
        {
            var step = Math.Abs(Interval);
            var coeff = IntervalCoeff;
            var epsilon = GetEpsilon(from, to);
            var irregularTo = double.NaN;
            if (ShowIrregularTo && to <= max)
            {
                irregularTo = to;
                to -= GetMinStep(epsilon);
                if (to < min || to < from)
                {
                    AddValue(usedValues, values, irregularTo);
                    return;
                }
            }
            if (ShowIrregularFrom && min <= from)
            {
                AddValue(usedValues, values, from);
                from += GetMinStep(epsilon);
                if (from > max || from > to)
                {
                    if (!double.IsNaN(irregularTo))
                    {
                        AddValue(usedValues, values, irregularTo);
                    }
                    return;
                }
            }
            epsilon *= 0.5;
            var range = max - min;
            if ((coeff == 1.0) || ((coeff < 1.0) && (step/(1.0 - coeff)) < range))
            {
                // Regular marks are kept no lower than min.
                if (min > from)
                {
                    from = min;
                }
                if (max > to)
                {
                    // Moves max down to the first grid point at or below to: with max 100, to 93
                    // and step 5, ceil(1.4) = 2 steps make max 90.
                    max -= Math.Ceiling((max - to)/step)*step;
                }
                if (max >= (from - epsilon))
                {
                    // Continuing with from 12: (90 - 12) / 5 = 15.6 truncates to 15. i runs
                    // downward, so the marks come out ascending as 15, 20, ..., 90.
                    var count = (int) ((max - from)/step);
                    for (var i = count; i >= 0; i--)
                    {
                        AddValue(usedValues, values, max - (step*i));
                    }
                }
            }
            else
            {
                var coeffLess1 = coeff - 1.0;
                var count = (int) (Math.Log((range*coeffLess1)/step + 1.0)/Math.Log(coeff));
                // These are the same geometric gaps as the forward case, laid off downward from
                // max. j runs downward so that the smallest value comes first.
                for (var j = count; j >= 1; j--)
                {
                    var width = Math.Pow(coeff, j - 1)*step;
                    if (width >= Resolution)
                    {
                        // This is max minus the sum of the first j gaps: with step 1 and coeff 2
                        // the values are max-1, max-3 and max-7.
                        var value = max - (((width*coeff - step)/coeffLess1));
                        if ((value >= (from - epsilon)) && (value <= to + epsilon))
                        {
                            AddValue(usedValues, values, value);
                        }
                    }
                }
                // max is the origin mark here, and it is appended last when to reaches it.
                if (to >= max)
                {
                    AddValue(usedValues, values, max);
                }
            }
            if (!double.IsNaN(irregularTo))
            {
                AddValue(usedValues, values, irregularTo);
            }
        }

        /// <summary>
        /// Log marks sit at powers of the base, anchored at floor(log_b min), and step Interval
        /// powers at a time, with optional linear subdivisions between neighbours. from and to act
        /// only as an inclusion window, widened by 5e-12 relative to tolerate rounding in Math.Pow.
        /// min, max, from and to must all be positive for Math.Log.
        /// </summary>
        private void AddLogForward(List<double> usedLogValues, List<double> values, double from, double to, double min, double max)
        {
            double step = Interval;
            double coeff = IntervalCoeff;
            double logBase = Owner.LogarithmicBase;
            double lnBase = Math.Log(logBase);
            if (ShowIrregularFrom && min <= from)
            {
                AddLogValue(usedLogValues, values, from);
                from = GetNextLogValue(from, lnBase);
                if (from > max || from > to)
                {
                    return;
                }
            }
            double irregularTo = double.NaN;
            if (ShowIrregularTo && to <= max)
            {
                irregularTo = to;
                to = GetPrevLogValue(to, lnBase);
                if (to < min || to < from)
                {
                    AddLogValue(usedLogValues, values, irregularTo);
                    return;
                }
            }
            double startPower = Math.Floor(Math.Log(min)/lnBase);
            // With base 10, min 3, max 500 and step 2, startPower is 0 and count is ceil(3/2) = 2,
            // which gives the candidate majors 1, 100 and 10000.
            var count = (int) Math.Ceiling((Math.Ceiling(Math.Log(max)/lnBase) - startPower)/step);
            var lower = from*0.999999999995;
            var upper = to*1.000000000005;
            var current = Math.Pow(logBase, startPower);
            for (var i = 1; i <= count; i++)
            {
                // Each pass handles the lower end of the segment [previous, current] and its
                // subdivisions. The top of the last segment is handled after the loop.
                var previous = current;
                current = Math.Pow(logBase, (step*i) + startPower);
                if ((previous >= lower) && (previous <= upper))
                {
                    AddLogValue(usedLogValues, values, previous);
                }
                // Only segments that reach above the window's lower edge are subdivided, and each
                // is split linearly into coeff parts. With base 10, step 1 and coeff 9, previous 1
                // and current 10 give subStep 1 and the sub-marks 2 through 9.
                if ((coeff > 1.0) && (current > lower))
                {
                    var power = Math.Log(previous)/lnBase;
                    var subStep = (current - previous)/coeff;
                    // The cast truncates, but subStep still divides by the exact coeff: with coeff
                    // 2.5 one sub-mark is emitted, at 0.4 of the segment.
                    var subCount = (int) coeff;
                    for (var j = 1; j < subCount; j++)
                    {
                        var previousPower = power;
                        var subValue = (subStep*j) + previous;
                        power = Math.Log(subValue)/lnBase;
                        // power is updated for every candidate, so Resolution, in powers of the
                        // base, is measured from the previous candidate, whether it was kept or
                        // not, starting with previous itself.
                        if (((power - previousPower) >= Resolution) && (subValue >= lower) && (subValue <= upper))
                        {
                            AddLogValue(usedLogValues, values, subValue);
                        }
                    }
                }
            }
            // The last segment's top, base^(startPower + step*count), is the only major not tested
            // inside the loop.
            if ((current >= lower) && (current <= upper))
            {
                AddLogValue(usedLogValues, values, current);
            }
            if (!double.IsNaN(irregularTo))
            {
                AddLogValue(usedLogValues, values, irregularTo);
            }
        }

        /// <summary>
        /// Mirror of AddLogForward whose grid is anchored at ceil(log_b max) instead of floor(log_b
        /// min). With base 10, min 3, max 500 and step 2, the powers are -1, 1 and 3, so the
        /// candidate majors are 0.1, 10 and 1000 rather than 1, 100 and 10000. The walk still runs
        /// upward, so the marks come out ascending, and the To end is settled before From, as in
        /// AddLinearBackward.
        /// </summary>
        private void AddLogBackward(List<double> usedLogValues, List<double> values, double from, double to, double min, double max)
        {
            var step = Math.Abs(Interval);
            var coeff = IntervalCoeff;
            var logBase = Owner.LogarithmicBase;
            var lnBase = Math.Log(logBase);
            var irregularTo = double.NaN;
            if (ShowIrregularTo && to <= max)
            {
                irregularTo = to;
                to = GetPrevLogValue(to, lnBase);
                if (to < min || to < from)
                {
                    AddLogValue(usedLogValues, values, irregularTo);
                    return;
                }
            }
            if (ShowIrregularFrom && min <= from)
            {
                AddLogValue(usedLogValues, values, from);
                from = GetNextLogValue(from, lnBase);
                if (from > max || from > to)
                {
                    if (!double.IsNaN(irregularTo))
                    {
                        AddLogValue(usedLogValues, values, irregularTo);
                    }
                    return;
                }
            }
            var startPower = Math.Floor(Math.Log(min)/lnBase);
            var endPower = Math.Ceiling(Math.Log(max)/lnBase);
            var count = (int) Math.Ceiling((endPower - startPower)/step);
            var lower = from*0.999999999995;
            var upper = to*1.000000000005;
            // current starts count steps below endPower, at or below base^startPower, so the first
            // segment covers min.
            var current = Math.Pow(logBase, endPower - (step*count));
            for (var i = count - 1; i >= 0; i--)
            {
                var previous = current;
                current = Math.Pow(logBase, endPower - (step*i));
                if ((previous >= lower) && (previous <= upper))
                {
                    AddLogValue(usedLogValues, values, previous);
                }
                if ((coeff > 1.0) && (current > lower))
                {
                    var power = Math.Log(previous)/lnBase;
                    var subStep = (current - previous)/coeff;
                    var subCount = (int) coeff;
                    for (var j = 1; j < subCount; j++)
                    {
                        var previousPower = power;
                        var subValue = (subStep*j) + previous;
                        power = Math.Log(subValue)/lnBase;
                        if (((power - previousPower) >= Resolution) && (subValue >= lower) && (subValue <= upper))
                        {
                            AddLogValue(usedLogValues, values, subValue);
                        }
                    }
                }
            }
            if ((current >= lower) && (current <= upper))
            {
                AddLogValue(usedLogValues, values, current);
            }
            if (!double.IsNaN(irregularTo))
            {
                AddLogValue(usedLogValues, values, irregularTo);
            }
        }

        /// <summary>
        /// Places marks a fixed length apart along an arc instead of a fixed value apart. It
        /// settles the irregular ends, adding them directly with no shared duplicate list, and
        /// moves log scales into natural-log space. It then turns sweepAngle into an angle per unit
        /// of value and hands off to AddArcForward for a positive step or AddArcBackward otherwise.
        /// startRadius is the radius at min and endRadius the radius at max.
        /// </summary>
        internal void AddWithIntervalLength(List<double> values, double from, double to, double min, double max, double startRadius, double endRadius, double step, double sweepAngle)
        {
            if (to < min || (from > max))
            {
                return;
            }
            double scaleMin = Owner.Minimum;
            double scaleMax = Owner.Maximum;
            // Owner's limits may come in either order; after the swap, scaleMin <= scaleMax.
            if (scaleMin > scaleMax)
            {
                GaugeHelper.Swap(ref scaleMin, ref scaleMax);
            }
            // The irregular ends keep their original values, not logs, even after the coordinates
            // below move into log space.
            var irregularFrom = double.NaN;
            var irregularTo = double.NaN;
            var isLog = false;
            if (Owner.IsLogarithmic)
            {
                var lnBase = Math.Log(Owner.LogarithmicBase);
                // A positive step counts from min, so From is settled first. If it leaves no room,
                // only the irregular From is added.
                if (step > 0.0)
                {
                    if (ShowIrregularFrom && min <= from)
                    {
                        irregularFrom = from;
                        from = GetNextLogValue(from, lnBase);
                        if ((from > max) || (from > to))
                        {
                            values.Add(irregularFrom);
                            return;
                        }
                    }
                    if (ShowIrregularTo && to <= max)
                    {
                        irregularTo = to;
                        to = GetPrevLogValue(to, lnBase);
                        if ((to < min) || (to < from))
                        {
                            if (!double.IsNaN(irregularFrom))
                            {
                                values.Add(irregularFrom);
                            }
                            values.Add(irregularTo);
                            return;
                        }
                    }
                }
                else
                {
                    // Counting from max settles To first, so a crowded To suppresses the irregular
                    // From.
                    if (ShowIrregularTo && to <= max)
                    {
                        irregularTo = to;
                        to = GetPrevLogValue(to, lnBase);
                        if ((to < min) || (to < from))
                        {
                            values.Add(irregularTo);
                            return;
                        }
                    }
                    if (ShowIrregularFrom && min <= from)
                    {
                        irregularFrom = from;
                        from = GetNextLogValue(from, lnBase);
                        if ((from > max) || (from > to))
                        {
                            values.Add(irregularFrom);
                            if (!double.IsNaN(irregularTo))
                            {
                                values.Add(irregularTo);
                            }
                            return;
                        }
                    }
                }
                // From here on every coordinate is a natural log, so marks are spaced evenly in
                // log space, and each computed value goes back through Math.Exp before it is
                // added.
                scaleMin = Math.Log(scaleMin);
                scaleMax = Math.Log(scaleMax);
                from = Math.Log(from);
                to = Math.Log(to);
                min = Math.Log(min);
                max = Math.Log(max);
                isLog = true;
            }
            else
            {
                // The ends are handled as in the log branch, but they move by GetMinStep instead
                // of to the next log value.
                var epsilon = GetEpsilon(from, to);
                if (step > 0.0)
                {
                    if (ShowIrregularFrom && min <= from)
                    {
                        irregularFrom = from;
                        from += GetMinStep(epsilon);
                        if ((from > max) || (from > to))
                        {
                            values.Add(irregularFrom);
                            return;
                        }
                    }
                    if (ShowIrregularTo && to <= max)
                    {
                        irregularTo = to;
                        to -= GetMinStep(epsilon);
                        if ((to < min) || (to < from))
                        {
                            if (!double.IsNaN(irregularFrom))
                            {
                                values.Add(irregularFrom);
                            }
                            values.Add(irregularTo);
                            return;
                        }
                    }
                }
                else
                {
                    if (ShowIrregularTo && to <= max)
                    {
                        irregularTo = to;
                        to -= GetMinStep(epsilon);
                        if ((to < min) || (to < from))
                        {
                            values.Add(irregularTo);
                            return;
                        }
                    }
                    if (ShowIrregularFrom && min <= from)
                    {
                        irregularFrom = from;
                        from += GetMinStep(epsilon);
                        if ((from > max) || (from > to))
                        {
                            values.Add(irregularFrom);
                            if (!double.IsNaN(irregularTo))
                            {
                                values.Add(irregularTo);
                            }
                            return;
                        }
                    }
                }
            }
            double radiusFactor = 0.0;
            // A zero-width range has no arc, and a sweepAngle of 0 sends it to the single-mark
            // case below.
            if (min == max)
            {
                sweepAngle = 0.0;
            }
            else
            {
                sweepAngle = Math.Abs(sweepAngle);
                // The sweep is scaled by the change in Owner.GetRelativeValue from min to max and
                // divided by max - min. This gives the angle per unit of value that the arc
                // methods call angleFactor.
                sweepAngle *= (Owner.GetRelativeValue(max, scaleMin, scaleMax) - Owner.GetRelativeValue(min, scaleMin, scaleMax))/(max - min);
                // The radius changes linearly with value, from startRadius at min to endRadius at
                // max.
                radiusFactor = (endRadius - startRadius)/(max - min);
            }
            // With no angle to lay marks along, at most one mark is placed: min when counting
            // forward and from reaches it, or max when counting backward and to reaches it.
            if (sweepAngle == 0.0)
            {
                if (step > 0.0)
                {
                    if (from <= min)
                    {
                        if (isLog)
                        {
                            min = Math.Exp(min);
                        }
                        values.Add(min);
                        return;
                    }
                }
                else if (to >= max)
                {
                    if (isLog)
                    {
                        max = Math.Exp(max);
                    }
                    values.Add(max);
                }
                return;
            }
            if (step > 0.0)
            {
                AddArcForward(values, isLog, from, to, min, max, startRadius, endRadius, step, sweepAngle, radiusFactor, irregularFrom, irregularTo);
                return;
            }
            AddArcBackward(values, isLog, from, to, min, max, startRadius, endRadius, Math.Abs(step), sweepAngle, radiusFactor, irregularFrom, irregularTo);
        }

        /// <summary>
        /// The length from min to a value v is the mean of startRadius and the radius at v times
        /// the angle in radians, computed as (startRadius + r(v)) * angle * pi/360; halfDegree is
        /// pi/360. Marks sit at whole multiples of step from min, starting with the first multiple
        /// not below fromLength and ending at toLength.
        /// </summary>
        private void AddArcForward(List<double> values, bool isLog, double from, double to, double min, double max, double startRadius, double endRadius, double step, double angleFactor, double radiusFactor, double irregularFrom, double irregularTo)
        {
            const double halfDegree = 0.008726646259971648;
            var fromAngle = (from - min)*angleFactor;
            var fromRadius = ((from - min)*radiusFactor) + startRadius;
            var fromLength = (startRadius + fromRadius)*fromAngle*halfDegree;
            var toAngle = (to - min)*angleFactor;
            var toRadius = ((to - min)*radiusFactor) + startRadius;
            var toLength = (startRadius + toRadius)*toAngle*halfDegree;
            var length = 0.0;
            if (min < from)
            {
                // Example: fromLength 23 and step 10 give a starting length of 30, the third
                // multiple from min. Without this, length 0 is the mark at min itself.
                length = Math.Ceiling(fromLength/step)*step;
            }
            var maxLength = (startRadius + endRadius)*(max - min)*angleFactor*halfDegree;
            // toLength is capped at the length to max, so no mark goes past max.
            if (maxLength < toLength)
            {
                toLength = maxLength;
            }
            var quadA = 0.0;
            var quadB = 0.0;
            var quadC = 0.0;
            if (radiusFactor == 0.0)
            {
                // With a constant radius the length is linear in value: length = startRadius * (v
                // - min) * angleFactor * pi/180. With startRadius 100 and 1 degree per unit, quadA
                // ≈ 0.573, so a step of 10 is 5.73 value units.
                quadA = 1.0/(startRadius*0.017453292519943295*angleFactor);
            }
            else
            {
                // With a changing radius the length is quadratic in v: quadA*v^2 - quadB*v + quadC
                // equals angleFactor*pi/360*(radiusFactor*(v-min)^2 + 2*startRadius*(v-min)). The
                // loop solves it for each length with the + root of the quadratic formula.
                quadA = angleFactor*radiusFactor*halfDegree;
                quadC = (min*radiusFactor) - startRadius;
                quadB = quadC*angleFactor*0.017453292519943295;
                quadC = ((quadC - startRadius)*min)*angleFactor*halfDegree;
            }
            if (!double.IsNaN(irregularFrom))
            {
                values.Add(irregularFrom);
            }
            // Half a span-relative epsilon lets a mark that rounds just past toLength still be
            // emitted.
            toLength += (GetEpsilon(length, toLength)*0.5);
            while (length <= toLength)
            {
                double value;
                if (radiusFactor == 0.0)
                {
                    value = (length*quadA) + min;
                }
                else
                {
                    value = (quadB + (Math.Sqrt((quadB*quadB) - (((quadC - length)*quadA)*4.0))))*0.5/quadA;
                }
                if (isLog)
                {
                    value = Math.Exp(value);
                }
                values.Add(value);
                length += step;
            }
            if (!double.IsNaN(irregularTo))
            {
                values.Add(irregularTo);
            }
        }

        /// <summary>
        /// Mirror of AddArcForward, anchored at max. length starts at the full length to max, drops
        /// to the first mark not above toLength, and walks down to fromLength. Marks and irregular
        /// ends are added highest first, and then the list is reversed; Reverse acts on the whole
        /// list, so entries present before the call change order too.
        /// </summary>
        private void AddArcBackward(List<double> values, bool isLog, double from, double to, double min, double max, double startRadius, double endRadius, double step, double angleFactor, double radiusFactor, double irregularFrom, double irregularTo)
        {
            const double halfDegree = 0.008726646259971648;
            var fromAngle = (from - min)*angleFactor;
            var fromRadius = ((from - min)*radiusFactor) + startRadius;
            var fromLength = (startRadius + fromRadius)*fromAngle*halfDegree;
            var toAngle = (to - min)*angleFactor;
            var toRadius = ((to - min)*radiusFactor) + startRadius;
            var toLength = (startRadius + toRadius)*toAngle*halfDegree;
            var length = (startRadius + endRadius)*(max - min)*angleFactor*halfDegree;
            if (max > to)
            {
                // Example: a total length of 95, toLength 71 and step 10 give ceil(2.4) = 3 steps,
                // so the marks start at 65.
                length -= Math.Ceiling((length - toLength)/step)*step;
            }
            // A from below min gives a negative length, and clamping it stops the walk at min.
            if (fromLength < 0.0)
            {
                fromLength = 0.0;
            }
            var quadA = 0.0;
            var quadB = 0.0;
            double quadC = 0.0;
            if (radiusFactor == 0.0)
            {
                quadA = 1.0/(startRadius*0.017453292519943295*angleFactor);
            }
            else
            {
                quadA = angleFactor*radiusFactor*halfDegree;
                quadC = min*radiusFactor - startRadius;
                quadB = quadC*angleFactor*0.017453292519943295;
                quadC = ((quadC - startRadius)*min)*angleFactor*halfDegree;
            }
            if (!double.IsNaN(irregularTo))
            {
                values.Add(irregularTo);
            }
            // Half a span-relative epsilon lets a mark that rounds just below fromLength survive.
            fromLength -= GetEpsilon(fromLength, length)*0.5;
            while (length >= fromLength)
            {
                double value;
                if (radiusFactor == 0.0)
                {
                    value = length*quadA + min;
                }
                else
                {
                    value = (quadB + Math.Sqrt(quadB*quadB - (quadC - length)*quadA*4.0))*0.5/quadA;
                }
                if (isLog)
                {
                    value = Math.Exp(value);
                }
                values.Add(value);
                length -= step;
            }
            if (!double.IsNaN(irregularFrom))
            {
                values.Add(irregularFrom);
            }
            values.Reverse();
        }

        /// <summary>
        /// Straight layout, like AddWithIntervalLength, but position is linear along the line: once length becomes
        /// units per value, one step equals step / length in value.
        /// </summary>
        internal void AddWithLinearIntervalLength(List<double> values, double from, double to, double min, double max, double startOffset, double endOffset, double step, double length)
        {
            if (to < min || (from > max))
            {
                return;
            }
            double scaleMin = Owner.Minimum;
            double scaleMax = Owner.Maximum;
            if (scaleMin > scaleMax)
            {
                GaugeHelper.Swap(ref scaleMin, ref scaleMax);
            }
            var irregularFrom = double.NaN;
            var irregularTo = double.NaN;
            var isLog = false;
            if (Owner.IsLogarithmic)
            {
                var lnBase = Math.Log(Owner.LogarithmicBase);
                if (step > 0.0)
                {
                    if (ShowIrregularFrom && min <= from)
                    {
                        irregularFrom = from;
                        from = GetNextLogValue(from, lnBase);
                        if ((from > max) || (from > to))
                        {
                            values.Add(irregularFrom);
                            return;
                        }
                    }
                    if (ShowIrregularTo && to <= max)
                    {
                        irregularTo = to;
                        to = GetPrevLogValue(to, lnBase);
                        if ((to < min) || (to < from))
                        {
                            if (!double.IsNaN(irregularFrom))
                            {
                                values.Add(irregularFrom);
                            }
                            values.Add(irregularTo);
                            return;
                        }
                    }
                }
                else
                {
                    if (ShowIrregularTo && to <= max)
                    {
                        irregularTo = to;
                        to = GetPrevLogValue(to, lnBase);
                        if ((to < min) || (to < from))
                        {
                            values.Add(irregularTo);
                            return;
                        }
                    }
                    if (ShowIrregularFrom && min <= from)
                    {
                        irregularFrom = from;
                        from = GetNextLogValue(from, lnBase);
                        if ((from > max) || (from > to))
                        {
                            values.Add(irregularFrom);
                            if (!double.IsNaN(irregularTo))
                            {
                                values.Add(irregularTo);
                            }
                            return;
                        }
                    }
                }
                // As in the arc case, positions are worked out in natural-log space and converted
                // back with Math.Exp.
                scaleMin = Math.Log(scaleMin);
                scaleMax = Math.Log(scaleMax);
                from = Math.Log(from);
                to = Math.Log(to);
                min = Math.Log(min);
                max = Math.Log(max);
                isLog = true;
            }
            else
            {
                var epsilon = GetEpsilon(from, to);
                if (step > 0.0)
                {
                    if (ShowIrregularFrom && min <= from)
                    {
                        irregularFrom = from;
                        from += GetMinStep(epsilon);
                        if ((from > max) || (from > to))
                        {
                            values.Add(irregularFrom);
                            return;
                        }
                    }
                    if (ShowIrregularTo && to <= max)
                    {
                        irregularTo = to;
                        to -= GetMinStep(epsilon);
                        if ((to < min) || (to < from))
                        {
                            if (!double.IsNaN(irregularFrom))
                            {
                                values.Add(irregularFrom);
                            }
                            values.Add(irregularTo);
                            return;
                        }
                    }
                }
                else
                {
                    if (ShowIrregularTo && to <= max)
                    {
                        irregularTo = to;
                        to -= GetMinStep(epsilon);
                        if ((to < min) || (to < from))
                        {
                            values.Add(irregularTo);
                            return;
                        }
                    }
                    if (ShowIrregularFrom && min <= from)
                    {
                        irregularFrom = from;
                        from += GetMinStep(epsilon);
                        if ((from > max) || (from > to))
                        {
                            values.Add(irregularFrom);
                            if (!double.IsNaN(irregularTo))
                            {
                                values.Add(irregularTo);
                            }
                            return;
                        }
                    }
                }
            }
            length = Math.Abs(length);
            // When the two ends sit at different offsets, endOffset - startOffset is treated as a
            // run at right angles to the scaledLength covered by [min, max], and step is reduced
            // to its component along the scale. Example: scaledLength 300 with offsets 0 and 400
            // gives a hypotenuse of 500, so a step of 10 becomes 6.
            if (startOffset != endOffset)
            {
                double scaledLength = (Owner.GetRelativeValue(max, scaleMin, scaleMax) - Owner.GetRelativeValue(min, scaleMin, scaleMax))*length;
                if (scaledLength > 1e-11)
                {
                    step *= scaledLength/Math.Sqrt(((endOffset - startOffset)*(endOffset - startOffset)) + (scaledLength*scaledLength));
                }
            }
            // A zero-span scale gets length 0, which sends it to the single-mark case below.
            if (scaleMin != scaleMax)
            {
                length /= scaleMax - scaleMin;
            }
            else
            {
                length = 0.0;
            }
            if (length == 0.0)
            {
                if (step > 0.0)
                {
                    if (from <= min)
                    {
                        if (isLog)
                        {
                            min = Math.Exp(min);
                        }
                        values.Add(min);
                        return;
                    }
                }
                else if (to >= max)
                {
                    if (isLog)
                    {
                        max = Math.Exp(max);
                    }
                    values.Add(max);
                }
                return;
            }
            if (step > 0.0)
            {
                AddStraightForward(values, isLog, from, to, min, max, step, length, scaleMin, irregularFrom, irregularTo);
                return;
            }
            AddStraightBackward(values, isLog, from, to, min, max, Math.Abs(step), length, scaleMin, irregularFrom, irregularTo);
        }

        /// <summary>
        /// Positions are (value - origin) * scale, where origin is scaleMin (its log on log scales)
        /// and scale is in units per value. Marks sit at whole steps from min's position, starting
        /// with the first at or above from. Example: with scale 2, origin 0, min 0, from 7 and step
        /// 5, fromPos is 14 and pos starts at 15, giving values 7.5, 10, 12.5 and so on up to to.
        /// </summary>
        private void AddStraightForward(List<double> values, bool isLog, double from, double to, double min, double max, double step, double scale, double origin, double irregularFrom, double irregularTo)
        {
            var fromPos = (from - origin)*scale;
            var toPos = (to - origin)*scale;
            var pos = (min - origin)*scale;
            if (min < from)
            {
                pos += Math.Ceiling((fromPos - pos)/step)*step;
            }
            var maxPos = (max - origin)*scale;
            if (maxPos < toPos)
            {
                toPos = maxPos;
            }
            if (!double.IsNaN(irregularFrom))
            {
                values.Add(irregularFrom);
            }
            // Half a span-relative epsilon lets a mark that rounds just past toPos still be
            // emitted.
            toPos += (GetEpsilon(pos, toPos)*0.5);
            while (pos <= toPos)
            {
                var value = (pos/scale) + origin;
                if (isLog)
                {
                    value = Math.Exp(value);
                }
                values.Add(value);
                pos += step;
            }
            if (!double.IsNaN(irregularTo))
            {
                values.Add(irregularTo);
            }
        }

        /// <summary>
        /// Mirror anchored at max's position. It walks down to from, raised to min if needed, and
        /// then reverses the whole list, including entries present before the call. Example: with
        /// scale 2, origin 0, max 20, to 17 and step 5, pos 40 drops ceil(1.2) = 2 steps to 30,
        /// giving 15, 12.5, and so on before the reverse.
        /// </summary>
        private void AddStraightBackward(List<double> values, bool isLog, double from, double to, double min, double max, double step, double scale, double origin, double irregularFrom, double irregularTo)
        {
            var fromPos = (from - origin)*scale;
            var toPos = (to - origin)*scale;
            var pos = (max - origin)*scale;
            if (max > to)
            {
                pos -= Math.Ceiling((pos - toPos)/step)*step;
            }
            var minPos = (min - origin)*scale;
            if (minPos > fromPos)
            {
                fromPos = minPos;
            }
            if (!double.IsNaN(irregularTo))
            {
                values.Add(irregularTo);
            }
            // Lowering fromPos by half a span-relative epsilon lets a mark that rounds just below
            // from survive.
            fromPos -= (GetEpsilon(fromPos, pos)*0.5);
            while (pos >= fromPos)
            {
                var value = (pos/scale) + origin;
                if (isLog)
                {
                    value = Math.Exp(value);
                }
                values.Add(value);
                pos -= step;
            }
            if (!double.IsNaN(irregularFrom))
            {
                values.Add(irregularFrom);
            }
            values.Reverse();
        }
    }
}
