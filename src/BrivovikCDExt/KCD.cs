using System;
using NORNEBEX;

namespace BrivovikCDExt
{
    /// <summary>
    /// The BrivovikCD engine. Its oscillator is the KCD histogram kxkcd (the PO value less its
    /// 9-bar mean) and its peak-out line the band MaxVal; the rest is MomentumEngine.
    /// </summary>
    class KCD : MomentumEngine
    {
        public float kxkcdval;  // the histogram of the evaluated bar
        public bool PeakOut;    // the histogram reached its peak-out band
        // bars back from the evaluated bar to the price bar of a "K" marker, -1 for none, and to
        // its momentum peak in the histogram
        public int KcdP { get { return peakOutBars; } }
        public int KcdMP { get { return peakOutBars; } }

        // peakFixed is the least peak-out band; MinMomValue the least size of a momentum peak.
        // signalsInRealTime needs no use here: kcd() is told which bar to evaluate.
        public KCD(int pivotSize, bool considerInsides, int bridgePeaks, int bridgePivot, int shortCycle, int longCycle, int tolerance, int numBars, float slopeFilter, int sensitivity, float lineOfSight, float peakStdDev, float peakFixed, int bridgeFilter, double MinMomValue, bool useOutsideRule, int maxBridgePeaks, bool UseBridgeRules, bool signalsInRealTime)
            : base(pivotSize, considerInsides, bridgePeaks, bridgePivot, shortCycle, longCycle, tolerance, numBars, slopeFilter, sensitivity, lineOfSight, peakStdDev, peakFixed, bridgeFilter, MinMomValue, useOutsideRule, maxBridgePeaks, UseBridgeRules)
        {
        }

        protected override float osc(MOM_VALUES m)
        {
            return m.kxkcd;
        }

        protected override float band(MOM_VALUES m)
        {
            return m.MaxVal;
        }

        /// <summary>
        /// Evaluates bar barNum; false while warming up. A "K" marker is due when a momentum peak
        /// of the histogram reached the peak-out band; it sits on the peak's bar.
        /// </summary>
        public bool kcd(int barNum)
        {
            bool ret = evaluate(barNum);
            MOM_VALUES m = mom[barNum - 1];
            kxkcdval = m.kxkcd;
            PeakOut = m.AbsKXKCD >= m.MaxVal;
            return ret;
        }
    }
}
