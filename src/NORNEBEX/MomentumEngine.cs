using System;
using System.Collections.Generic;

namespace NORNEBEX
{
    /// <summary>
    /// What the BrivovikCD engine (BrivovikCDExt.KCD) and the BrivovikPO engine (BrivovikPOExt.KPO)
    /// share: the bars, one MOM_VALUES per bar, the price peaks of two swing engines (KSW), the
    /// momentum peaks, and the divergences between the two. A derived engine only names its
    /// oscillator and its peak-out line. Bar numbers are one-based; bar b sits at index b - 1.
    /// </summary>
    abstract class MomentumEngine
    {
        /// <summary>
        /// A divergence line from the price peak at bar start to the one at bar end, found when
        /// the end was confirmed on bar confirm; or, with found false, only the request to delete
        /// the line that starts at start.
        /// </summary>
        class Divergence
        {
            public int start, end, confirm;
            public bool high, found, delete, bridging;
        }

        // Outputs of the last evaluation; see kcd() / kpo() for the engine's own ones.
        public bool inRealTime;
        public bool Newbar;
        public bool DeleteLastTL;
        public bool HPeak;
        public float HPeakValue;
        public int hPeakDirection;
        public bool PosD, NegD;
        public int DivergeStart, DivergeEnd;
        public int DivConfirmBar;
        public bool IsBridging;
        // bars back from the evaluated bar to the momentum peak of a peak-out marker, -1 for none
        protected int peakOutBars;

        protected List<NorneBex> data;
        protected List<MOM_VALUES> mom;
        List<DateTime> times;

        // mKSW gives the price peaks of the divergences, mKSW2 (larger swings) those of the
        // bridging check. Each runs once on every completed bar, never on a forming one.
        FennoVik.KSW mKSW, mKSW2;
        List<PricePeak> highs, lows, highs2, lows2;
        List<peakMatches> highMatches, lowMatches;
        List<Divergence> pending;
        Divergence[] drawn;     // the last divergence reported across highs [0] and lows [1]
        int kswBar;             // the last bar the swing engines ran on
        int momBar;             // the next evaluation recomputes the bars after this one
        int markerBar;          // the momentum peak of the last peak-out marker
        const int warmUp = 68;  // the first bar with a peak-out line (see computeKCDMomentum)

        int pivotSize, bridgePeaks, bridgePivot, shortCycle, longCycle, tolerance, numBars, sensitivity;
        int bridgeFilter, maxBridgePeaks;
        float slopeFilter, lineOfSight;
        protected float peakStdDev;
        double percent, minValue;
        bool considerInsides, useOutsideRule, useBridgeRules;

        /// <summary>
        /// pivotSize and bridgePivot are the swing sizes of the two swing engines; tolerance and
        /// lineOfSight (a percentage) say how many bars may cross a divergence line, numBars how
        /// long it may be and maxBridgePeaks how many matches it may span; bridgePeaks and
        /// bridgeFilter are the bridging thresholds; percent is the least peak-out band of the KCD
        /// histogram; minValue the least size of a momentum peak.
        /// </summary>
        protected MomentumEngine(int pivotSize, bool considerInsides, int bridgePeaks, int bridgePivot, int shortCycle, int longCycle, int tolerance, int numBars, float slopeFilter, int sensitivity, float lineOfSight, float peakStdDev, double percent, int bridgeFilter, double minValue, bool useOutsideRule, int maxBridgePeaks, bool useBridgeRules)
        {
            this.pivotSize = pivotSize;
            this.considerInsides = considerInsides;
            this.bridgePeaks = bridgePeaks;
            this.bridgePivot = bridgePivot;
            this.shortCycle = shortCycle;
            this.longCycle = longCycle;
            this.tolerance = tolerance;
            this.numBars = numBars;
            this.slopeFilter = slopeFilter;
            this.sensitivity = sensitivity;
            this.lineOfSight = lineOfSight;
            this.peakStdDev = peakStdDev;
            this.percent = percent;
            this.bridgeFilter = bridgeFilter;
            this.minValue = minValue;
            this.useOutsideRule = useOutsideRule;
            this.maxBridgePeaks = maxBridgePeaks;
            this.useBridgeRules = useBridgeRules;
            init();
        }

        // The engine's oscillator and its peak-out line on a bar.
        protected abstract float osc(MOM_VALUES m);
        protected abstract float band(MOM_VALUES m);

