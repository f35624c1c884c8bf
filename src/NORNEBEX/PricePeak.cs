/*
 * Two plain data holders: one keeps two bar numbers, each paired with a date, and the other keeps
 * a pair of integers; neither checks or computes anything.
 */
using System;

namespace NORNEBEX
{
    class PricePeak
    {
        public int pBarNum;
        public DateTime pDate;
        public int cBarNum;
        public DateTime cDate;

        public PricePeak(int pBarNum, DateTime pDate, int cBarNum, DateTime cDate)
        {
            this.pBarNum = pBarNum;
            this.pDate = pDate;
            this.cBarNum = cBarNum;
            this.cDate = cDate;
        }
    }

    class peakMatches
    {
        public int PricePeakIndex;
        public int MomentumPeakIndex;

        /// <summary>
        /// Stores both integers exactly as given, with no range check.
        /// </summary>
        public peakMatches(int ppi, int mpi)
        {
            this.PricePeakIndex = ppi;
            this.MomentumPeakIndex = mpi;
        }
        
    }

}
