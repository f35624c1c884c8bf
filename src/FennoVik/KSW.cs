/*
 * Tracks swing highs and lows over a bar series one bar at a time. loadData adds or updates the
 * bar, and runBrivovikSwing is then called with the same bar number. It codes the bar against the
 * one before and hands it to a normal, outside or inside bar check, which counts rising or falling
 * bars and, once a count reaches Minsize, searches back for the highest high or lowest low since
 * the opposite swing. Two later rules let a bar that breaks or exactly ties the newest swing take
 * its place. The outcome goes out through public offsets, prices and flags, is marked on the bars,
 * and becomes the starting point for the next bar.
 */
using System;
using System.Collections.Generic;
using NORNEBEX;


namespace FennoVik
{
    /// <summary>
    /// One instance holds the counts and swing positions for one series. Counts are never undone,
    /// so calling runBrivovikSwing twice for the same bar can count that bar twice.
    /// </summary>
    class KSW
    {

        public string DebugString;
        /// <summary>
        /// All four are reset to 0 at the start of each runBrivovikSwing call. An offset of 0 can
        /// mean either no swing or a swing on the current bar, so the return value is what tells
        /// the two apart.
        /// </summary>
        public int StartBar, EndBar, Start2Bar, Start3Bar;
        /// <summary>
        /// DeleteLast is cleared on each call. It is set when the new swing takes over from a
        /// committed swing of the same side, for example a higher high after a high with no low
        /// between.
        /// </summary>
        public bool DeleteLast, DeleteOld;
        /// <summary>
        /// Only peak codes 1, -1 and 2 set these. For -2, 3, -3 and bars without a swing they keep
        /// whatever an earlier bar left.
        /// </summary>
        public bool HighPeak, LowPeak, NewBar;
        /// <summary>
        /// StartP is the price at StartBar for codes 1, -1 and 2, and Start2P is the price at
        /// Start2Bar for code 2. Other codes leave both unchanged.
        /// </summary>
        public double StartP, Start2P;
        public bool Delete2ndLast;
        /// <summary>
        /// Set to 1 after a low-then-high pair (code 2) and to 2 after a high-then-low pair (code
        /// -2). It is never cleared.
        /// </summary>
        public int firstSwing;
        public int peakCode;

        /// <summary>
        /// When Insides is false, bars coded 4 or -4 reach no check. thirdPeak is cleared on each
        /// bar and marks the inside bar cases where one bar takes both swings, giving code 3 or -3.
        /// </summary>
        bool Insides, SwingFound, thirdPeak;
        /// <summary>
        /// Set by runBrivovikSwing before any check runs. The check and search methods read it
        /// instead of taking a parameter.
        /// </summary>
        int barNum;
        /// <summary>
        /// Rise and Fall count the bars that pushed the current leg up or down, and a pivot search
        /// runs only once the count reaches Minsize. Finding a high zeroes Fall and finding a low
        /// zeroes Rise, so each new leg counts from 0.
        /// </summary>
        int Rise, Fall, Minsize;
        /// <summary>
        /// Rise and Fall as they stood when the current bar began. The searches also require the
        /// count to have grown past this value, so a bar must add to the count to trigger one.
        /// </summary>
        int PrevRise, PrevFall;

        /// <summary>
        /// Indexes into prices of the committed swing high and low. They stay 0 until swings are
        /// found, and the extreme and double top/bottom rules run only once both are nonzero.
        /// </summary>
        public int LastSwingLowPos;
        public int LastSwingHighPos;
        public int NewSwingLowPos;
        public int NewSwingHighPos;
        /// <summary>
        /// Prices at the matching positions: the high of the swing high bar and the low of the
        /// swing low bar. CheckExtremeRule compares the current bar with the New* pair and
        /// CheckDoubleTopBottomRule with the Last* pair.
        /// </summary>
        double LastSwingLowLow;
        double LastSwingHighHigh;
        double NewSwingLowLow;
        double NewSwingHighHigh;
        /// <summary>
        /// High of the last bar counted into Rise. While Rise is above 0, a rising bar counts only
        /// if its high reaches this value. For example, with 101.5 counted, a bar with high 101.2
        /// is skipped. PrevLowCounted does the same for Fall.
        /// </summary>
        double PrevHighCounted;
        double PrevLowCounted;
        int LastCounted;
        int pBarNum;
        public bool OutsideRule;

        /// <summary>
        /// Bars by position. classifyBar and the searches index this list with bar numbers, so bar
        /// number n must sit at element n. This class writes the code, peak flags and peakCode on
        /// each element.
        /// </summary>
        public List<NorneBex> prices;

        public KSW(int minsize, bool insides)
        {
            Minsize = minsize;
            Insides = insides;
            Rise = 0;
            Fall = 0;
            prices = new List<NorneBex>();
        }

        public KSW(int minsize, bool insides, bool outsideRule)
        {
            Minsize = minsize;
            Insides = insides;
            Rise = 0;
            Fall = 0;
            prices = new List<NorneBex>();
            OutsideRule = outsideRule;
        }

        /// <summary>
        /// Uses the caller's list object rather than a new one. Bars loaded here show through the
        /// caller's reference, and bars already in it are used as they are.
        /// </summary>
        public KSW(int minsize, bool insides, ref List<NorneBex> p)
        {
            Minsize = minsize;
            Insides = insides;
            Rise = 0;
            Fall = 0;
            prices = p;
            LastSwingHighHigh = 0;
            LastSwingHighPos = 0;
            LastSwingLowLow = 0;
            LastSwingLowPos = 0;
            LastCounted = 0;
            StartBar = 0;
            EndBar = 0;
            Start2Bar = 0;
            Start3Bar = 0;
            DeleteLast = false;
            HighPeak = false;
            LowPeak = false;
            NewBar = false;
            StartP = 0;
            Start2P = 0;
            DeleteOld = false;
            firstSwing = 0;
            peakCode = 0;
            pBarNum = 0;
        }