        // Called after the shared momentum of a bar is computed, for what only one engine keeps.
        protected virtual void peakOutLine(int barNum, int iBar)
        {
        }

        void init()
        {
            data = new List<NorneBex>();
            times = new List<DateTime>();
            mom = new List<MOM_VALUES>();
            mKSW = new FennoVik.KSW(pivotSize, considerInsides, useOutsideRule);
            mKSW2 = new FennoVik.KSW(bridgePivot, considerInsides, useOutsideRule);
            highs = new List<PricePeak>();
            lows = new List<PricePeak>();
            highs2 = new List<PricePeak>();
            lows2 = new List<PricePeak>();
            highMatches = new List<peakMatches>();
            lowMatches = new List<peakMatches>();
            pending = new List<Divergence>();
            drawn = new Divergence[2];
            kswBar = 0;
            momBar = 0;
            markerBar = 0;
            inRealTime = false;
        }

        /// <summary>
        /// Keeps one bar per bar number, as the other engines do: the same number updates the
        /// last bar in place (the bars are live from then on), a higher one appends, a lower one
        /// drops everything and starts over from this bar. The first bar must be bar 1.
        /// </summary>
        public void loadData(float open, float high, float low, float close, int barNum, int date, DateTime time)
        {
            if (data.Count > 0 && data[data.Count - 1].BarNum == barNum)
            {
                NorneBex bar = data[data.Count - 1];
                bar.Open = open;
                bar.High = high;
                bar.Low = low;
                bar.Close = close;
                times[times.Count - 1] = time;
                inRealTime = true;
                return;
            }
            if (data.Count > 0 && data[data.Count - 1].BarNum > barNum)
                init();
            data.Add(new NorneBex(open, high, low, close, barNum, date));
            times.Add(time);
            mom.Add(new MOM_VALUES());
        }

        /// <summary>
        /// Recomputes the momentum of bar barNum (index iBar; index1 and index2 the two bars before
        /// it) in place and returns its values: momentum the PO value kxPO, sk the histogram kxkcd,
        /// em the size of the engine's oscillator and sm its peak-out line. momma, km, cm and smh
        /// are used by neither indicator and are left as they are. No marker is due after it.
        /// </summary>
        public void computeMomentum(ref float momma, ref float km, ref float momentum, ref float sk, ref float em, ref float sm, ref float cm, ref float smh, int barNum, int index1, int index2, int iBar)
        {
            // the evaluation before this refresh reported its marker already
            peakOutBars = -1;
            MOM_VALUES m = momentumAt(barNum, index1, index2, iBar);
            momentum = m.kxpo;
            sk = m.kxkcd;
            em = Math.Abs(osc(m));
            sm = band(m);
        }

        MOM_VALUES momentumAt(int barNum, int index1, int index2, int iBar)
        {
            computeKCDMomentum(barNum, index1, index2, iBar, shortCycle, longCycle, sensitivity, percent, peakStdDev, data, mom);
            peakOutLine(barNum, iBar);
            return mom[iBar];
        }

        /// <summary>
        /// Evaluates bar barNum and sets every output afresh. It may run many times on one bar:
        /// only that bar is recomputed, and each divergence, delete request and marker is
        /// reported on one call only. Returns false while the momentum warms up.
        /// </summary>
        protected bool evaluate(int barNum)
        {
            Newbar = true;
            DeleteLastTL = false;
            HPeak = false;
            HPeakValue = 0;
            hPeakDirection = 0;
            PosD = false;
            NegD = false;
            DivergeStart = 0;
            DivergeEnd = 0;
            DivConfirmBar = 0;
            IsBridging = false;
            peakOutBars = -1;

            // The momentum of each bar not yet final, and the momentum peak of the bar before it:
            // a bar that beats the one before and is not beaten by the one after, of at least
            // minValue, once both have a peak-out line.
            for (int b = momBar + 1; b <= barNum; b++)
            {
                momentumAt(b, b - 2, b - 3, b - 1);
                if (b > 2)
                {
                    MOM_VALUES q = mom[b - 3], p = mom[b - 2], n = mom[b - 1];
                    float v = osc(p);
                    p.kPIhigh = b - 2 >= warmUp && v > osc(q) && v >= osc(n) && v >= minValue;
                    p.kPIlow = b - 2 >= warmUp && v < osc(q) && v <= osc(n) && -v >= minValue;
                }
            }
            momBar = barNum - 1;

            // The last loaded bar may still be forming; every bar before it is complete. The swing
            // engines take a completed bar once the two bars after it are complete too, so that
            // the momentum peaks up to one bar after it are known when its price peaks are matched.
            while (kswBar < data.Count - 3)
                runSwings(++kswBar);

            if (barNum < warmUp)
                return false;

            // A momentum peak is known one bar after it; when it reached the peak-out line it
            // gets the engine's marker.
            MOM_VALUES pk = mom[barNum - 2];
            if (pk.kPIhigh || pk.kPIlow)
            {
                HPeak = true;
                HPeakValue = osc(pk);
                hPeakDirection = pk.kPIhigh ? 1 : -1;
                if (Math.Abs(HPeakValue) >= band(pk) && markerBar != barNum - 1)
                {
                    markerBar = barNum - 1;
                    peakOutBars = 1;
                }
            }

            // One divergence or delete request per call, the oldest first.
            if (pending.Count > 0)
            {
                Divergence d = pending[0];
                pending.RemoveAt(0);
                DeleteLastTL = d.delete;
                PosD = d.found && d.high;
                NegD = d.found && !d.high;
                DivergeStart = d.start;
                DivergeEnd = d.end;
                DivConfirmBar = barNum - d.confirm + 1;
                IsBridging = d.bridging;
                if (d.found)
                    drawn[d.high ? 0 : 1] = d;
            }
            return true;
        }

