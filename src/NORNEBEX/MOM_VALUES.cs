using System;
using NinjaTrader.Core;
using NinjaTrader.Data;

namespace NORNEBEX
{
    /// <summary>
    /// Contains values related to Market Dynamic Index (MOM)
    /// </summary>
    class MOM_VALUES 
    {
        /// <summary>
        /// All int fields default to 0, which is also a valid bar number, so a zero here cannot
        /// tell "unset" from "bar 0".
        /// </summary>
        private int matchingPeak;
        private int lowBarNum;
        private int highBarNum;
        private int synthLowBarNum;
        private int synthHighBarNum;
        private int histoLBarNum;
        private int histoHBarNum;
        private int divThisBar;
        /// <summary>
        /// Float fields default to 0.0 until assigned; a zero reading is indistinguishable from one
        /// never computed.
        /// </summary>
        private float KXPO;
        private float KXKCD;
        private float minVal;
        /// <summary>
        /// Absolute values are stored separately, not derived, so they can drift from KXKCD and
        /// KXPO if only one side is updated.
        /// </summary>
        private float absKXKCD;
        private float absKXPO;
        /// <summary>
        /// Up and down readings are kept apart so a naked top and a naked bottom can be flagged
        /// independently on the same bar.
        /// </summary>
        private float KSDIup; // 7/18 to identify potentially naked fuzzy top or bottom
        private float KSDIdown;
        private float maxVal;
        /// <summary>
        /// Float keeps about seven significant digits, enough for a log of price but not for exact
        /// price equality checks.
        /// </summary>
        private float lnClose;
        private float stdDev9;
        /// <summary>
        /// The first flag group describes the retracement as a whole; the _2 group repeats the same
        /// meanings for its right side only.
        /// </summary>
        private bool KPIret; // true if current retracement has stabilized
        private bool KPIhPeak; // true if PROB of current retracement stabilization is valid
        /// <summary>
        /// Nothing here stops this from being true alongside KPIret; callers must treat the pair as
        /// contradictory themselves.
        /// </summary>
        private bool delPivot;// true is retracement stabilization cannot be determined
        private bool KPIret_out; //TRUE IF THIS RETRACE HAS "OUTLIERS"

        private bool KPIhPeak_out; //TRUE IF HIGH PEAK OF RETRACE IS AN OUTLIER
        /// <summary>
        /// KPIhigh and KPIlow are not mutually exclusive in this class; setting one never clears
        /// the other.
        /// </summary>
        private bool KPIhigh; //' TRUE IF MOM PEAK IS A TOP IN THIS TRADING RANGE
        private bool KPIlow; //' TRUE IF MOM PEAK IS A BOTTOM IN THIS TRADING RANGE

        private bool KPIret_2; // true if Right side of current retracement has stabilized
        private bool KPIhPeak_2;// true if PROB of Right sidecurrent retracement stabilization is valid
        private bool delPivot_2;// true is Right side retracement stabilization cannot be determined
        private bool KPIret_out_2; //TRUE IF THIS Right side RETRACE HAS "OUTLIERS"

        private bool KPIhPeak_out_2; //TRUE IF HIGH PEAK OF RETRACE IS AN OUTLIER
        private bool KPIhigh_2; //' TRUE IF MOM PEAK IS A TOP IN THIS TRADING RANGE
        private bool KPIlow_2; //' TRUE IF MOM PEAK IS A BOTTOM IN THIS TRADING RANGE

