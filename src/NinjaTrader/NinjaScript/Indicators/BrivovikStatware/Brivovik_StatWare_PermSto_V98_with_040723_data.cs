/*
 * Plots a two-line smoothed stochastic per bar, along with constant overbought and oversold
 * reference lines. OnBarUpdate passes each bar's high, low and close with a one-based bar number
 * to PermSto. PermSto keeps one PermNorneBex record per bar; kperm computes a raw stochastic over
 * the last multiplier × length bars, blends it with values from multiplier and 2 × multiplier bars
 * back, and averages the blended series over a short window. loadData must run before kperm for
 * the same bar, because kperm writes into the list's last record and also indexes records by bar
 * number minus one.
 */
#region Using declarations
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.NinjaScript;
using System.Windows.Media;
using System.Windows;
using System.Collections.Generic;

#endregion


// Added for PermF handling and interface
using DalriRex;

// Added to match NT code 
using System.IO;
using System.Runtime.InteropServices;
using System.Linq;
namespace NinjaTrader.NinjaScript.Indicators.BrivovikStatware
{
	public class BrivovikPermSto : Indicator
	{
		
		#region variables
		// User-exposed variables 
		private int multiplier = 3;
		private int length = 9;
		
		private int overBought = 85;
		private int overSold = 15;
		private int prevBarNum =-1;

		// Put the variables here  that are being put as properties
		private bool DEBUG = false;
		private float DLLid; // Not currently used
		/// <summary>
		/// Created in DataLoaded, so any Multiplier or Length change takes effect only when the
		/// data is reloaded.
		/// </summary>
		private DalriRex.PermSto mPERM;
		#endregion

		protected override void OnStateChange()
		{
			
			if (State == State.SetDefaults)
			{
				Description									= "Brivovik Permission Stochastic v9.9.1";
				Name										= "KPermSto";
				Calculate									= Calculate.OnBarClose;
				IsOverlay									= false;
				DisplayInDataBox							= true;
				DrawOnPricePanel							= true;
				DrawHorizontalGridLines						= true;
				DrawVerticalGridLines						= true;
				PaintPriceMarkers							= true;
				ScaleJustification							= NinjaTrader.Gui.Chart.ScaleJustification.Right;
				//Disable this property if your indicator requires custom values that cumulate with each new market data event. 
				//See Help Guide for additional information.
				IsSuspendedWhileInactive					= true;
				// Plot order fixes the Values indexes read by the properties below: 0 is K, 1 is
				// D, 2 and 3 are the reference levels.
				AddPlot(new Stroke(Brushes.DarkMagenta), PlotStyle.Dot, "PermissionK");
				AddPlot(new Stroke(Brushes.Black), PlotStyle.Dot, "PermissionD");
				AddPlot(new Stroke(Brushes.Black), PlotStyle.Dot, "OverBought");
				AddPlot(new Stroke(Brushes.Black), PlotStyle.Dot, "OverSold");
			}
			else if (State == State.DataLoaded)
			{
				// OverBought and OverSold are not passed to PermSto; they only feed the two
				// reference plots.
				mPERM = new PermSto(multiplier,length);
				
				// February 24,2023 
				//  Modifications to support customer user per Dec. 2022 contract	
				VendorLicense("BrivovikAndCompany", "BrivovikStatware",  "www.vendor.example","support@vendor.example", null);
				
			}
		}


		protected override void OnBarUpdate()
		{			
			// The reference lines are written on every bar, including the warm-up bars where K and
			// D are left unset.
			OverBoughtSeries[0] = overBought;
			OverSoldSeries[0] = overSold;
		    // CurrentBar is zero-based while PermSto expects bar numbers starting at 1, which it
		    // uses to index its list.
		    mPERM.loadData((float)High[0],(float)Low[0],(float)Close[0],CurrentBar+1);
			int currentBar = CurrentBar+1;

			// kperm returns false until more than multiplier × length bars exist (27 with the
			// defaults), so the first bars get no K or D value.
			if (mPERM.kperm((float)High[0],(float)Low[0],(float)Close[0],CurrentBar+1) == true)
			{
				PermissionK[0] = mPERM.PermK;
				
				PermissionD[0] = mPERM.PermD;
				if (DEBUG == true &&  currentBar > 1 && currentBar > prevBarNum)
					this.OutputSignals(currentBar - 1);

			}
			
			// Track what bar it was on...It fires on tick and has to ignore it after bar is calculated
			prevBarNum = currentBar;
		}