        // Runs both swing engines on completed bar b and takes their new swings.
        void runSwings(int b)
        {
            NorneBex bar = data[b - 1];
            mKSW.loadData(bar.Open, bar.High, bar.Low, bar.Close, b - 1);
            mKSW2.loadData(bar.Open, bar.High, bar.Low, bar.Close, b - 1);
            mKSW.runBrivovikSwing(b - 1);
            mKSW2.runBrivovikSwing(b - 1);
            takeSwings(mKSW, b, true);
            takeSwings(mKSW2, b, false);
        }

        /// <summary>
        /// A swing position of the engine that is not its side's last listed peak is a new peak,
        /// confirmed on bar c. The earlier of a new high and a new low goes first; on one bar, the
        /// one the bar made first. Position 0 means no swing yet.
        /// </summary>
        void takeSwings(FennoVik.KSW k, int c, bool main)
        {
            List<PricePeak> hs = main ? highs : highs2, ls = main ? lows : lows2;
            int h = k.LastSwingHighPos + 1, l = k.LastSwingLowPos + 1;
            bool newH = h > 1 && (hs.Count == 0 || hs[hs.Count - 1].pBarNum != h);
            bool newL = l > 1 && (ls.Count == 0 || ls[ls.Count - 1].pBarNum != l);
            bool highFirst = h < l || (h == l && k.prices[h - 1].HighFirst);
            if (newH && highFirst)
                takePeak(main, true, h, c);
            if (newL)
                takePeak(main, false, l, c);
            if (newH && !highFirst)
                takePeak(main, true, h, c);
        }

        /// <summary>
        /// Lists the price peak at bar p. It takes the place of the side's last peak when the other
        /// side has no peak after that one (the swing moved on). A peak of the pivot engine is then
        /// matched to its momentum peak and checked for a divergence.
        /// </summary>
        void takePeak(bool main, bool high, int p, int c)
        {
            List<PricePeak> side = high ? (main ? highs : highs2) : (main ? lows : lows2);
            List<PricePeak> other = high ? (main ? lows : lows2) : (main ? highs : highs2);
            PricePeak peak = new PricePeak(p, times[p - 1], c, times[c - 1]);
            int last = side.Count - 1;
            bool moved = last >= 0 && (other.Count == 0 || other[other.Count - 1].pBarNum < side[last].pBarNum);
            int oldEnd = moved ? side[last].pBarNum : 0;
            if (moved)
                side[last] = peak;
            else
                side.Add(peak);
            if (main)
                match(high, side.Count - 1, oldEnd, c);
        }

