using System;
using NORNEBEX;

namespace BrivovikPOExt
{
    /// <summary>
    /// The BrivovikPO engine. Its oscillator is the PO value kxPO and its peak-out line MinVal,
    /// the band of |kxPO| (AbsKXPO) with fixedPOline as its greatest value; the rest is
    /// MomentumEngine.
    /// </summary>
    class KPO : MomentumEngine
    {
        public float kxpoval;   // the PO value of the evaluated bar
        public float LocalVal;  // the peak-out line of the evaluated bar
        // bars back from the evaluated bar to the momentum peak of a "P" marker, -1 for none, and
        // to its price bar
        public int PeakOutHisto { get { return peakOutBars; } }
        public int PeakOutPrice { get { return peakOutBars; } }

        float fixedPOline;

        // percent is the least band of the shared KCD histogram; minHistoValue the least size of
        // a momentum peak. signalsInRealTime needs no use here: kpo() is told which bar to evaluate.
        public KPO(int pivotSize, bool considerInsides, int bridgePeaks, int bridgePivot, int shortCycle, int longCycle, int tolerance, int numBars, float slopeFilter, int sensitivity, float lineOfSight, float peakStdDev, int percent, float fixedPOline, int bridgeFilter, double minHistoValue, bool useOutsideRule, int maxBridgePeaks, bool UseBridgeRules, bool signalsInRealTime)
            : base(pivotSize, considerInsides, bridgePeaks, bridgePivot, shortCycle, longCycle, tolerance, numBars, slopeFilter, sensitivity, lineOfSight, peakStdDev, percent, bridgeFilter, minHistoValue, useOutsideRule, maxBridgePeaks, UseBridgeRules)
        {
            this.fixedPOline = fixedPOline;
        }

        protected override float osc(MOM_VALUES m)
        {
            return m.kxpo;
        }

        protected override float band(MOM_VALUES m)
        {
            return m.MinVal;
        }

        // The peak-out line of kxPO: its band over the bars the KCD band uses, at most fixedPOline
        // (where the KCD band is at least percent, MaxVal).
        protected override void peakOutLine(int barNum, int iBar)
        {
            mom[iBar].AbsKXPO = Math.Abs(mom[iBar].kxpo);
            mom[iBar].MinVal = 0;
            if (barNum > 67)
                mom[iBar].MinVal = (float)Math.Min(fixedPOline, peakBand(mom[iBar].AbsKXPO, mom, x => x.AbsKXPO, iBar, Math.Min(54, barNum - 48), peakStdDev));
        }

        /// <summary>
        /// Evaluates bar barNum; false while warming up (so at least 68 bars exist). A "P" marker is
        /// due when a momentum peak of kxPO reached the peak-out line; it sits on the peak's bar.
        /// </summary>
        public bool kpo(int barNum)
        {
            bool ret = evaluate(barNum);
            kxpoval = mom[barNum - 1].kxpo;
            LocalVal = mom[barNum - 1].MinVal;
            return ret;
        }
    }
}