		/// <summary>
		/// Appends the previous bar's prices and plot values as one CSV row to a file named from
		/// the instrument and bar period.
		/// </summary>
		private void OutputSignals(int barNum)
		{
			string csvText = "";
			string filePath = @"C:\NT_PermS_V94D_Signals_";
			filePath = filePath + Instrument.FullName + "_"+BarsPeriod.Value+"_"+BarsPeriod.BarsPeriodType+".csv";
			
			// The header is written only for bar 45, and rows for bars 1 to 27 still carry unset
			// plot values.
			if (barNum == 45)
				csvText = "barNum,open,high,low,close,PermK,PermD\r\n";
			csvText = csvText+barNum+","+Open[1]+","+High[1]+","+Low[1]+","+Close[1]+","+PermissionK[1]+ ","+PermissionD[1] +"\r\n";
			File.AppendAllText(filePath,csvText);
			
		}		
		
		#region Properties
		[Browsable(false)]
		[XmlIgnore]
		public Series<double> PermissionK
		{
			get { return Values[0]; }
		}
		
		[Browsable(false)]
		[XmlIgnore]
		public Series<double> PermissionD
		{
			get { return Values[1]; }
		}
		
		[Browsable(false)]
		[XmlIgnore]
		public Series<double> OverBoughtSeries
		{
			get { return Values[2]; }
		}		

		[Browsable(false)]
		[XmlIgnore]
		public Series<double> OverSoldSeries
		{
			get { return Values[3]; }
		}
		
		[NinjaScriptProperty]
		[Category("Parameters")]
		[Description("")]
		public int Multiplier
		{ 
			get { return multiplier; }
			// Multiplier and Length are clamped to at least 1, since their product sizes the
			// look-back window and must be positive.
			set { multiplier = Math.Max(1, value); }
		}

		[NinjaScriptProperty]
		[Category("Parameters")]
		[Description("")]
		public int Length
		{ 
			get { return length; }
			set { length = Math.Max(1, value); }
		}

		[NinjaScriptProperty]
		[Category("Parameters")]
		[Description("")]
		public int OverBought
		{ 
			get { return overBought; }
			set { overBought = value; }
		}

		[NinjaScriptProperty]
		[Category("Parameters")]
		[Description("")]
		public int OverSold
		{ 
			get { return overSold; }
			set { overSold = value; }
		}
		#endregion
	}
}


//*****************************************************************
// Extension Blocks to handle PermStochawsis in C#
// Original is in C++ and called from Ninja
// As of February 2023 internalized
//*****************************************************************

#region Brivovik Permission Function Stochastic classes
namespace DalriRex
{
	#region Brivovik Permission Stochastic - basic calc used with multiple Stochs
	/// <summary>
	/// Holds the bar history and the last K and D results; one instance serves one indicator and
	/// one series of bars.
	/// </summary>
	public class PermSto
	{
        private int length;        
        private int multiplier;
        private float permK;
        private float permD;
		
		#region Properties	
		public float PermK
		{get {return permK;}}
		
		public float PermD
		{get {return permD;}}
		#endregion
		
        /// <summary>
        /// Indexed by bar number minus one, which holds only while the list was started at bar 1
        /// with no gaps.
        /// </summary>
        private List<PermNorneBex> data = new List<PermNorneBex>();
		public PermSto(int m, int l)
        {
	        multiplier = m;
	        length = l;
        }