        /// <summary>
        /// Each momentum peak of a side is matched to the most extreme price peak of the side that
        /// has it as its momentum peak. A price peak that moves on (its match falls back to the
        /// next most extreme one), or a more extreme one for the same momentum peak, deletes the
        /// line that ended at the old one; then the divergence of the newest match is looked for,
        /// trying the deleted line's start first.
        /// </summary>
        void match(bool high, int idx, int oldEnd, int c)
        {
            List<PricePeak> side = high ? highs : lows;
            List<peakMatches> matches = high ? highMatches : lowMatches;
            Divergence dropped = null;
            int r = matches.FindIndex(x => x.PricePeakIndex == idx);
            if (r >= 0)
            {
                dropped = dropLine(high, oldEnd);
                int back = extremeOf(high, matches[r].MomentumPeakIndex, idx);
                if (back >= 0)
                    matches[r].PricePeakIndex = back;
                else
                    matches.RemoveAt(r);
            }
            int mp = momentumPeak(side[idx], high);
            peakMatches lastMatch = matches.Count > 0 ? matches[matches.Count - 1] : null;
            Divergence div = null;
            if (mp >= 0 && (lastMatch == null || mp > lastMatch.MomentumPeakIndex))
            {
                matches.Add(new peakMatches(idx, mp));
                div = findDivergence(high, dropped == null ? 0 : dropped.start);
            }
            else if (mp >= 0 && mp == lastMatch.MomentumPeakIndex && (high ? 1 : -1) * (price(side[idx], high) - price(side[lastMatch.PricePeakIndex], high)) > 0)
            {
                if (dropped == null)
                    dropped = dropLine(high, side[lastMatch.PricePeakIndex].pBarNum);
                lastMatch.PricePeakIndex = idx;
                div = findDivergence(high, dropped == null ? 0 : dropped.start);
            }

            if (dropped != null)
            {
                // The new line replaces the old one in the same report when it starts at the
                // same peak; otherwise the delete goes first.
                if (div != null && div.start == dropped.start && div.bridging == dropped.bridging)
                    div.delete = true;
                else
                    pending.Add(new Divergence { start = dropped.start, end = dropped.end, confirm = c, high = high, delete = true, bridging = dropped.bridging });
            }
            if (div != null)
                pending.Add(div);
        }

        // The most extreme price peak of the side before index below that has the momentum peak
        // mp, or -1.
        int extremeOf(bool high, int mp, int below)
        {
            List<PricePeak> side = high ? highs : lows;
            int best = -1;
            for (int i = below - 1; i >= 0 && side[i].pBarNum > mp; i--)
            {
                if (momentumPeak(side[i], high) == mp && (best < 0 || (high ? 1 : -1) * (price(side[i], high) - price(side[best], high)) > 0))
                    best = i;
            }
            return best;
        }

        // Forgets a line ending at the price peak at bar end that is still to be reported, and
        // returns the reported one, which is to be deleted.
        Divergence dropLine(bool high, int end)
        {
            pending.RemoveAll(x => x.found && !x.delete && x.high == high && x.end == end);
            Divergence d = drawn[high ? 0 : 1];
            if (d == null || d.end != end)
                return null;
            drawn[high ? 0 : 1] = null;
            return d;
        }

        /// <summary>
        /// The momentum peak of a price peak: the side's momentum peak nearest to it, from numBars
        /// bars before it up to one bar after the bar that confirmed it (the PO lags price by about
        /// a bar), with no momentum peak of the other side between them; the earlier one on a tie.
        /// Returns its index in mom, or -1.
        /// </summary>
        int momentumPeak(PricePeak pp, bool high)
        {
            int best = -1;
            for (int b = pp.pBarNum; b >= 1 && b > pp.pBarNum - numBars && best < 0; b--)
            {
                if (high ? mom[b - 1].kPIlow : mom[b - 1].kPIhigh)
                    break;
                if (high ? mom[b - 1].kPIhigh : mom[b - 1].kPIlow)
                    best = b - 1;
            }
            for (int b = pp.pBarNum + 1; b <= pp.cBarNum + 1 && (best < 0 || b - pp.pBarNum < pp.pBarNum - best - 1); b++)
            {
                if (high ? mom[b - 1].kPIlow : mom[b - 1].kPIhigh)
                    break;
                if (high ? mom[b - 1].kPIhigh : mom[b - 1].kPIlow)
                    return b - 1;
            }
            return best;
        }