        /// <summary>
        /// Keeps the list in step with the feed. A repeated last bar number overwrites that bar's
        /// prices, a higher number appends, and a lower number starts a new series, returning true
        /// in each case. The last element is read whenever the list is not being started, so an
        /// empty list only accepts bar 0.
        /// </summary>
        public bool loadData(float open, float high, float low, float close, int barNum)
        {
            if (barNum == 0 && prices.Count == 0)
            {
                prices.Add(new NorneBex(open, high, low, close, barNum));
                return true;
            }
            else if (prices[prices.Count - 1].BarNum == barNum)
            {
                // The stored bar is changed in place. Its code and swing marks from an earlier
                // runBrivovikSwing call stay as they were, and running that method again for it
                // may count the bar again.
                if (prices[prices.Count - 1].Open != open)
                {
                    prices[prices.Count - 1].Open = open;
                }
                if (prices[prices.Count - 1].High != high)
                {
                    prices[prices.Count - 1].High = high;
                }
                if (prices[prices.Count - 1].Low != low)
                {
                    prices[prices.Count - 1].Low = low;
                }

                if (prices[prices.Count - 1].Close != close)
                {
                    prices[prices.Count - 1].Close = close;
                }

                return true;
            }
            else if (prices[prices.Count - 1].BarNum < barNum)
            {
                prices.Add(new NorneBex(open, high, low, close, barNum));
                return true;
            }
            else if (prices[prices.Count - 1].BarNum > barNum)
            {
                // The list is replaced rather than cleared. A list handed in through the ref
                // constructor stops being shared from here on. The swings and counts of the old
                // list start over with it.
                prices = new List<NorneBex>();
                prices.Add(new NorneBex(open, high, low, close, barNum));
                // Only the counts, committed swings and counted prices are zeroed. The New* fields
                // start from these on the next run, PrevRise and PrevFall are taken from Rise and
                // Fall there, and the output fields keep their last values.
                Rise = Fall = LastSwingLowPos = LastSwingHighPos = LastCounted = 0;
                LastSwingLowLow = LastSwingHighHigh = PrevHighCounted = PrevLowCounted = 0;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Divides the value by its magnitude, so -7 gives -7 / 7 = -1, and any positive value
        /// gives 1. Zero skips the division and returns 0.
        /// </summary>
        int GetSign(int val)
        {
            int sgn = 0;
            if (val != 0)
                sgn = val / System.Math.Abs(val);

            return sgn;
        }

        /// <summary>
        /// Codes a bar against the one before it. Magnitude 1 means only a higher high, 2 only a
        /// lower low, 3 both (outside) and 4 neither (inside); equal highs or lows count as not
        /// broken. The sign follows the body, close above open being positive, with a flat body
        /// counted positive for 1 and negative for 2. barNum must be at least 1.
        /// </summary>
        public int classifyBar(int barNum)
        {
            int cur = barNum;
            int prev = barNum - 1;
            if (prices[cur].High > prices[prev].High && prices[cur].Low >= prices[prev].Low && prices[cur].Close >= prices[cur].Open)				// 0110
            {
                return 1;												// Normal Bar 1
            }
            else if (prices[cur].High > prices[prev].High && prices[cur].Low >= prices[prev].Low && prices[cur].Close < prices[cur].Open)			// 0111
            {
                return -1;												// Normal Bar 2
            }
            else if (prices[cur].High <= prices[prev].High && prices[cur].Low < prices[prev].Low && prices[cur].Close > prices[cur].Open)			// 1010
            {
                return 2;												// Normal Bar 3
            }
            else if (prices[cur].High <= prices[prev].High && prices[cur].Low < prices[prev].Low && prices[cur].Close <= prices[cur].Open)		// 1011
            {
                return -2;												// Normal Bar 4
            }
            else if (prices[cur].High > prices[prev].High && prices[cur].Low < prices[prev].Low && prices[cur].Open < prices[cur].Close)		// 0010
            {
                return 3;												// Outside bar UpDown
            }
            else if (prices[cur].High > prices[prev].High && prices[cur].Low < prices[prev].Low && prices[cur].Open > prices[cur].Close)		// 0011
            {
                return -3;												// Outside bar DownUp
            }
            else if (prices[cur].High > prices[prev].High && prices[cur].Low < prices[prev].Low && prices[cur].Open == prices[cur].Close)			// 0010|0011
            {
                if (System.Math.Abs(prices[barNum - 1].RF) == 1 || prices[barNum - 1].RF == 3 || prices[barNum - 1].RF == 4)
                {
                    return 3;
                }
                else if (System.Math.Abs(prices[barNum - 1].RF) == 2 || prices[barNum - 1].RF == -3 || prices[barNum - 1].RF == -4)
                {
                    return -3;
                }
            }
            else if (prices[cur].High <= prices[prev].High && prices[cur].Low >= prices[prev].Low && prices[cur].Open < prices[cur].Close)		// 1110
            {
                return 4;												// Inside bar UpDown		
            }
            else if (prices[cur].High <= prices[prev].High && prices[cur].Low >= prices[prev].Low && prices[cur].Open > prices[cur].Close)		// 1111
            {
                return -4;											// Inside bar DownUp
            }
            else if (prices[cur].High <= prices[prev].High && prices[cur].Low >= prices[prev].Low && prices[cur].Open == prices[cur].Close)
            {
                // A bar with no range inside the previous one is coded 0, so no check counts it.
                if (prices[cur].High == prices[cur].Low)
                {
                    return 0;
                }
                // Otherwise the previous code picks the direction, reversed when Minsize is 2 or
                // more. After a bar coded 1, Minsize 1 gives 4, while Minsize 2 switches on -1 and
                // gives -4. Previous codes 4, -4 and 0 match no case and give 0.
                var prevRF = prices[barNum - 1].RF;
                switch (Minsize >= 2 ? -prevRF : prevRF)
                {
                    case 1:
                        return 4;											// Inside bar UpDown
                    case -1:
                        return -4;										// Inside bar DownUp
                    case 2:
                        return -4;										// Inside bar DownUp
                    case -2:
                        return 4;											// Inside bar UpDown
                    case 3:
                        return 4;											// Inside bar UpDown
                    case -3:
                        return -4;										// Inside bar DownUp
                }
            }
            return 0;
        }

        /// <summary>
        /// Processes one loaded bar and returns true when it completes a swing. Bar 0 has nothing
        /// to compare with and returns false before any state changes. Bars must run in order,
        /// because classifyBar can read the previous bar's stored code.
        /// </summary>
        public bool runBrivovikSwing(int barNum)
        {

            if (barNum == 0) return false;

            this.barNum = barNum;
            SwingFound = false;
            DeleteLast = false;
            thirdPeak = false;

            int RF = classifyBar(barNum);
            StartBar = 0;
            Start2Bar = 0;
            Start3Bar = 0;
            EndBar = 0;

            // Snapshot for the Rise > PrevRise test in the searches. Checks that restart a count
            // at 1 after a search zeroed it set these back to 0 so the fresh count passes.
            PrevRise = Rise;
            PrevFall = Fall;

            // The check methods write only the New* positions and prices. These are copied back
            // into the Last* fields at the end, so during one bar Last* still means the swings as
            // they stood before this bar, except where an inside or outside bar moves one so that
            // the next pivot search starts after the pivot it just found.
            NewSwingHighPos = LastSwingHighPos;
            NewSwingLowPos = LastSwingLowPos;

            NewSwingHighHigh = LastSwingHighHigh;
            NewSwingLowLow = LastSwingLowLow;

            // Stored before the checks because CheckInsideBars, the searches and the rules read
            // codes from the bars, including this one.
            prices[barNum].RF = RF;

            peakCode = 0;


            // A bar coded 0, or an inside bar while Insides is false, reaches no check but still
            // goes through the two rules below.
            switch (RF)
            {
                case -2:
                case -1:
                case 1:
                case 2:
                    peakCode = CheckNormalBars(RF);
                    break;
                case -3:
                case 3:
                    peakCode = CheckOutsideBars(RF);
                    break;
                case -4:
                case 4:
                    if (Insides)
                    {
                        peakCode = CheckInsideBars(RF);
                    }
                    break;
            }

            // Both positions start at 0, so until a high and a low have each been committed past
            // bar 0, the check's result stands as it is.
            if (LastSwingHighPos != 0 && LastSwingLowPos != 0)
            {
                // The order matters. The extreme rule may move a New* swing to this bar and widen
                // peakCode to ±2, and the double top/bottom rule acts only on codes 0 and ±1.
                peakCode = CheckExtremeRule(peakCode);
                peakCode = CheckDoubleTopBottomRule(peakCode);
            }

            // The peakCode values are: 1 high peak, -1 low peak, 2 low then high, -2 high then
            // low, 3 and -3 both peaks on one outside bar. The *Bar outputs are offsets in bars
            // back from barNum, not indexes. For example, with barNum 50 and NewSwingHighPos 45,
            // EndBar is 5.
            switch (peakCode)
            {
                // For example, with barNum 80, a high found at 77 and the last low at 71, EndBar
                // is 3, StartBar is 9 and StartP is the low of bar 71. HighFirst is read later
                // when a high and a low share one bar.
                case 1:	// Normal Swing High
                    EndBar = barNum - NewSwingHighPos;
                    StartBar = barNum - LastSwingLowPos;
                    HighPeak = true;
                    LowPeak = false;
                    StartP = prices[LastSwingLowPos].Low; 	// Last Swing Low
                    SwingFound = true;
                    prices[NewSwingHighPos].HighPeak = true;
                    prices[NewSwingHighPos].HighFirst = true;
                    break;
                case -1:	// Normal swing Low
                    EndBar = barNum - NewSwingLowPos;
                    StartBar = barNum - LastSwingHighPos;
                    HighPeak = false;
                    LowPeak = true;
                    StartP = prices[LastSwingHighPos].High;	// Last Swing High	
                    SwingFound = true;
                    prices[NewSwingLowPos].LowPeak = true;
                    prices[NewSwingLowPos].HighFirst = false;
                    break;
                // Low then high: Start2Bar is the previous high, StartBar the new low and EndBar
                // the new high.
                case 2: // Double Swing High / Low
                    EndBar = barNum - NewSwingHighPos;
                    StartBar = barNum - NewSwingLowPos;
                    Start2Bar = barNum - LastSwingHighPos;
                    Start2P = prices[LastSwingHighPos].High;	// Last Swing High
                    HighPeak = true;
                    LowPeak = true;
                    StartP = prices[NewSwingLowPos].Low;	// New Swing Low, at StartBar
                    SwingFound = true;
                    firstSwing = 1;
                    prices[NewSwingHighPos].HighPeak = true;
                    prices[NewSwingLowPos].LowPeak = true;
                    prices[NewSwingHighPos].HighFirst = false;
                    break;
                // High then low: Start2Bar is the previous low, StartBar the new high and EndBar
                // the new low. This case sets neither the peak flags nor StartP and Start2P.
                case -2:	// Double Swing Low / High
                    Start2Bar = barNum - LastSwingLowPos;
                    StartBar = barNum - NewSwingHighPos;
                    EndBar = barNum - NewSwingLowPos;
                    SwingFound = true;
                    firstSwing = 2;
                    prices[NewSwingHighPos].HighPeak = true;
                    prices[NewSwingLowPos].LowPeak = true;
                    prices[NewSwingHighPos].HighFirst = true;
                    break;
                // Both swings are on one bar, high first. StartBar and EndBar are the same offset,
                // and Start2Bar and Start3Bar both point at the last committed high.
                case 3:	// Outside Bar high peak
                    Start3Bar = barNum - LastSwingHighPos;
                    Start2Bar = barNum - LastSwingHighPos;
                    StartBar = barNum - NewSwingHighPos;
                    EndBar = StartBar;
                    SwingFound = true;
                    prices[NewSwingHighPos].HighPeak = true;
                    prices[NewSwingHighPos].LowPeak = true;
                    prices[NewSwingHighPos].HighFirst = true;
                    break;
                case -3:	// Outside Bar low peak
                    Start3Bar = barNum - LastSwingLowPos;
                    Start2Bar = Start3Bar;
                    StartBar = barNum - NewSwingLowPos;
                    EndBar = StartBar;
                    SwingFound = true;
                    prices[NewSwingLowPos].HighPeak = true;
                    prices[NewSwingLowPos].LowPeak = true;
                    prices[NewSwingLowPos].HighFirst = false;
                    break;
            }

            // Written on every call, a code of 0 included, to the bar at NewSwingLowPos, whichever
            // side the swing was on.
            prices[NewSwingLowPos].peakCode = peakCode;

            LastSwingLowPos = NewSwingLowPos;
            LastSwingHighPos = NewSwingHighPos;

            LastSwingLowLow = NewSwingLowLow;
            LastSwingHighHigh = NewSwingHighHigh;


            return SwingFound;
        }

        /// <summary>
        /// Counts a normal bar into Rise (codes ±1) or Fall (codes ±2) and runs the matching
        /// search. A running count accepts the bar only if it reaches the last counted extreme,
        /// while a count at 0 starts with any such bar. Returns 1 for a high, -1 for a low,
        /// otherwise 0.
        /// </summary>
        int CheckNormalBars(int RF)
        {
            int barNum = this.barNum;
            switch (RF)
            {
                case -1:
                case 1:
                    if (Rise > 0 && prices[barNum].High >= PrevHighCounted)
                    {
                        Rise++;
                        PrevHighCounted = prices[barNum].High;
                        LastCounted = 1;
                        if (LookForHighPivot())
                        {
                            return 1;
                        }
                    }
                    else if (Rise == 0)
                    {
                        Rise++;
                        PrevHighCounted = prices[barNum].High;
                        LastCounted = 1;
                        if (LookForHighPivot())
                        {
                            return 1;
                        }
                    }
                    break;
                case -2:
                case 2:
                    if (Fall > 0 && prices[barNum].Low <= PrevLowCounted)
                    {
                        Fall++;
                        PrevLowCounted = prices[barNum].Low;
                        LastCounted = -1;
                        if (LookForLowPivot())
                        {
                            return -1;
                        }
                    }
                    else if (Fall == 0)
                    {
                        Fall++;
                        PrevLowCounted = prices[barNum].Low;
                        LastCounted = -1;
                        if (LookForLowPivot())
                        {
                            return -1;
                        }
                    }
                    break;
                default:
                    return 0;
            }
            return 0;
        }

        /// <summary>
        /// An outside bar can count on both sides in one call: the rising side first for -3 and the
        /// falling side first for 3. With Minsize 1 one bar can give both swings, because the first
        /// search zeroes the opposite count, that count restarts at 1, and 1 &gt;= 1 lets its
        /// search run. Returns 1 or -1 for one pivot, and -2 or 2 for a pair.
        /// </summary>
        int CheckOutsideBars(int RF)
        {
            int ret;
            int barNum = this.barNum;
            bool highPivot = false, lowPivot = false; ;
            ret = 0;
            switch (RF)
            {
                case -3: // OUTSIDE BAR UP TO DOWN
                    if (Rise > 0 && prices[barNum].High >= PrevHighCounted)
                    {
                        Rise++;
                        PrevHighCounted = prices[barNum].High;
                        LastCounted = 1;
                        highPivot = LookForHighPivot();
                    }
                    else if (Rise == 0)
                    {
                        Rise++;
                        PrevRise = 0;
                        PrevHighCounted = prices[barNum].High;
                        LastCounted = 1;
                        highPivot = LookForHighPivot();
                    }
                    // The low comes after the high just found, so the low search starts from it.
                    if (highPivot) LastSwingHighPos = NewSwingHighPos;
                    if (Fall > 0 && prices[barNum].Low <= PrevLowCounted)
                    {
                        Fall++;
                        PrevLowCounted = prices[barNum].Low;
                        LastCounted = -1;
                        lowPivot = LookForLowPivot();
                    }
                    else if (Fall == 0)
                    {
                        Fall++;
                        // The high search above zeroes Fall on success while PrevFall still holds
                        // the count from the start of the bar. Clearing it lets the fresh count of
                        // 1 pass Fall > PrevFall.
                        PrevFall = 0;
                        PrevLowCounted = prices[barNum].Low;
                        LastCounted = -1;
                        lowPivot = LookForLowPivot();
                    }
                    // Both found on a bar coded -3 means high then low, code -2. The bar coded 3
                    // below gives low then high, code 2.
                    if (highPivot && lowPivot) ret = -2;
                    break;
                case 3:				// OUTSIDE BAR DOWN TO UP
                    if (Fall > 0 && prices[barNum].Low <= PrevLowCounted)
                    {
                        Fall++;
                        PrevLowCounted = prices[barNum].Low;
                        LastCounted = -1;
                        lowPivot = LookForLowPivot();
                    }
                    else if (Fall == 0)
                    {
                        Fall++;
                        PrevFall = 0;
                        PrevLowCounted = prices[barNum].Low;
                        LastCounted = -1;
                        lowPivot = LookForLowPivot();
                    }
                    // The high comes after the low just found, so the high search starts from it.
                    if (lowPivot) LastSwingLowPos = NewSwingLowPos;
                    if (Rise > 0 && prices[barNum].High >= PrevHighCounted)
                    {
                        Rise++;
                        PrevHighCounted = prices[barNum].High;
                        LastCounted = 1;
                        highPivot = LookForHighPivot();
                    }
                    else if (Rise == 0)
                    {
                        Rise++;
                        // The low search above zeroes Rise on success while PrevRise still holds
                        // the count from the start of the bar. Clearing it lets the fresh count of
                        // 1 pass Rise > PrevRise.
                        PrevRise = 0; ;
                        PrevHighCounted = prices[barNum].High;
                        LastCounted = 1;
                        highPivot = LookForHighPivot();
                    }
                    if (highPivot && lowPivot)
                    {
                        ret = 2;
                    }
                    break;
            }
            if (!highPivot && !lowPivot)
            {
                return 0;
            }
            else if (highPivot && !lowPivot)
            {
                return 1;
            }
            else if (!highPivot && lowPivot)
            {
                return -1;
            }
            else if (highPivot && lowPivot)
            {
                return ret;
            }
            return -42;
        }

        /// <summary>
        /// Inside bars are judged by the previous bar's code. Several branches move LastSwingLowPos
        /// or LastSwingHighPos directly. That changes where the later pivot searches start and what
        /// runBrivovikSwing commits at the end.
        /// </summary>
        int CheckInsideBars(int RF)
        {
            // Only bars coded ±1, ±2 or ±3 before this one have a case. After another inside bar
            // or a bar coded 0, the bar counts nothing. Several branches start a count only where
            // it is 0 and leave a running count as it is.
            int prevRF = prices[barNum - 1].RF;
            bool hiPivot = false;
            bool lowPivot = false;
            int ret = 0;
            switch (prevRF)
            {
                case 1:				// Normal bar and Inside bar UP DOWN
                    if (RF == 4)
                    {
                        // Only when the high sits on the bar just before. The inside bar is
                        // counted as falling with no comparison against PrevLowCounted, and its
                        // low is searched for.
                        if (LastSwingHighPos == barNum - 1)
                        {
                            Fall++;
                            PrevLowCounted = prices[barNum].Low;
                            lowPivot = LookForLowPivot();
                            LastCounted = -1;
                            // LookForLowPivot zeroes Rise when it finds a low, so this test passes
                            // whenever lowPivot is true.
                            if (Rise == 0 && lowPivot)
                            {
                                Rise++;
                                PrevRise = 0;
                                LastCounted = 1;
                                // Once the low is found, the inside bar becomes a high swing
                                // without a search. Fall is zeroed again after the low was
                                // counted, so the next bar starts a fresh fall.
                                hiPivot = true;
                                NewSwingHighPos = barNum;
                                NewSwingHighHigh = prices[barNum].High;
                                Fall = 0;
                            }
                            if (lowPivot && !hiPivot)
                            {
                                ret = -1;
                            }
                            else if (lowPivot && hiPivot)
                            {
                                ret = 2;
                            }
                            else
                            {
                                ret = 0;
                            }
                        }
                    }
                    else if (RF == -4)
                    {
                        // A fresh count starts at 1, so these searches can succeed only with
                        // Minsize 1. With Minsize 2 or more both stay false and ret stays 0.
                        if (LastSwingHighPos == barNum - 1)
                        {
                            if (Rise == 0)
                            {
                                Rise++;
                                PrevRise = 0;
                                PrevHighCounted = prices[barNum].High;
                                LastCounted = 1;
                                hiPivot = LookForHighPivot();
                            }
                            if (Fall == 0)
                            {
                                Fall++;
                                PrevFall = 0;
                                PrevLowCounted = prices[barNum].Low;
                                LastCounted = -1;
                                lowPivot = LookForLowPivot();
                            }
                            if (lowPivot && !hiPivot && Minsize == 1)
                            {
                                ret = -1;
                            }
                            else if (lowPivot && hiPivot && Minsize == 1)
                            {
                                ret = -2;
                            }
                        }
                    }
                    break;
                case -1:				// Normal bar and Inside bar DOWN UP
                    if (RF == 4)
                    {
                        // With Minsize 1 and the high on the previous bar, that bar is also taken
                        // as the low without a search. Fall 1 skips the fresh fall count, and Rise
                        // 0 lets the high search run. That search starts after the previous bar,
                        // so the high lands on this inside bar and gives code 2.
                        if (Minsize == 1 && LastSwingHighPos == barNum - 1)
                        {
                            LastSwingLowPos = barNum - 1;
                            NewSwingLowPos = barNum - 1;
                            NewSwingLowLow = prices[barNum - 1].Low;
                            LastCounted = -1;
                            Rise = 0;
                            Fall = 1;
                            lowPivot = true;
                        }
                        if (Fall == 0)
                        {
                            Fall++;
                            PrevFall = 0;
                            PrevLowCounted = prices[barNum].Low;
                            LastCounted = -1;
                            lowPivot = LookForLowPivot();
                        }
                        if (Rise == 0)
                        {
                            Rise++;
                            PrevRise = 0;
                            PrevHighCounted = prices[barNum].High;
                            LastCounted = 1;
                            hiPivot = LookForHighPivot();
                        }
                        if (lowPivot)
                        {
                            if (hiPivot && Minsize == 1)
                            {
                                ret = 2;
                                DeleteLast = false;
                            }
                        }
                    }
                    else if (RF == -4)
                    {
                        // With Minsize 1 and the high on the previous bar, Rise is zeroed so the
                        // high search runs first, and the low position moves to that bar so the
                        // search starts here. The high then lands on this bar, its search zeroes
                        // Fall, the low search also starts here, and both swings fall on this bar
                        // for code 3.
                        if (Minsize == 1 && LastSwingHighPos == barNum - 1)
                        {
                            thirdPeak = true;
                            Rise = 0;
                            LastSwingLowPos = barNum - 1;
                            LastCounted = -1;
                        }
                        if (Rise == 0)
                        {
                            Rise++;
                            PrevRise = 0;
                            PrevHighCounted = prices[barNum].High;
                            LastCounted = 1;
                            hiPivot = LookForHighPivot();
                        }
                        if (Fall == 0)
                        {
                            Fall++;
                            PrevFall = 0;
                            PrevLowCounted = prices[barNum].Low;
                            LastCounted = -1;
                            lowPivot = LookForLowPivot();
                        }
                        if (thirdPeak && hiPivot == true && lowPivot == true)
                        {
                            ret = 3;
                            DeleteLast = false;
                        }
                        else if (lowPivot)
                        {
                            if (hiPivot)
                            {
                                ret = 2;
                            }
                        }
                    }
                    break;
                case 2:				// Normal bar and Inside bar DOWN UP
                    if (RF == 4)
                    {
                        // Mirror of the case above. Rise 1 holds back the high search, so the low
                        // search runs first from this bar and zeroes Rise. The high search that
                        // follows also starts here, giving code -3 with both swings on this bar.
                        if (Minsize == 1 && LastSwingLowPos == barNum - 1)
                        {
                            thirdPeak = true;
                            Fall = 0;
                            LastSwingHighPos = barNum - 1;
                            Rise = 1;
                            LastCounted = 1;
                        }
                        if (Fall == 0)
                        {
                            Fall++;
                            PrevFall = 0;
                            PrevLowCounted = prices[barNum].Low;
                            LastCounted = -1;
                            lowPivot = LookForLowPivot();
                        }
                        if (Rise == 0)
                        {
                            Rise++;
                            PrevRise = 0;
                            PrevHighCounted = prices[barNum].High;
                            LastCounted = 1;
                            hiPivot = LookForHighPivot();
                        }
                        if (thirdPeak)
                        {
                            if (hiPivot)
                            {
                                if (lowPivot)
                                {
                                    ret = -3;
                                    DeleteLast = false;
                                }
                            }
                        }
                    }
                    else if (RF == -4)
                    {
                        // With Minsize 1 and the low on the previous bar, that bar also becomes
                        // the high without a search. Rise 1 skips the fresh rise count, and the
                        // low search then starts on this bar, giving code -2: high on the previous
                        // bar, low on this one.
                        if (Minsize == 1 && LastSwingLowPos == barNum - 1)
                        {
                            hiPivot = true;
                            Fall = 0;
                            Rise = 1;
                            LastSwingHighPos = barNum - 1;
                            NewSwingHighPos = barNum - 1;
                            NewSwingHighHigh = prices[barNum - 1].High;
                            LastCounted = 1;
                        }
                        if (Rise == 0)
                        {
                            Rise++;
                            PrevRise = 0;
                            PrevHighCounted = prices[barNum].High;
                            LastCounted = 1;
                            hiPivot = LookForHighPivot();
                        }
                        if (Fall == 0)
                        {
                            Fall++;
                            PrevFall = 0;
                            PrevLowCounted = prices[barNum].Low;
                            LastCounted = -1;
                            lowPivot = LookForLowPivot();
                        }
                        if (hiPivot)
                        {
                            if (lowPivot && Minsize == 1)
                            {
                                ret = -2;
                                DeleteLast = false;
                            }
                        }
                    }
                    break;
                case -2: // Normal bar and Inside bar UP DOWN
                    // Only when the low sits on the bar just before. The inside bar is then
                    // counted as rising with no comparison against PrevHighCounted.
                    if (LastSwingLowPos == barNum - 1)
                    {
                        if (RF == -4)
                        {
                            Rise++;
                            PrevHighCounted = prices[barNum].High;
                            hiPivot = LookForHighPivot();
                            LastCounted = 1;
                            // LookForHighPivot zeroes Fall on success, so this runs whenever
                            // hiPivot is true. Fall is raised and then zeroed again, leaving the
                            // next bar to start a fresh fall.
                            if (Fall == 0 && hiPivot)
                            {
                                Fall++;
                                PrevFall = 0;
                                lowPivot = true;
                                NewSwingLowPos = barNum;
                                NewSwingLowLow = prices[barNum].Low;
                                LastCounted = -1;
                                Fall = 0;
                            }
                            if (hiPivot && !lowPivot)
                            {
                                ret = 1;
                            }
                            else if (lowPivot && hiPivot)
                            {
                                ret = -2;
                            }
                            else
                            {
                                ret = 0;
                            }
                        }
                        else if (RF == 4)
                        {
                            Rise++;
                            PrevHighCounted = prices[barNum].High;
                            if (LookForHighPivot())
                            {
                                ret = 1;
                            }
                            LastCounted = 1;
                        }
                    }
                    break;
                case -3: // Normal bar and Inside bar DOWN UP
                    // After a bar coded -3, each side with a count of 0 starts fresh, high first.
                    if (RF == -4)
                    {
                        if (Rise == 0)
                        {
                            Rise++;
                            PrevHighCounted = prices[barNum].High;
                            LastCounted = 1;
                            hiPivot = LookForHighPivot();
                        }
                        // After a high on this bar the low is searched from this bar on, as when the
                        // outside bar before held both swings.
                        if (hiPivot) LastSwingHighPos = LastSwingLowPos;
                        if (Fall == 0)
                        {
                            Fall++;
                            PrevFall = 0;
                            PrevLowCounted = prices[barNum].Low;
                            lowPivot = LookForLowPivot();
                            LastCounted = -1;
                        }
                        if (hiPivot && !lowPivot)
                        {
                            ret = 1;
                        }
                        else if (hiPivot && lowPivot)
                        {
                            ret = -2;
                        }
                        else
                        {
                            ret = 0;
                        }
                    }
                    else if (RF == 4)
                    {
                        if (Fall == 0)
                        {
                            Fall++;
                            PrevFall = 0;
                            PrevLowCounted = prices[barNum].Low;
                            LastCounted = -1;
                            lowPivot = LookForLowPivot();
                        }
                        if (Rise == 0)
                        {
                            Rise++;
                            PrevHighCounted = prices[barNum].High;
                            LastCounted = 1;
                            hiPivot = LookForHighPivot();
                        }
                        // Both sides may be searched here, but only a found high sets the result.
                        if (hiPivot)
                        {
                            ret = 1;
                        }
                    }
                    break;
                case 3: 				// UP DOWN UP   Close = Open
                    if (RF == -4)
                    {
                        if (Fall == 0)
                        {
                            Fall++;
                            PrevLowCounted = prices[barNum].Low;
                            LastCounted = -1;
                            lowPivot = LookForLowPivot();
                        }
                        if (lowPivot)
                        {
                            ret = -1;
                        }
                    }
                    else if (RF == 4)
                    {
                        if (Fall == 0)
                        {
                            Fall++;
                            PrevLowCounted = prices[barNum].Low;
                            LastCounted = -1;
                            lowPivot = LookForLowPivot();
                        }
                        // After a low on this bar the high is searched from this bar on.
                        if (lowPivot) LastSwingLowPos = LastSwingHighPos;
                        if (Rise == 0)
                        {
                            Rise++;
                            PrevRise = 0;
                            hiPivot = LookForHighPivot();
                            LastCounted = 1;
                        }
                        if (lowPivot && !hiPivot)
                        {
                            ret = -1;
                        }
                        else if (lowPivot && hiPivot)
                        {
                            ret = 2;
                        }
                        else
                        {
                            ret = 0;
                        }
                    }
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Runs only when Rise has reached Minsize and grew on this bar. It scans from the bar
        /// after the last committed low up to the current bar for the highest high; if the last
        /// swing was already a high, that high is redrawn and DeleteLast is set. Ties go to the
        /// later bar: highs 10, 12, 12, 11 at bars 11 to 14 give bar 13. A found high zeroes Fall.
        /// </summary>
        bool LookForHighPivot()
        {
            if (Rise >= Minsize && Rise > PrevRise)
            {

                if (LastSwingHighPos <= LastSwingLowPos || (LastSwingHighPos == 0 && LastSwingLowPos == 0))
                {
                    int start = 0;
                    // When the last low is on a bar coded 3, the scan includes that bar itself,
                    // unless the current bar is an inside bar.
                    if (prices[LastSwingLowPos].RF == 3 && System.Math.Abs(prices[barNum].RF) != 4)
                    {
                        start = LastSwingLowPos;
                    }
                    else
                    {
                        start = LastSwingLowPos + 1;
                    }
                    int maxPos = start;
                    // If the last low is the newest bar, the start lies past the end and nothing
                    // is scanned, though Rise keeps its increase.
                    if (start > prices.Count - 1)
                    {
                        return false;
                    }
                    double maxHigh = prices[start].High;
                    for (int i = start; i <= barNum; i++)
                    {
                        if (prices[i].High >= maxHigh)
                        {
                            maxPos = i;
                            maxHigh = prices[i].High;
                        }
                    }
                    NewSwingHighPos = maxPos;
                    NewSwingHighHigh = prices[maxPos].High;
                    Fall = 0;
                    if (LastSwingHighPos == LastSwingLowPos && prices[LastSwingHighPos].HighFirst == false && NewSwingLowPos != barNum)
                    {
                        DeleteLast = true;
                    }
                    return true;
                }
                else if (LastSwingHighPos > LastSwingLowPos)
                {
                    int start = LastSwingHighPos;
                    if (prices[LastSwingLowPos].RF == 3 && System.Math.Abs(prices[barNum].RF) != 4)
                    {
                        start = LastSwingLowPos;
                    }
                    else
                    {
                        start = LastSwingLowPos + 1;
                    }
                    int maxPos = start;
                    if (start > prices.Count - 1)
                    {
                        return false;
                    }
                    double maxHigh = prices[start].High;
                    for (int i = start; i <= barNum; i++)
                    {
                        if (prices[i].High >= maxHigh)
                        {
                            maxPos = i;
                            maxHigh = prices[i].High;
                        }
                    }
                    NewSwingHighPos = maxPos;
                    NewSwingHighHigh = prices[maxPos].High;
                    Fall = 0;
                    DeleteLast = true;
                    if (prices[barNum].RF == 3 && NewSwingLowPos == barNum)
                    {
                        DeleteLast = false;
                    }
                    return true;
                }
                return false;
            }
            return false;
        }
        /// <summary>
        /// Mirror of LookForHighPivot for lows. It needs Fall at Minsize and grown on this bar,
        /// picks the lowest low with ties going to the later bar, zeroes Rise and PrevHighCounted
        /// on success, and sets DeleteLast when it redraws a committed low.
        /// </summary>
        bool LookForLowPivot()
        {
            if (Fall >= Minsize && Fall > PrevFall)
            {

                if (LastSwingLowPos <= LastSwingHighPos || (LastSwingLowPos == 0 && LastSwingHighPos == 0))
                {
                    int start = 0;
                    // The scan starts on the last high's bar when that bar is coded -3 and the
                    // current bar is neither inside nor -3. On a current bar coded -3 whose high
                    // was just placed on it, only this bar is scanned, so the outside bar carries
                    // both swings.
                    if (prices[LastSwingHighPos].RF == -3 && System.Math.Abs(prices[barNum].RF) != 4 && prices[barNum].RF != -3)
                    {
                        start = LastSwingHighPos;
                    }
                    else if (prices[barNum].RF == -3 && NewSwingHighPos == barNum)
                    {
                        start = barNum;
                    }
                    else
                    {
                        start = LastSwingHighPos + 1;
                    }
                    int minPos = start;
                    if (start > prices.Count - 1)
                    {
                        return false;
                    }
                    double minLow = prices[start].Low;
                    for (int i = start; i <= barNum; i++)
                    {
                        if (prices[i].Low <= minLow)
                        {
                            minPos = i;
                            minLow = prices[i].Low;
                        }
                    }
                    NewSwingLowPos = minPos;
                    NewSwingLowLow = prices[minPos].Low;
                    Rise = 0;
                    PrevHighCounted = 0;
                    if (LastSwingHighPos == LastSwingLowPos && prices[LastSwingLowPos].HighFirst == true && NewSwingHighPos != barNum)
                    {
                        DeleteLast = true;
                    }
                    return true;
                }
                else if (LastSwingLowPos > LastSwingHighPos)
                {
                    int start = LastSwingLowPos;
                    if (prices[LastSwingHighPos].RF == -3 && System.Math.Abs(prices[barNum].RF) != 4 && prices[barNum].RF != -3)
                    {
                        start = LastSwingHighPos;
                    }
                    else if (prices[barNum].RF == -3 && NewSwingHighPos == barNum)
                    {
                        start = barNum;
                    }
                    else
                    {
                        start = LastSwingHighPos + 1;
                    }
                    int minPos = start;
                    if (start > prices.Count - 1)
                    {
                        return false;
                    }
                    double minLow = prices[start].Low;
                    for (int i = start; i <= barNum; i++)
                    {
                        if (prices[i].Low <= minLow)
                        {
                            minPos = i;
                            minLow = prices[i].Low;
                        }
                    }
                    NewSwingLowPos = minPos;
                    NewSwingLowLow = prices[minPos].Low;
                    Rise = 0;
                    PrevHighCounted = 0;
                    DeleteLast = true;
                    if (prices[barNum].RF == -3 && NewSwingHighPos == barNum)
                    {
                        DeleteLast = false;
                    }
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Lets the current bar become the swing when it reaches past the newest opposite extreme,
        /// even if no count reached Minsize. For example, with the high at bar 30 at 105, the low
        /// at bar 34 and bar 36 reaching 106, the high moves to 36 and the code becomes 1, or 2 if
        /// a low was found this bar. Codes ±2 and ±3 pass through unchanged.
        /// </summary>
        int CheckExtremeRule(int peakCode)
        {
            // A pair on one bar whose high came last ends the line at that high: a bar that only ties
            // it and breaks the low makes a new low, below.
            if (NewSwingLowPos >= NewSwingHighPos && prices[barNum].High >= NewSwingHighHigh && System.Math.Abs(peakCode) < 2 && !(NewSwingHighPos == NewSwingLowPos && prices[NewSwingHighPos].HighFirst == false && prices[barNum].High == NewSwingHighHigh && prices[barNum].Low < NewSwingLowLow))
            {
                if (peakCode == -1)
                {
                    // On a bar coded -3, the new high and the low found on this bar become high
                    // then low. Otherwise they become low then high.
                    if (prices[barNum].RF == -3)
                    {
                        peakCode = -2;
                        DeleteLast = false;
                    }
                    else
                    {
                        peakCode = 2;
                    }
                }
                else
                {
                    peakCode = 1;
                }
                if (NewSwingHighPos == NewSwingLowPos && prices[NewSwingHighPos].HighFirst == false)
                {
                    DeleteLast = true;
                }
                Fall = 0;
                NewSwingHighPos = barNum;
                NewSwingHighHigh = prices[barNum].High;
                Rise++;
            }
            else if (NewSwingHighPos >= NewSwingLowPos && prices[barNum].Low <= NewSwingLowLow && System.Math.Abs(peakCode) < 2)
            {
                if (peakCode == 1)
                {
                    if (prices[barNum].RF == 3)
                    {
                        peakCode = 2;
                        // The last line is redrawn when it ended at the low this bar replaces.
                        DeleteLast = LastSwingLowPos > LastSwingHighPos || (LastSwingLowPos == LastSwingHighPos && prices[LastSwingLowPos].HighFirst);
                    }
                    else
                    {
                        peakCode = -2;
                    }
                }
                else
                {
                    peakCode = -1;
                }
                if (NewSwingHighPos == NewSwingLowPos && prices[NewSwingHighPos].HighFirst == true)
                {
                    DeleteLast = true;
                }
                Rise = 0;
                NewSwingLowPos = barNum;
                NewSwingLowLow = prices[barNum].Low;
                Fall++;
            }

            return peakCode;
        }
        /// <summary>
        /// Moves the swing to the current bar when it exactly equals the last committed extreme,
        /// compared with the Last* prices rather than the New* ones the extreme rule may have
        /// moved. Only bars coded below 3 in size and codes 0 or ±1 qualify. For example, with the
        /// last high at bar 20 at 1.2500 and no later low, bar 27 at 1.2500 takes the high: 0 or 1
        /// becomes 1, and -1 becomes -2.
        /// </summary>
        int CheckDoubleTopBottomRule(int peakCode)
        {
            if (System.Math.Abs(peakCode) < 2)
            {
                if (LastSwingHighPos > LastSwingLowPos && prices[barNum].High == LastSwingHighHigh && System.Math.Abs(prices[barNum].RF) < 3)
                {
                    NewSwingHighPos = barNum;
                    NewSwingHighHigh = prices[barNum].High;
                    Fall = 0;
                    DeleteLast = true;
                    switch (peakCode)
                    {
                        case 0:
                        case 1:
                            return 1;
                        case -1:
                            return -2;
                    }

                }
                else if (LastSwingLowPos > LastSwingHighPos && prices[barNum].Low == LastSwingLowLow && System.Math.Abs(prices[barNum].RF) < 3)
                {
                    NewSwingLowPos = barNum;
                    NewSwingLowLow = prices[barNum].Low;
                    Rise = 0;
                    DeleteLast = true;
                    switch (peakCode)
                    {
                        case -1:
                        case 0:
                            return -1;
                        case 1:
                            return 2;
                    }
                }
            }
            return peakCode;
        }


    }
}