		/// <summary>
		/// Keeps one record per bar number: the same number overwrites the last record, a higher
		/// one appends, and a lower one discards the history and starts again from that bar.
		/// </summary>
		public bool loadData(float high, float low, float close, int barNum)
        {
			// Also, just in case external software screws up, we leave this in place. 
			if (barNum == 1 && data.Count < 1)
			{
				data.Add(new PermNorneBex(high, low, close, barNum));
				return true;
			}

			if (data[data.Count - 1].BarNum == barNum)
			{
				if (data[data.Count - 1].High != high)
					data[data.Count - 1].High = high;
				if (data[data.Count - 1].Low != low)
					data[data.Count - 1].Low = low;
				if (data[data.Count - 1].Close != close)
					data[data.Count - 1].Close = close;
				return true;
			}

			if (data[data.Count - 1].BarNum < barNum)
			{
				data.Add(new PermNorneBex(high, low, close, barNum));
				return true;
			}

			if (data[data.Count - 1].BarNum > barNum)
			{
				data = new List<PermNorneBex>();
				data.Add(new PermNorneBex(high, low, close, barNum));
				return true;
			}
			return false;
        }

        /// <summary>
        /// Returns true once the warm-up is over; PermK and PermD are updated on every call, even
        /// when it returns false.
        /// </summary>
        public bool kperm(float high, float low, float close, int barNum) // KTM
        {
	        int i = 0;
	        // With the defaults at bar 5 this is 4 and the loop scans all five records; from bar
	        // 27 on it scans the last 27.
	        int indMax = Math.Min(multiplier * length, barNum)-1; // and which bar we are looking up at.. (-1) is to set a starting pt'
			
	        // Seeded from the current bar, then widened by the loop, which also includes the
	        // current record.
	        double lowest = low; double highest = high;
			if (lowest <= 0) lowest =  float.MinValue;
			if (highest <=0) highest =  float.MinValue;
			if (close <= 0) close =  float.MinValue;
			i = data.Count-1-indMax;
			for (i = data.Count-1-indMax; i <= data.Count - 1; i++)
			{
				if (data[i].Low < lowest)
					lowest = data[i].Low;
				if (data[i].High > highest)
					highest = data[i].High;
			}

			// Normal PermF code 
	        double theDiff = highest - lowest;
	        // Position of the close in the window's range, from 0 at the lowest low to 100 at the
	        // highest high; with a high of 110, a low of 100 and a close of 105 it gives 50. The
	        // 0.01 floor keeps a flat window from dividing by zero.
	        double kci = ForceFloatRange((100.0 * (close - lowest)) / Math.Max(theDiff, .01));
	        double tripDev = kci;	double twiceTrippedDev = tripDev;
	        // Kept per bar so that later bars can read this raw value back as their lagged inputs.
	        data[barNum - 1].KTM = (float) kci;
			
	        // With multiplier 3 at bar 7, the blend averages the raw values stored at indexes 6, 3
	        // and 0; below that, both lines equal the raw value.
	        if (barNum > multiplier*2)
	        {
				int indOfKCItoUse = barNum - 1 - multiplier;
				int indOfKCI96 = barNum - 1 - multiplier*2;
				tripDev = ForceFloatRange((kci + data[indOfKCItoUse].KTM + data[indOfKCI96].KTM) / 3.0);
				// The slower line averages the new fast value with the fast values stored at the
				// same two lags.
				twiceTrippedDev = ForceFloatRange((tripDev + data[indOfKCItoUse].TDF + data[indOfKCI96].TDF) / 3.0);
	        }

	        // Stored before the averaging loop, because that loop starts at the current bar's
	        // record.
	        data[data.Count - 1].TDF = (float) tripDev;
	        data[data.Count - 1].TDS = (float) twiceTrippedDev;
			// Do the smoothed AVG calcs
			double avgDS=0; double avgDF=0;
			int avgWindow = 0;
			// With the defaults this is min(9, 6) = 6 bars; before that many bars exist both
			// averages stay 0.
			avgWindow = Math.Min(length, 2 * multiplier);
			if (barNum >= avgWindow)
			{
				// Walks back from the current record, so at bar 10 with a window of 6 it sums
				// indexes 9 down to 4.
				for (int ind = barNum-1; ind > barNum-1-avgWindow; ind--)
				{
					avgDS += ForceFloatRange(data[ind].TDS);
					avgDF += ForceFloatRange(data[ind].TDF);
				}
				avgDS /= avgWindow;
				avgDF /= avgWindow;
			}
	        data[data.Count - 1].High = high;
	        data[data.Count - 1].Low = low;
			// K is the averaged fast line and D the averaged slow line.
			permK = (float) avgDF;
			permD = (float) avgDS;
			
			if (barNum > multiplier*length)
				return true; // was 26, trap this when it is still spinning and outputting useless info 
			else 
				return false;
			
        }