        /// <summary>
        /// A divergence ends at the price peak of the side's newest match and starts at the price
        /// peak of an earlier match (at most maxBridgePeaks matches between, at most numBars bars
        /// back) where price went further (a higher high, a lower low) while momentum fell short
        /// of the earlier peak's by at least slopeFilter of it, and the price line between them is
        /// in sight. The nearest such start is taken; preferStart first, when it qualifies.
        /// </summary>
        Divergence findDivergence(bool high, int preferStart)
        {
            List<PricePeak> side = high ? highs : lows;
            List<peakMatches> matches = high ? highMatches : lowMatches;
            int n = matches.Count - 1;
            PricePeak P = side[matches[n].PricePeakIndex];
            float pv = osc(mom[matches[n].MomentumPeakIndex]);
            float sign = high ? 1 : -1;
            Divergence found = null;
            for (int j = n - 1; j >= 0 && j >= n - 1 - maxBridgePeaks; j--)
            {
                PricePeak Q = side[matches[j].PricePeakIndex];
                float qv = osc(mom[matches[j].MomentumPeakIndex]);
                if (P.pBarNum - Q.pBarNum > numBars)
                    break;
                if (sign * (price(P, high) - price(Q, high)) <= 0)
                    continue;
                if (sign * (qv - pv) <= 0 || sign * (qv - pv) < slopeFilter * Math.Abs(qv))
                    continue;
                if (!inSight(Q, P, high))
                    continue;
                Divergence d = new Divergence { start = Q.pBarNum, end = P.pBarNum, confirm = P.cBarNum, high = high, found = true, bridging = bridges(Q, P, n - 1 - j, high) };
                if (Q.pBarNum == preferStart)
                    return d;
                if (found == null)
                    found = d;
            }
            return found;
        }

        float price(PricePeak pp, bool high)
        {
            return high ? data[pp.pBarNum - 1].High : data[pp.pBarNum - 1].Low;
        }

        /// <summary>
        /// The line from Q to P is in sight when no more than tolerance bars, plus (100 -
        /// lineOfSight) percent of the bars between them, reach past it (above it across highs,
        /// below it across lows).
        /// </summary>
        bool inSight(PricePeak Q, PricePeak P, bool high)
        {
            float a = price(Q, high), b = price(P, high);
            int bars = 0, past = 0;
            for (int k = Q.pBarNum + 1; k < P.pBarNum; k++)
            {
                float line = a + (b - a) * (k - Q.pBarNum) / (P.pBarNum - Q.pBarNum);
                bars++;
                if (high ? data[k - 1].High > line : data[k - 1].Low < line)
                    past++;
            }
            return past * 100 <= tolerance * 100 + (100 - lineOfSight) * bars;
        }

        /// <summary>
        /// A divergence bridges when, with the bridge rules on, it spans at least bridgePeaks other
        /// matches and at least bridgeFilter peaks of its side of the bridging engine.
        /// It is reported, but neither drawn nor deleted.
        /// </summary>
        bool bridges(PricePeak Q, PricePeak P, int between, bool high)
        {
            if (!useBridgeRules || between < bridgePeaks)
                return false;
            int count = 0;
            foreach (PricePeak pp in high ? highs2 : lows2)
            {
                if (pp.pBarNum > Q.pBarNum && pp.pBarNum < P.pBarNum)
                    count++;
            }
            return count >= bridgeFilter;
        }

