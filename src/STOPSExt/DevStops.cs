/*
 * Builds a per-bar deviation stop from OHLC bars fed one at a time. loadData keeps one NorneBex
 * record per bar number. kstop derives that bar's reference price and range, plus the mean and
 * population standard deviation of a window of Strd3 values, and stores them with KStop_SET.
 * getVal turns the stored values into a level some number of deviations from the reference, and
 * ReCalcStop redoes the statistics after a caller changes a bar's Strd3. For each bar, loadData
 * must run before kstop, with bar numbers consecutive from 1 so that data[barNum - 1] holds bar
 * barNum.
 */
using System;
using System.Collections.Generic;
using NinjaTrader.Cbi;
using NORNEBEX;

namespace STOPSExt
{
    internal class DevStops
    {
        /// <summary>
        /// Set by kstop: true only once barNum exceeds 2 * numBars; false on every other call.
        /// </summary>
        public bool suffData;
        /// <summary>
        /// prevLow and prevHigh are the previous bar's low and high used in the current
        /// calculation; the temp fields stage them when a new bar begins.
        /// </summary>
        private float prevLow;
        private float prevHigh;
        private float prevPO;
        private float tempprevLow;
        private float tempprevHigh;
        private float tempprevPO;
        private int prevDate;
        private int tempprevDate;
        private int numBars;
        private int sBars;
        private int fBars;
        /// <summary>
        /// Last bar number kstop handled; a larger barNum marks a new bar.
        /// </summary>
        private int prevBarNum;
        private bool intraday;
        private bool prevOscl;
        private bool tempprevOscl;

        private bool d3NB;

        /// <summary>
        /// Index i is expected to hold bar number i + 1; kstop, ReCalcStop and getVal all index
        /// with barNum - 1.
        /// </summary>
        public List<NorneBex> data = new List<NorneBex>();

        public DevStops(int num, int bSMA, int bFMA, bool intra)
        {
            numBars = num;
            sBars = bSMA;
            fBars = bFMA;
            intraday = intra;
            prevLow = 0;
            prevHigh = 0;
            prevPO = 0;
            tempprevLow = 0;
            tempprevHigh = 0;
            tempprevPO = 0;
            d3NB = false;
            prevBarNum = 0;
        }

        ~DevStops()
        {
            data = new List<NorneBex>();
        }

        /// <summary>
        /// Each call either updates the last record in place (same number; the date stays as first
        /// loaded), appends (larger number), or drops all history and starts over with this bar
        /// (smaller number). The list may be empty only when barNum is 1, since the other branches
        /// read the last record.
        /// </summary>
        public bool loadData(float open, float high, float low, float close, int barNum, int date)
        {

            if ((barNum == 1) && (data.Count < 1))
            {
                data.Add(new NorneBex(open, high, low, close, barNum, date));
                return true;
            }
            else if (data[data.Count - 1].BarNum == barNum)
            {
                if (data[data.Count - 1].Open != open)
                {
                    data[data.Count - 1].Open = open;
                }

                if (data[data.Count - 1].High != high)
                {
                    data[data.Count - 1].High = high;
                }

                if (data[data.Count - 1].Low != low)
                {
                    data[data.Count - 1].Low = low;
                }

                if (data[data.Count - 1].Close != close)
                {
                    data[data.Count - 1].Close = close;
                }

                return true;
            }
            else if (data[data.Count - 1].BarNum < barNum)
            {
                data.Add(new NorneBex(open, high, low, close, barNum, date));
                return true;
            }
            else if (data[data.Count - 1].BarNum > barNum)
            {
                data = new List<NorneBex>();
                data.Add(new NorneBex(open, high, low, close, barNum, date));
                return true;

            }
            return false;
        }