		/// <summary>
		/// Clamps a value into the range a float can hold, so the later casts to float cannot
		/// overflow; 0 is returned unchanged.
		/// </summary>
		private double ForceFloatRange(double val)
        {
			if (val > 0)
			{
				val = Math.Min(val, float.MaxValue); // upper
				val = Math.Max(val, float.MinValue); // lower
			}
			else if (val < 0)
			{
				val = Math.Max(val, float.MinValue); // lower
				val = Math.Min(val, float.MaxValue); // upper
			}
			return val;
		}
	}
	#endregion

	#region PermF v99 second version using blended KTs and TDSandF
	/// <summary>
	/// One bar's prices plus the intermediate values kperm stores and reads back on later bars.
	/// </summary>
	internal class PermNorneBex
	{
        public double High;
        public double Low;
        public double Close;
        public double TDF;
        public double TDS;
        public double avgDS;
        public double avgDF;
        public float KTM;
        public int BarNum;
        public int prevCode;

        public PermNorneBex(float high, float low, float close, int barNum)
        {
	        this.High = high;
	        this.Low = low;
	        this.Close = close;
	        this.BarNum = barNum;
			this.prevCode = 0;
        }
    }
	#endregion // PermF unit
}
#endregion // Namespace DalriRex

#region NinjaScript generated code. Neither change nor remove.

namespace NinjaTrader.NinjaScript.Indicators
{
	public partial class Indicator : NinjaTrader.Gui.NinjaScript.IndicatorRenderBase
	{
		private BrivovikStatware.BrivovikPermSto[] cacheBrivovikPermSto;
		public BrivovikStatware.BrivovikPermSto BrivovikPermSto(int multiplier, int length, int overBought, int overSold)
		{
			return BrivovikPermSto(Input, multiplier, length, overBought, overSold);
		}

		/// <summary>
		/// Reuses a cached instance whose four parameters and input series all match; otherwise a
		/// new one is created with those settings and cached.
		/// </summary>
		public BrivovikStatware.BrivovikPermSto BrivovikPermSto(ISeries<double> input, int multiplier, int length, int overBought, int overSold)
		{
			if (cacheBrivovikPermSto != null)
				for (int idx = 0; idx < cacheBrivovikPermSto.Length; idx++)
					if (cacheBrivovikPermSto[idx] != null && cacheBrivovikPermSto[idx].Multiplier == multiplier && cacheBrivovikPermSto[idx].Length == length && cacheBrivovikPermSto[idx].OverBought == overBought && cacheBrivovikPermSto[idx].OverSold == overSold && cacheBrivovikPermSto[idx].EqualsInput(input))
						return cacheBrivovikPermSto[idx];
			return CacheIndicator<BrivovikStatware.BrivovikPermSto>(new BrivovikStatware.BrivovikPermSto(){ Multiplier = multiplier, Length = length, OverBought = overBought, OverSold = overSold }, input, ref cacheBrivovikPermSto);
		}
	}
}

#endregion