        /// <summary>
        /// The momentum of KEES and of the KCD and KPO engines for bar barNum, at index iBar, with
        /// index1 and index2 the two bars before it: prices come from d, and the bar's record in m
        /// is written (m is kept as long as d). Returns the histogram kxkcd.
        /// </summary>
        public static float computeKCDMomentum(int barNum, int index1, int index2, int iBar, int sCycle, int lCycle, int sensitivity, double percent,
                                               double peakStdDev, List<NorneBex> d, List<MOM_VALUES> m)
        {
            int iTemp;

            float avg = 0, sum = 0, hhMax = 0, lhMax = 0, stdDev9 = 0;
            float ksdiUp = 0, ksdiDown = 0, kesdiUp = 0, kesdiDown = 0, kxPO = 0, kxkcd = 0, absKxKcd = 0;
            float peakBandValue = 0;
            float logReturn = 0;

            if (barNum <= 1) return 0;

            // m follows d: a d shorter than m was reloaded, so the old records go with it.
            if (m.Count > d.Count) m.Clear();
            while (m.Count < d.Count) m.Add(new MOM_VALUES());

            // The log return between the last two closes. Zero or negative closes would make this
            // infinite or NaN.
            logReturn = (float)Math.Log(d[iBar].Close / d[index1].Close);
            // Each stage waits for its lookback to fill: 9 bars for the return deviation, 39 for
            // the range index, 48 for the oscillator difference, and 68 for the peak band.
            if (barNum > 8) {
                avg = logReturn;
                for (iTemp = iBar - 8; iTemp != iBar; iTemp++) {
                    avg += m[iTemp].LnClose;
                }
                avg /= 9;
                stdDev9 += (float)Math.Pow(logReturn - avg, 2);
                for (iTemp = iBar - 8; iTemp != iBar; iTemp++) {
                    stdDev9 += (float)Math.Pow(m[iTemp].LnClose - avg, 2);
                }
                stdDev9 = (float)Math.Sqrt(stdDev9 / 9.0);

                if (barNum > 38) {
                    int iLCycle = Math.Min(lCycle, barNum - 1);
                    iTemp = iBar - sCycle;
                    // The range index keeps the largest log range over spans from sCycle to lCycle
                    // bars, scaled by the square root of the span so longer spans are not
                    // favoured.
                    for (int i = sCycle; i <= iLCycle; i++) {
                        float hh = (float)(Math.Log(d[iBar].High / d[iTemp].Low) / Math.Sqrt(i));
                        if (hh > hhMax) hhMax = hh;
                        float lh = (float)(Math.Log(d[iTemp].High / d[iBar].Low) / Math.Sqrt(i));
                        if (lh > lhMax) lhMax = lh;
                        iTemp--;
                    }

                    avg = stdDev9;
                    for (iTemp = iBar - 29; iTemp != iBar; iTemp++) {
                        avg += m[iTemp].StdDev9;
                    }
                    avg /= 30;

                    // When the average deviation is zero, the previous values are reused instead
                    // of dividing by zero.
                    if (avg != 0) {
                        ksdiUp = hhMax / avg;
                        ksdiDown = lhMax / avg;
                    } else {
                        ksdiUp = m[index1].kSDIup;
                        ksdiDown = m[index1].kSDIdown;
                    }

                    kesdiUp = (ksdiUp + m[index1].kSDIup + m[index2].kSDIup) / 3;
                    kesdiDown = (ksdiDown + m[index1].kSDIdown + m[index2].kSDIdown) / 3;
                    kxPO = sensitivity * (kesdiUp - kesdiDown);

                    if (barNum > 47) {
                        sum = kxPO;
                        for (iTemp = iBar - 8; iTemp != iBar; iTemp++) {
                            sum += m[iTemp].kxpo;
                        }
                        // The oscillator minus its 9-bar mean. This difference is the momentum
                        // that is returned.
                        kxkcd = kxPO - sum / 9;
                        if (kxkcd >= 0) absKxKcd = kxkcd; else absKxKcd = -kxkcd;

                        if (barNum > 67) {
                            // The peak band is at least percent, otherwise the mean plus
                            // peakStdDev deviations. It is stored only, not returned.
                            peakBandValue = (float)Math.Max(percent, peakBand(absKxKcd, m, x => x.AbsKXKCD, iBar, Math.Min(54, barNum - 48), peakStdDev));
                        }
                    }
                }
            }

            // The stored values feed the rolling sums of later bars, so they are written even
            // while in warm-up, as zeros.
            m[iBar].LnClose = logReturn;
            m[iBar].kSDIup = ksdiUp;
            m[iBar].kSDIdown = ksdiDown;
            m[iBar].kxpo = kxPO;
            m[iBar].kxkcd = kxkcd;
            m[iBar].AbsKXKCD = absKxKcd;
            m[iBar].MaxVal = peakBandValue;
            m[iBar].StdDev9 = stdDev9;

            return kxkcd;
        }

        /// <summary>
        /// The peak-out band of a size that is cur on bar iBar and f of the record on the bars
        /// before it: the mean of the last lookBack + 1 sizes plus peakStdDev deviations.
        /// </summary>
        protected static double peakBand(float cur, List<MOM_VALUES> m, Func<MOM_VALUES, float> f, int iBar, int lookBack, double peakStdDev)
        {
            int iTemp;
            float sum = cur, mean, sumSquares, stdDev;
            for (iTemp = iBar - lookBack; iTemp != iBar; iTemp++) {
                sum += f(m[iTemp]);
            }
            mean = sum / (lookBack + 1);
            sumSquares = (float)Math.Pow(cur - mean, 2);
            for (iTemp = iBar - lookBack; iTemp != iBar; iTemp++) {
                sumSquares += (float)Math.Pow(f(m[iTemp]) - mean, 2);
            }
            stdDev = (float)Math.Sqrt(sumSquares / (lookBack + 1));
            return mean + peakStdDev * stdDev;
        }
    }
}
