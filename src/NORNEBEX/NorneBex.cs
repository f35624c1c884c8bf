/*
 * Holds one bar's prices, number and optional date, plus the results of several engines stored on
 * the same object. A bar is created with its prices first; each engine then fills only its own
 * group of fields through its setter, and the other groups keep whatever was stored before. Apart
 * from the two KPI flags derived in the KEES setter and the Inside and Outside readings of RF,
 * nothing here computes a value.
 */
namespace NORNEBEX
{
    /// <summary>
    /// One bar as the engines keep it in their lists, with the values each engine stores on it.
    /// Fields are changed in place through the list's indexer.
    /// </summary>
    class NorneBex
    {
        public float Open;
        public float High;
        public float Low;
        public float Close;
        public int BarNum;
        /// <summary>
        /// Stays 0 when the bar is built with the five-argument constructor.
        /// </summary>
        public int Date;

        // swing (FennoVik.KSW)
        public int RF;
        public int peakCode;
        public bool HighPeak;
        public bool LowPeak;
        public bool HighFirst;

        // reversal amounts (REVSExt.RevAmounts)
        public float trd3;
        public float atr3;
        public float dtr3;

        // deviation stops (STOPSExt.DevStops)
        public float pO;
        public float Strd3;
        public float Satr3;
        public float Sdtr3;
        public bool oscl;

        // KEES (LanraRen.KEES)
        public bool KPIret;
        public bool KPIhPeak;
        public bool delPivot;
        public bool KPIret_2;
        public bool KPIhPeak_2;
        public bool KPIret_out;
        public bool KPIhPeak_out;
        public bool KPIhigh;
        public bool KPIlow;
        /// <summary>
        /// Only RF values of 4 or -4 count as Inside and 3 or -3 as Outside; any other RF gives
        /// false for both.
        /// </summary>
        public bool Inside { get { return RF == 4 || RF == -4; } }
        public bool Outside { get { return RF == 3 || RF == -3; } }
        public bool v81_Lenter;
        public bool v81_Senter;
        public float lastHighPivot;
        public float lastLowPivot;
        public float lastFX;
        public int lastLongBar;
        public int lastShortBar;
        public int longCount;
        public int shortCount;
        public float RSIval;
        public float stoKTM;
        public float TDF;
        public float TDS;
        public float permKTM;
        public float permStoTDF;
        public float permStoTDS;
        public float permStoAvgDF;
        public float permStoAvgDS;

        /// <summary>
        /// Sets only prices and bar number; every engine field starts at 0 or false until its
        /// setter runs.
        /// </summary>
        public NorneBex(float open, float high, float low, float close, int barNum)
        {
            this.Open = open;
            this.High = high;
            this.Low = low;
            this.Close = close;
            this.BarNum = barNum;
        }

        public NorneBex(float open, float high, float low, float close, int barNum, int date)
            : this(open, high, low, close, barNum)
        {
            this.Date = date;
        }

        public void KRev_SET(float trd3, float atr3, float dtr3)
        {
            this.trd3 = trd3;
            this.atr3 = atr3;
            this.dtr3 = dtr3;
        }

        public void KStop_SET(float pO, float Strd3, float Satr3, float Sdtr3, bool oscl)
        {
            this.pO = pO;
            this.Strd3 = Strd3;
            this.Satr3 = Satr3;
            this.Sdtr3 = Sdtr3;
            this.oscl = oscl;
        }

        public void KEES_vFX_SET(bool KPIret, bool KPIhPeak, bool delPivot, bool KPIret_2, bool KPIhPeak_2,
            float lastHighPivot, float lastLowPivot, bool v81_Lenter, bool v81_Senter,
            float lastFX, int lastLongBar, int lastShortBar, int longCount, int shortCount)
        {
            this.KPIret = KPIret;
            this.KPIhPeak = KPIhPeak;
            this.delPivot = delPivot;
            this.KPIret_2 = KPIret_2;
            this.KPIhPeak_2 = KPIhPeak_2;
            // KPIhigh and KPIlow are only ever set to true here, never cleared, so a later call
            // with other flags keeps an earlier true, and a bar can end with both. When KPIret is
            // false, both are left as they were.
            if (KPIret && KPIhPeak) this.KPIhigh = true;
            if (KPIret && !KPIhPeak) this.KPIlow = true;
            this.lastHighPivot = lastHighPivot;
            this.lastLowPivot = lastLowPivot;
            this.v81_Lenter = v81_Lenter;
            this.v81_Senter = v81_Senter;
            this.lastFX = lastFX;
            this.lastLongBar = lastLongBar;
            this.lastShortBar = lastShortBar;
            this.longCount = longCount;
            this.shortCount = shortCount;
        }

        /// <summary>
        /// Overwrites just the two entry flags and leaves every other KEES value from the full
        /// setter as it was.
        /// </summary>
        public void KEES_vFX_SET_81(bool v81_Lenter, bool v81_Senter)
        {
            this.v81_Lenter = v81_Lenter;
            this.v81_Senter = v81_Senter;
        }

        /// <summary>
        /// Touches only TDF and TDS; the permission-stochastic pair is stored separately by the
        /// next setter.
        /// </summary>
        public void KEES_vFX_SET_TD(float TDF, float TDS)
        {
            this.TDF = TDF;
            this.TDS = TDS;
        }

        public void KEES_vFX_SET_permStoTD(float permStoTDF, float permStoTDS)
        {
            this.permStoTDF = permStoTDF;
            this.permStoTDS = permStoTDS;
        }
    }
}