        /// <summary>
        /// zcur is this bar's index, zSMA the previous bar's and zFMA the one two bars back. For
        /// barNum 1 zSMA is -1, so the method returns false without storing anything.
        /// </summary>
        public bool kstop(int barNum)
        {
            int x;
            int y;
            int zSMA = ((barNum - 1) - 1);
            int zFMA = ((barNum - 1) - 2);
            int zcur = (barNum - 1);
            int avgBars;

            float zlod = 0;
            float zhod;
            float zcen = 0;

            float sum = 0;
            float zOSMA = 0;
            float zFSMA;

            float D3Avg = 0;
            float D3StdDev = 0;

            bool rising = false;
            suffData = (false);
            if (zSMA == -1)
            {
                return false;
            }

            // Only the first call for a new bar stages the prior bar's low and high, so repeated
            // calls for the same bar keep using the same previous bar.
            if (barNum > 1 && barNum > prevBarNum)
            {
                tempprevLow = data[barNum - 2].Low;
                tempprevHigh = data[barNum - 2].High;
            }

            // If the record at barNum - 1 carries this bar number, the staged values are
            // committed; otherwise every offset shifts back one slot.
            if ((barNum == 1) || (barNum == data[barNum - 1].BarNum))
                {
                    prevLow = tempprevLow;
                    prevHigh = tempprevHigh;
                    prevPO = tempprevPO;
                }
                else
                {
                    zSMA--;
                    zFMA--;
                    zcur--;
                }
                // Simple averages of closes over the last min(barNum, length) bars; e.g. barNum 30
                // with sBars 21 sums indexes 9 through 29. rising means the fast average is above
                // the slow one.
                avgBars = Math.Min(barNum, sBars);
                x = (barNum - avgBars);
                while (x != barNum)
                {
                    sum = (sum + data[x].Close);
                    x++;
                }
                zOSMA = sum / avgBars;
                sum = 0;
                avgBars = Math.Min(barNum, fBars);
                x = barNum - avgBars;
                while (x != barNum)
                {
                    sum = (sum + data[x].Close);
                    x++;
                }
                zFSMA = sum / avgBars;
                if (zFSMA > zOSMA)
                    rising = true;
                // The range spans the previous bar's extremes, this bar's extremes and the close
                // two bars back; bar 2 has no such close and uses only its own high and low.
                if (barNum > 2)
                {
                    zlod = min3(prevLow, data[barNum - 1].Low, data[zFMA].Close);
                    zhod = max3(prevHigh, data[barNum - 1].High, data[zFMA].Close);
                }
                else
                {
                    zlod = data[barNum - 1].Low;
                    zhod = data[barNum - 1].High;
                }
                zcen = data[barNum - 1].Close;
                float szDist = zhod - zlod;

                // Statistics start once barNum exceeds both 5 and numBars. The window is szDist
                // plus Strd3 of the numBars - 1 prior bars: with numBars 30 at barNum 31, indexes
                // 1 to 29 plus szDist, divided by 30. The deviation uses the same 30 values.
                if (barNum > 5 && barNum > numBars)
                {
                    if (barNum > 2 * numBars)
                    {
                        suffData = true;
                    }
                    //zD3Avg
                    D3Avg = szDist;
                    x = zcur - (numBars - 1);
                    while (x < zcur)
                    {
                        D3Avg = D3Avg + data[x].Strd3;
                        x++;
                    }
                    D3Avg /= numBars;

                    //zD3StdDev
                    D3StdDev = (float)Math.Pow((szDist - D3Avg), 2);
                    x = zcur - (numBars - 1);
                    while (x != zcur)
                    {
                        D3StdDev += (float)Math.Pow((data[x].Strd3 - D3Avg), 2);
                        x++;
                    }
                    D3StdDev = (float)Math.Sqrt(D3StdDev / numBars);
                    // With enough bars, the reference starts from the previous bar's pO instead of
                    // this close.
                    zcen = data[zSMA].pO;
                }

                // When rising, the reference is kept only if the previous bar's oscl was set and
                // it is at or above this high; otherwise it becomes this high. Falling mirrors
                // this with the low and a clear oscl.
                if (rising)
                {
                    if (!data[zSMA].oscl || zcen < data[barNum - 1].High)
                        zcen = data[barNum - 1].High;
                }
                else
                {
                    if (data[zSMA].oscl || zcen > data[barNum - 1].Low)
                        zcen = data[barNum - 1].Low;
                }

                data[barNum - 1].KStop_SET(zcen, szDist, D3Avg, D3StdDev, rising);

                if (barNum == 1)
                {
                    tempprevLow = data[barNum - 1].Low;
                    tempprevHigh = data[barNum - 1].High;
                }

                tempprevPO = zcen;
                
            prevBarNum = barNum;
            return suffData;
        }

        /// <summary>
        /// Redoes the window statistics from the Strd3 already stored on this bar, then stores them
        /// with the bar's existing pO and oscl. The mean covers indexes barNum - numBars to barNum
        /// - 1, so barNum must be at least numBars.
        /// </summary>
        public void ReCalcStop(int barNum)
        {

            float D3 = 0;
            float D3Avg = 0;
            float D3StdDev = 0;
            int zcur;
            zcur = (barNum - 1);
            D3 = data[barNum - 1].Strd3;
            int i;
            for (i = zcur - (numBars - 1); i <= zcur; i++)
            {
                D3Avg += data[i].Strd3;
            }
            D3Avg /= numBars;
            D3StdDev = (float)Math.Pow((D3 - D3Avg), 2);
            for (int x = zcur - (numBars - 1); x < zcur; x++)
            {
                D3StdDev += (float)Math.Pow((data[x].Strd3 - D3Avg), 2);
            }
            D3StdDev = (float)Math.Sqrt(D3StdDev / numBars);
            data[barNum - 1].KStop_SET(data[barNum - 1].pO, D3, D3Avg, D3StdDev, data[barNum - 1].oscl);
        }

        /// <summary>
        /// Offset is Satr3 plus value times Sdtr3, subtracted from pO when oscl is set and added
        /// otherwise. E.g. pO 100, Satr3 2, Sdtr3 0.5 and value 2.2 give an offset of 3.1, so 96.9
        /// or 103.1.
        /// </summary>
        public float getVal(float value, int barNum)
        {
            int zVal;
            zVal = (barNum - 1);
            float value1 = data[zVal].pO;
            float value2 = data[zVal].Satr3 + (data[zVal].Sdtr3 * value);
            if (data[zVal].oscl)
                value1 = value1 - value2;
            else
                value1 = value1 + value2;
            return value1;
        }

        /// <summary>
        /// Same offset as getVal, not applied to pO.
        /// </summary>
        public float getRevVal(float value, int barNum)
        {
            int zVal;
            zVal = (barNum - 1);
            return data[zVal].Satr3 + (data[zVal].Sdtr3 * value);
        }

        /// <summary>
        /// Smallest of three values; on ties the earlier argument wins.
        /// </summary>
        private float min3(float a, float b, float c)
        {
            float min = a;
            if (b < a)
            {
                min = b;
            }
            if (c < min)
            {
                min = c;
            }
            return min;
        }

        /// <summary>
        /// Largest of three values, mirroring min3.
        /// </summary>
        private float max3(float a, float b, float c)
        {
            float max = a;
            if (b > a)
            {
                max = b;
            }
            if (c > max)
            {
                max = c;
            }
            return max;
        }
    }
}