        /// <summary>
        /// Scoped to the current MOM cycle, so it must be reset when a new cycle starts or it
        /// carries over.
        /// </summary>
        private bool hasPO; // 8/2/2021 true if current MOM cycle contains a PO
        #region Properties
        public int MatchingPeak
        {
            get { return matchingPeak; }
            set { matchingPeak = value; }
        }
        public int LowBarNum
        {
            get { return lowBarNum; }
            set { lowBarNum = value; }
        }
        public int HighBarNum
        {
            get { return highBarNum; }
            set { highBarNum = value; }
        }
        public int SynthLowBarNum
        {
            get { return synthLowBarNum; }
            set { synthLowBarNum = value; }
        }
        public int SynthHighBarNum
        {
            get { return synthHighBarNum; }
            set { synthHighBarNum = value; }
        }
        public int HistoLBarNum
        {
            get { return histoLBarNum; }
            set { histoLBarNum = value; }
        }
        public int HistoHBarNum
        {
            get { return histoHBarNum; }
            set { histoHBarNum = value; }
        }
        public int DivThisBar
        {
            get { return divThisBar; }
            set { divThisBar = value; }
        }
        /// <summary>
        /// Lowercase property names map to uppercase fields, the reverse of the other properties;
        /// keep the pairing when adding members.
        /// </summary>
        public float kxpo
        {
            get { return KXPO; }
            set { KXPO = value; }
        }
        public float kxkcd
        {
            get { return KXKCD; }
            set { KXKCD = value; }
        }
        public float MinVal
        {
            get { return minVal; }
            set { minVal = value; }
        }
        public float AbsKXKCD
        {
            get { return absKXKCD; }
            set { absKXKCD = value; }
        }
        public float AbsKXPO
        {
            get { return absKXPO; }
            set { absKXPO = value; }
        }
        //#########################################
        // 7/18/2021 Fuzzy B implimentation
        //#########################################  
        public float kSDIup
        {
            get { return KSDIup; }
            set { KSDIup = value; }
        }
        public float kSDIdown
        {
            get { return KSDIdown; }
            set { KSDIdown = value; }
        }
        public float MaxVal
        {
            get { return maxVal; }
            set { maxVal = value; }
        }
        public float LnClose
        {
            get { return lnClose; }
            set { lnClose = value; }
        }
    /// <summary>
    /// Stored as given; no window length or sign check is made, so any value is accepted.
    /// </summary>
    public float StdDev9
    {
        get { return stdDev9; }
        set { stdDev9 = value; }
    }
    public bool kPIret
        {
            get { return KPIret; }
            set { KPIret = value; }
        }
        public bool kPIhPeak
        {
            get { return KPIhPeak; }
            set { KPIhPeak = value; }
        }
        public bool DelPivot
        {
            get { return delPivot; }
            set { delPivot = value; }
        }

        public bool kPIret_out //TRUE IF THIS RETRACE HAS "OUTLIERS"
        {
            get { return KPIret_out; }
            set { KPIret_out = value; }
        }
        public bool kPIhPeak_out //TRUE IF HIGH PEAK OF RETRACE IS AN OUTLIER
        {
            get { return KPIhPeak_out; }
            set { KPIhPeak_out = value; }
        }
        public bool kPIhigh //' TRUE IF MOM PEAK IS A TOP IN THIS TRADING RANGE
        {
            get { return KPIhigh; }
            set { KPIhigh = value; }
        }
        public bool kPIlow //' TRUE IF MOM PEAK IS A BOTTOM IN THIS TRADING RANGE
        {
            get { return KPIlow; }
            set { KPIlow = value; }
        }


        public bool kPIret_2 // true if Right side of current retracement has stabilized
        {
            get { return KPIret_2; }
            set { KPIret_2 = value; }
        }
        public bool kPIhPeak_2 // true if PROB of Right sidecurrent retracement stabilization is valid
        {
            get { return KPIhPeak_2; }
            set { KPIhPeak_2 = value; }
        }
        public bool DelPivot_2 // true is Right side retracement stabilization cannot be determined
        {
            get { return delPivot_2; }
            set { delPivot_2 = value; }
        }

        public bool kPIret_out_2 //TRUE IF THIS Right side RETRACE HAS "OUTLIERS"
        {
            get { return KPIret_out_2; }
            set { KPIret_out_2 = value; }
        }
        public bool kPIhPeak_out_2 //TRUE IF HIGH PEAK OF RETRACE IS AN OUTLIER
        {
            get { return KPIhPeak_out_2; }
            set { KPIhPeak_out_2 = value; }
        }

        public bool kPIhigh_2 //' TRUE IF MOM PEAK IS A TOP IN THIS TRADING RANGE
        {
            get { return KPIhigh_2; }
            set { KPIhigh_2 = value; }
        }
        public bool kPIlow_2 //' TRUE IF MOM PEAK IS A BOTTOM IN THIS TRADING RANGE
        {
            get { return KPIlow_2; }
            set { KPIlow_2 = value; }
        }
        /// <summary>
        /// Defaults to false for a new instance until the caller sets it.
        /// </summary>
        public bool HasPO
        {
            get { return hasPO; }
            set { hasPO = value; }
        }
        #endregion
    }
}
