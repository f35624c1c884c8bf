using System;
using NORNEBEX;
using System.Collections.Generic;

// Create a 'library' namespace for calculations
namespace REVSExt
{
	// Reversal Amounts measure the 1st, 2nd, and 3rd Deviation
	class RevAmounts
	{
        /// <summary>
        /// One entry per bar in load order. krev reads it as data[barNum - 1], so bar numbers must
        /// start at 1 and rise by one.
        /// </summary>
        public List<NorneBex> data = new List<NorneBex>();

        // member variables
        private float prevLow;
        private float prevHigh;
        private float tempprevLow;
        private float tempprevHigh;
        private int prevDate;
        private int tempprevDate;
        private int numBars;
        private int prevBarNum;
        private bool intraday;
        private bool d3NB;     // d3 NonBreach flag

        public RevAmounts(int num, bool intra)
        {
            numBars = num;
            intraday = intra;
            prevLow = 0;
            prevHigh = 0;
            prevDate = 0;
            tempprevLow = 0;
            tempprevHigh = 0;
            tempprevDate = 0;
            d3NB = false;
            prevBarNum = 0;
        }

        ~RevAmounts()
        {
            data = null;
        }

        // load barData into vector array
        // handles ascending and descending sequences
        public bool loadData(float open, float high, float low, float close, int barNum, int date)
        {
            // first call
            if (barNum == 1 && data.Count < 1)
            {
                // The first call must pass barNum 1; with any other number the list is still empty
                // and the index in the next check throws.
                data.Add(new NorneBex(open, high, low, close, barNum, date));
                return true;
            }

            // update bar condition
            if (data[data.Count - 1].BarNum == barNum)
            {
                // The same bar number again is an intrabar update, so the last bar is overwritten
                // in place instead of adding one.
                if (data[data.Count - 1].Open != open)
                    data[data.Count - 1].Open = open;
                if (data[data.Count - 1].High != high)
                    data[data.Count - 1].High = high;
                if (data[data.Count - 1].Low != low)
                    data[data.Count - 1].Low = low;
                if (data[data.Count - 1].Close != close)
                    data[data.Count - 1].Close = close;
                return true;
            }

            // ascending sequence
            if (data[data.Count - 1].BarNum < barNum)
            {
                data.Add(new NorneBex(open, high, low, close, barNum, date));
                return true;
            }

            // descending sequence (clear and start over
            if (data[data.Count-1].BarNum > barNum)
            {
                // A lower number means the series was reloaded, so history is dropped and rebuilt
                // from this bar.
                data = new List<NorneBex>();
                data.Add(new NorneBex(open, high, low, close, barNum, date));
                return true;
            }
            return false;
        } // end loadData

        // run calculations for reversal amounts
        public bool krev(int barNum)
        {
            // Indices are zero-based: k is the current bar, i the one before, j two before. Bar 1
            // returns at once and stores no statistics.
            int i, j, k;
            float minBOC, maxBOC, r, sum, variance;
            bool suffData = false;

            i = barNum - 1 - 1;
            j = barNum - 1 - 2;
            k = barNum - 1;
           
            minBOC = 0;
            maxBOC = 0;
            sum = 0;
            variance = 0;
          
            if (i == -1)
                return false;

            // set prevLow, PrevHigh
            // if current barNum is greater than prevBarNum then save
            if (barNum > 1 && barNum > prevBarNum)
            {
                tempprevLow = data[barNum - 2].Low;
                tempprevHigh = data[barNum - 2].High;
            }

            // when barNum is 1st or equals the local barNum
            // when barNum is equal to the received barNum
            if (barNum == 1 || barNum == data[barNum - 1].BarNum)
            {
                prevLow = tempprevLow;
                prevHigh = tempprevHigh;
                prevDate = tempprevDate;
            }
            else // recall the same numBars
            {
                i--;
                j--;
                k--;
            }

            // assign minBOC & maxBOC
            if (barNum > 2)
            {
                // The range spans prevLow/prevHigh, this bar's extremes and the close two bars
                // back: prevLow 10, low 11, close 9.5, prevHigh 12 and high 13 give 9.5 and 13, so
                // r is 3.5.
                minBOC = min3(prevLow, data[barNum - 1].Low, data[j].Close);
                maxBOC = max3(prevHigh, data[barNum - 1].High, data[j].Close);
            }
            else
            {
                minBOC = data[barNum - 1].Low;
                maxBOC = data[barNum - 1].High;
            }

            r = maxBOC - minBOC;    // greatest true value

            // calculate the mean and standard deviation
            if (barNum > 5 && barNum > numBars)
            {
                // to be trustworthy barNum must be greater than numBars*2
                if (barNum > (2 * numBars))
                {
                    // krev returns true only once barNum exceeds twice numBars.
                    suffData = true;
                }

                // Statistics start only past bar 5 and past numBars; before that sum and variance
                // stay 0 and are stored as zero. The window is r plus the numBars - 1 stored trd3
                // values before it: with numBars 30 at bar 40, indices 10 to 38.
                sum = r;

                // calculate mean first
                for (i= k + 1 - numBars; i < k; i++)
                {
                    sum += data[i].trd3;
                }
                sum = sum / numBars;

                // calculate standard deviation
                variance = (float)Math.Pow(r - sum, 2);
                for (i = k + 1 - numBars; i < k; i++)
                {
                    variance += (float)Math.Pow(data[i].trd3 - sum, 2);
                }
                // Divides by numBars, not numBars - 1: a population deviation over the same window
                // as the mean.
                variance = (float)Math.Sqrt(variance / numBars);
            }

            // store results in classes
            data[barNum - 1].KRev_SET(r, sum, variance);

            if (barNum == 1)
            {
                tempprevLow = data[barNum - 1].Low;
                tempprevHigh = data[barNum - 1].High;
            }
           
            tempprevDate = data[barNum - 1].Date;
            prevBarNum = barNum;

            if (suffData)
                return true;
            else
                return false;
        } // end krev
 
        //---> function for 1 to 3 input value(dependent on bar number) and returns something a*b+c format <---///
        // value is defined in indicator according to the dev setting
        public float getVal(float value, int barNum)
        {
            int i = barNum - 1;
            // Reads index barNum - 1; atr3 3 with dtr3 1.5 at value 2 gives 6.
            return data[i].atr3 + (data[i].dtr3 * value);
        }

        // local min
        private float min3(float a, float b, float c)
        {
            float min  = a;
            if (b < a)
                min = b;
            if (c < min)
                min = c;
            return min;
        }

        // local max
        private float max3(float a, float b, float c)
        {
            float max = a;
            if (b > a)
                max = b;
            if (c > max)
                max = c;
            return max;
        }
	} // end class
} // end namespace
