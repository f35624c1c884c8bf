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
using DrataRex;
// Added to match NT code 
using System.IO;
using System.Runtime.InteropServices;
using System.Linq;
namespace NinjaTrader.NinjaScript.Indicators.BrivovikStatware
{
	public class BrivovikPermFunc_V99 : Indicator
	{
		
		#region variables
		// User-exposed variables 
		private int multiplier = 3;
		private int length = 9;
		private int prevBarNum =-1;
		
		// Put the variables here  that are being put as properties
		private int overBought = 85;
		private int overSold = 15;
		private int percDiff = 2;
		private bool DEBUG = false;
		private float DLLid; // Not currently used
		
		private DrataRex.PermFunctionV95 mPERMF;
		private Series<double> PermValues;
		#endregion

		protected override void OnStateChange()
		{
			
			if (State == State.SetDefaults)
			{
				Description									= "Brivovik Permission Stochastic Function v9.9.1";
				Name										= "KPermFunc";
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
				AddPlot(new Stroke(Brushes.Blue), PlotStyle.Line, "PLong");
				AddPlot(new Stroke(Brushes.Red), PlotStyle.Line, "PShort");
				
			}
			else if (State == State.DataLoaded)
			{
				// Parameters are read once here, so changing them takes effect only after the
				// indicator reloads.
				mPERMF = new DrataRex.PermFunctionV95(multiplier,length,overBought,overSold,percDiff);
				// This keeps the raw code for each bar so that OutputSignals can print it.
				PermValues = new Series<double>(this);
				
				// February 24,2023 
				//  Modifications to support customer user per Dec. 2022 contract	
				VendorLicense("BrivovikAndCompany", "BrivovikStatware",  "www.vendor.example","support@vendor.example", null);
			}
		}


		protected override void OnBarUpdate()
		{			
 // loadData must run first, because permls96C reads the current bar from the stored list by its
 // 1-based number.
 mPERMF.loadData((float)High[0],(float)Low[0],(float)Close[0],CurrentBar+1);
			int retval = mPERMF.permls96C(CurrentBar+1);
			int currentBar = CurrentBar+1;
			PermValues[0] = retval;
			// The prevBarNum test writes each bar to the file at most once, even if this method
			// runs again for the same bar.
			if (DEBUG == true &&  currentBar > 1 && currentBar > prevBarNum)
				this.OutputSignals(currentBar - 1);
			
			// Codes 1 and 2 both give long permission.
			if (retval > 0)
			{
				PLong[0] = 1;
				PShort[0] = 0;
				BackBrush = Brushes.LightBlue;
			}
			else if (retval < 0 && retval != -42)
			{
				// This branch is reached for -1 and -2; the warm-up value -42 gives no permission.
				PLong[0] = 0;
				PShort[0] = 1;
				BackBrush = Brushes.Pink;
			}
			else if (retval == 0 || retval == -42)
			{
				// This runs when the code is 0 or in the warm-up, and BackBrush is not set here.
				PLong[0] = 0;
				PShort[0] = 0;
			}

			// Track what bar it was on...It fires on tick and has to ignore it after bar is calculated
			prevBarNum = currentBar;
		}

		private void OutputSignals(int barNum)
		{
			string csvText = "";
			string filePath = @"C:\NT_PermF_V94D_Signals_";
			filePath = filePath + Instrument.FullName + "_"+BarsPeriod.Value+"_"+BarsPeriod.BarsPeriodType+".csv";
			
			// The header goes in only with the first row, for bar 1. The file is appended to, so
			// each run adds its rows, and another header, after any earlier ones.
			if (barNum == 1)
				csvText = "barNum,open,high,low,close,Perm\r\n";
			// The row is for the previous bar, index 1, which matches the barNum passed in.
			csvText = csvText+barNum+","+Open[1]+","+High[1]+","+Low[1]+","+Close[1]+","+PermValues[1]+"\r\n";
			File.AppendAllText(filePath,csvText);
			
		}		
		
		#region Properties
		[Browsable(false)]
		[XmlIgnore]
		public Series<double> PLong
		{
			get { return Values[0]; }
		}

		[Browsable(false)]
		[XmlIgnore]
		public Series<double> PShort
		{
			get { return Values[1]; }
		}
		
		[NinjaScriptProperty]
		[Category("Parameters")]
		[Description("")]
		public int Multiplier
		{ 
			get { return multiplier; }
			// The value is kept at 1 or more so that multiplier*length and the averaging window
			// never reach zero.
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

		/// <summary>
		/// No range is enforced on the thresholds or the proximity factor.
		/// </summary>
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

		[NinjaScriptProperty]
		[Category("Parameters")]
		[Description("")]
		public int ProximityFactor
		{ 
			get { return percDiff; }
			set { percDiff = value; }
		}

		#endregion
	}
}


//*****************************************************************
// Extension Blocks to handle PermF in C#
//   Original was in C++ and called from Ninja
//   As of February 2023 now it is internal
//*****************************************************************

#region Brivovik Permission Function Stochastic classes
namespace DrataRex
{
	#region PermF v99 second version using blended KTs and TDSandF
	/// <summary>
	/// This holds the bar history for one instance plus the code rules. Every version of the rules
	/// writes the same per-bar fields with its own formulas, so the versions overwrite each other's
	/// stored values.
	/// </summary>
	internal class PermFunctionV95
	{
		private const int BULL = 1;
		private const int BEAR = -1;
		private const int TMBULL = 1;
		private const int TMFASTBULL = 2;
		private const int TMUP = 3;
		/// <summary>
		/// TMBULLFAST equals TMUP and TMDOWNFAST equals TMDOWN, so a caller cannot tell those pairs
		/// apart.
		/// </summary>
		private const int TMBULLFAST = 3;
		private const int TMUPTICK = 4;
		private const int TMBEAR = -1;
		private const int TMFASTBEAR = -2;
		private const int TMDOWN = -3;
		private const int TMDOWNFAST = -3;
		private const int TMDOWNTICK = -4;

        private int multiplier;
        private int length;
        private int prevCode;
		private int OverBought;
		private int OverSold;
		private int ProximityFactor;
        private List<PermNorneBex> data = new List<PermNorneBex>();
		
		public PermFunctionV95(int m, int l, int OB, int OS, int PF)
        {
	        multiplier = m;
	        length = l;
			OverBought = OB;
			OverSold = OS;
			ProximityFactor = PF;
			prevCode = 0;

        }

		public bool loadData(float high, float low, float close, int barNum)
        {
			// The first call on an empty list must carry bar 1, because every later branch reads
			// the last stored bar.
			if (barNum == 1 && data.Count < 1)
			{
				data.Add(new PermNorneBex(high, low, close, barNum));
				return true;
			}

			// The same bar number again is an intrabar update, so the last bar is overwritten
			// rather than a new one added.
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

			// A lower number means the series started over, so the history is dropped and begins
			// again from this bar.
			if (data[data.Count - 1].BarNum > barNum)
			{
				data = new List<PermNorneBex>();
				data.Add(new PermNorneBex(high, low, close, barNum));
				return true;
			}
			return false;
        }

        /// <summary>
        /// This is an older rule set with fixed thresholds of 85, 15 and 2 and a warm-up of 45
        /// bars; the constructor's levels are not read here. Indices count from the end of the
        /// list, so the current bar must already be loaded.
        /// </summary>
        public int permls(float high, float low, float close, int barNum)
		{
			int i = 0;
			int indLastBar = data.Count - 2; // since we are now on the 'new' one
			int indPrev2 = data.Count - 3;
			int indPrev3 = data.Count - 4;// helps to have an x-2/1/0 look for labeling
			int indMax = Math.Min(multiplier * length, barNum)-1; // and which bar we are looking up at.. (-1) is to set a starting pt
			
			
			
			// removed 0 to see which shows 0 as perm output instead of -10 for output....after 0 clipped to FLT_MIN
			double lowest = low; if (lowest <= 0) lowest = float.MinValue;
			double highest = high; if (highest <= 0) highest = float.MinValue;
			if (close <= 0) close = float.MinValue;

			for (i = data.Count-1-indMax; i <= data.Count - 1; i++)
			{
				if (data[i].Low < lowest)
					lowest = data[i].Low;
				if (data[i].High > highest)
					highest = data[i].High;
			}
			double theDiff = highest - lowest;
			double unSmoothed = ForceFloatRange((100.0 * (close - lowest)) / Math.Max(theDiff, .01));
			double tripDev = unSmoothed;
			double twiceTrippedDev = tripDev;

			// This needs the bar multiplier back, at index Count-1-multiplier. The fast line is
			// the mean of the raw value and that bar's fast value. The slow line weights that
			// bar's slow value four times: (4*TDS + raw + TDF)/6.
			if (barNum > multiplier)
            {
				int indLookBack = data.Count-1-multiplier;
				tripDev = ForceFloatRange((unSmoothed + data[indLookBack].TDF) / 2.0);
				twiceTrippedDev = ForceFloatRange((data[indLookBack].TDS * 4 + unSmoothed + data[indLookBack].TDF) / 6);
			}

			float twiceTrippedDevSmoothed = (float)twiceTrippedDev;
			float tripDevSmoothed = (float)tripDev;
			// This applies weights 1, 2, 2, 1 over this bar and the three before it, divided by 6,
			// so it needs four bars. Values 60, 50, 40 and 30 give (60+180+30)/6 = 45.
			if (barNum > 3)
			{
				twiceTrippedDevSmoothed = (float)ForceFloatRange((twiceTrippedDev + 2 * (data[indLastBar].TDS + data[indPrev2].TDS) + data[indPrev3].TDS) / 6.0);
				tripDevSmoothed = (float)ForceFloatRange((tripDev + 2 * (data[indLastBar].TDF + data[indPrev2].TDF) + data[indPrev3].TDF) / 6.0);
			}

			data[data.Count - 1].High = high;
			data[data.Count - 1].Low = low;
			data[data.Count - 1].TDF = (float)tripDev;
			data[data.Count - 1].TDS = (float)twiceTrippedDev;

			// The rules are tried in order and the first match wins. With no match, 0 is returned.
			if (barNum < 45)
				return -42;

			if (tripDevSmoothed > 85 && twiceTrippedDevSmoothed > 85 && Math.Abs(tripDevSmoothed - twiceTrippedDevSmoothed) < 2)
				return BULL; // Overbought
			if (twiceTrippedDevSmoothed < 15 && (tripDevSmoothed - twiceTrippedDevSmoothed) > 2)
				return BULL;
			if (tripDevSmoothed >= 15 && tripDevSmoothed >= twiceTrippedDevSmoothed)
				return BULL;
			if (tripDevSmoothed < 15 && twiceTrippedDevSmoothed < 15 && Math.Abs(tripDevSmoothed - twiceTrippedDevSmoothed) < 2)
				return BEAR; // Oversold
			if (twiceTrippedDevSmoothed > 85 && (twiceTrippedDevSmoothed - tripDevSmoothed) > 2)
				return BEAR;
			if (twiceTrippedDevSmoothed <= 85 && twiceTrippedDevSmoothed >= tripDevSmoothed)
				return BEAR;

			return 0;
		}

        #region newer routines
        /// <summary>
        /// Thresholds and proximity come from the constructor. When no rule matches, this falls
        /// back to the code stored on the previous bar.
        /// </summary>
        public int permls96A(int barNum) // KTM
        {
			// this version follows the Feb 2021 Statware version of the PermF analysis
			// returns -42 until (Multiplier * Length) bars have been reached
	        int i = 0;
	        int indLastBar = data.Count - 2, indPrev2 = data.Count - 3, indPrev3 = data.Count - 4;
	        int indInc = barNum - 1; // since we are now loading from the point of now (last is current)
	        int indMax = Math.Min(multiplier * length, barNum)-1; // and which bar we are looking up at.. (-1) is to set a starting pt
			
	        double lowest = data[indInc].Low; double highest = data[indInc].High;
			if (lowest <= 0) lowest =  float.MinValue;
			if (highest <=0) highest =  float.MinValue;
			if (data[indInc].Close <= 0) data[indInc].Close =  float.MinValue;

			i = data.Count-1-indMax;
			for ( i = data.Count-1-indMax; i <= data.Count - 1; i++)
			{
				if (data[i].Low < lowest)
					lowest = data[i].Low;
				if (data[i].High > highest)
					highest = data[i].High;
			}

			// Normal PermF code 
	        double theDiff = highest - lowest;
	        double kci = ForceFloatRange((100.0 * (data[indInc].Close - lowest)) / Math.Max(theDiff, .01));
	        double tripDev = kci;	double twiceTrippedDev = tripDev;
	        if (barNum > multiplier)
            {
				int indLookBack = data.Count-1-multiplier;
				tripDev = ForceFloatRange((kci + data[indLookBack].TDF) / 2.0);
				twiceTrippedDev = ForceFloatRange((data[indLookBack].TDS * 4 + kci + data[indLookBack].TDF) / 6);
	        }

	        double twiceTrippedDevSmoothed = twiceTrippedDev;
	        double tripDevSmoothed = tripDev;
	        if (barNum > 3)
	        {
				twiceTrippedDevSmoothed = ForceFloatRange((twiceTrippedDev + 2 * (data[indLastBar].TDS + data[indPrev2].TDS) + data[indPrev3].TDS) / 6.0);
				tripDevSmoothed = ForceFloatRange((tripDev + 2 * (data[indLastBar].TDF + data[indPrev2].TDF) + data[indPrev3].TDF) / 6.0);
	        }
			
	        data[indInc].TDF = tripDev;
	        data[indInc].TDS = twiceTrippedDev;
	        data[indInc].avgDS = twiceTrippedDevSmoothed;
	        data[indInc].avgDF = tripDevSmoothed;

			if (barNum < multiplier * length)
				return -42;

			// Every fast-above-slow pair at or below OverBought stops here, so the next test is
			// reached only above OverBought.
			if (tripDevSmoothed > twiceTrippedDevSmoothed && tripDevSmoothed <= OverBought) // Crossing above or in BULLish territory
			{
				prevCode = TMBULL;
				data[indInc].prevCode = prevCode;
				return TMBULL;
			}
			if (tripDevSmoothed > twiceTrippedDevSmoothed && tripDevSmoothed - twiceTrippedDevSmoothed >= ProximityFactor) // Crossing above and greater than ProximityFactor
			{
				prevCode = TMFASTBULL;
				data[indInc].prevCode = prevCode;
				return TMFASTBULL;
			}

			if (tripDevSmoothed <= twiceTrippedDevSmoothed && Math.Abs(tripDevSmoothed - twiceTrippedDevSmoothed) < ProximityFactor && twiceTrippedDevSmoothed < OverSold && tripDevSmoothed < OverSold)
			{
				prevCode = TMUP;
				data[indInc].prevCode = prevCode;
				return TMUP; // Converging in BEARish 
			}
			if (tripDevSmoothed == twiceTrippedDevSmoothed && data[indLastBar].avgDF < data[indLastBar].avgDS)
			{
				prevCode = TMUPTICK;
				data[indInc].prevCode = prevCode;
				return TMUPTICK;	// Crossing without a PermF tick and rolling down
			}
			if (tripDevSmoothed < twiceTrippedDevSmoothed && tripDevSmoothed >= OverSold) // Crossing downward or in BEARish
			{
				prevCode = TMBEAR;
				data[indInc].prevCode = prevCode;
				return TMBEAR;
			}
			if (tripDevSmoothed < twiceTrippedDevSmoothed && twiceTrippedDevSmoothed - tripDevSmoothed >= ProximityFactor) // Crossing downward greater than clearance
			{
				prevCode = TMFASTBEAR;
				data[indInc].prevCode = prevCode;
				return TMFASTBEAR;
			}
			if (tripDevSmoothed >= twiceTrippedDevSmoothed  && Math.Abs(tripDevSmoothed - twiceTrippedDevSmoothed) < ProximityFactor && twiceTrippedDevSmoothed > OverBought && tripDevSmoothed > OverBought)
			 //Converging in BULLish
			{
				prevCode = TMDOWN;
				data[indInc].prevCode = prevCode;
				return TMDOWN;
			}
			if (tripDevSmoothed == twiceTrippedDevSmoothed && data[indLastBar].avgDF > data[indLastBar].avgDS)
			{
				prevCode = TMDOWNTICK;
				data[indInc].prevCode = prevCode;
				return TMDOWNTICK; // Crossing without a PermF tic and rolling up
			}

			data[indInc].prevCode = data[barNum-2].prevCode;
			return data[barNum-2].prevCode;

        }

        // This routine calculates the PermF code comparing the type of PermF crossings of interest
        // that a TA or SW analyst might be interested in.
		// Added February, 2023
        public int permls96B(int barNum) // KTM
        {
			// this version is following the July 15, 2021 update to healthcheck HAL_10
			// This version keeps the last code and returns it when no crossing applies
			int i = 0;
			int indLastBar = data.Count - 2, indPrev2 = data.Count - 3, indPrev3 = data.Count - 4;
			int indInc = barNum - 1; // since we are now loading from the point of now (last is current)
			int indMax = Math.Min(multiplier * length, barNum)-1; // and which bar we are looking up at.. (-1) is to set a starting pt
			
			double lowest = data[indInc].Low; double highest = data[indInc].High;
			if (lowest <= 0) lowest =  float.MinValue;
			if (highest <=0) highest =  float.MinValue;
			if (data[indInc].Close <= 0) data[indInc].Close =  float.MinValue;
				
				i = data.Count-1-indMax;
				for ( i = data.Count-1-indMax; i <= data.Count - 1; i++)
				{
					if (data[i].Low < lowest)
						lowest = data[i].Low;
					if (data[i].High > highest)
						highest = data[i].High;
				}

			// Normal PermF code 
			double theDiff = highest - lowest;
			double kci = ForceFloatRange((100.0 * (data[indInc].Close - lowest)) / Math.Max(theDiff, .01));
			double tripDev = kci;	double twiceTrippedDev = tripDev;
			if (barNum > multiplier)
			{
				int indLookBack = data.Count-1-multiplier;
				tripDev = ForceFloatRange((kci + data[indLookBack].TDF) / 2.0);
				twiceTrippedDev = ForceFloatRange((data[indLookBack].TDS * 4 + kci + data[indLookBack].TDF) / 6);
			}

			double twiceTrippedDevSmoothed = twiceTrippedDev;
			double tripDevSmoothed = tripDev;

			if (barNum > 3)
			{
				twiceTrippedDevSmoothed = ForceFloatRange((twiceTrippedDev + 2 * (data[indLastBar].TDS + data[indPrev2].TDS) + data[indPrev3].TDS) / 6.0);
				tripDevSmoothed = ForceFloatRange((tripDev + 2 * (data[indLastBar].TDF + data[indPrev2].TDF) + data[indPrev3].TDF) / 6.0);
			}
			
			data[indInc].TDF = tripDev;
			data[indInc].TDS = twiceTrippedDev;
			data[indInc].avgDS = twiceTrippedDevSmoothed;
			data[indInc].avgDF = tripDevSmoothed;

			if (barNum < multiplier * length)
				return -42;

			if (tripDevSmoothed > twiceTrippedDevSmoothed && tripDevSmoothed >= OverSold) // Crossing above or in BULLish territory
			{
				prevCode = TMBULL;
				return TMBULL;
			}
			if (tripDevSmoothed > twiceTrippedDevSmoothed && tripDevSmoothed - twiceTrippedDevSmoothed >= ProximityFactor) // Crossing above and greater than ProximityFactor
			{
				prevCode = TMFASTBULL;
				return TMFASTBULL;
			}

			if (tripDevSmoothed <= twiceTrippedDevSmoothed && Math.Abs(tripDevSmoothed - twiceTrippedDevSmoothed) < ProximityFactor && twiceTrippedDevSmoothed < OverSold && tripDevSmoothed < OverSold)
			{
				prevCode = TMDOWNFAST;
				return TMDOWNFAST; // Converging in BEARish 
			}
			if (tripDevSmoothed == twiceTrippedDevSmoothed && data[indLastBar].avgDF < data[indLastBar].avgDS)
			{
				prevCode = TMDOWNTICK;
				return TMDOWNTICK;	// Crossing without a PermF tick and rolling down
			}
			if (tripDevSmoothed < twiceTrippedDevSmoothed && tripDevSmoothed <= OverBought) // Crossing downward or in BEARish
			{
				prevCode = TMBEAR;
				return TMBEAR;
			}
			if (tripDevSmoothed < twiceTrippedDevSmoothed && twiceTrippedDevSmoothed - tripDevSmoothed >= ProximityFactor) // Crossing downward greater than clearance
			{
				prevCode = TMFASTBEAR;
				return TMFASTBEAR;
			}
			if (Math.Abs(tripDevSmoothed - twiceTrippedDevSmoothed) < ProximityFactor && twiceTrippedDevSmoothed > OverBought && tripDevSmoothed > OverBought)
			 //Converging in BULLish
			{
				prevCode = TMBULLFAST;
				return TMBULLFAST;	
			}
			if (tripDevSmoothed == twiceTrippedDevSmoothed && data[indLastBar].avgDF > data[indLastBar].avgDS)
			{
				prevCode = TMUPTICK;
				return TMUPTICK; // Crossing without a PermF tic and rolling up
			}

			// prevCode is the last code returned by this instance, not a value stored per bar.
			return prevCode;
        }


        // This routine calculates the PermF code comparing the type of Stochastic crossings of
        // of interest to the KTM and the PermF signal..uses code 1/2/0 approach
        //
		// Modified February 24, 2023
        public int permls96C(int barNum) // KTM
        {
			int i = 0;
			// List index barNum-1 holds bar barNum only because loadData appends bars in unbroken
			// order from 1.
			int indInc = barNum - 1; // since we are now loading from the point of now (last is current)
			// The window covers min(multiplier*length, barNum) bars ending at the current one.
			int indMax = Math.Min(multiplier * length, barNum)-1; // and which bar we are looking up at.. (-1) is to set a starting pt'

			double lowest = data[indInc].Low; double highest = data[indInc].High;
			// Non-positive prices are replaced by float.MinValue, the most negative float, before
			// the high/low scan.
			if (lowest <= 0) lowest =  float.MinValue;
			if (highest <=0) highest =  float.MinValue;
			if (data[indInc].Close <= 0) data[indInc].Close =  float.MinValue;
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
			// This is the raw stochastic: where the close sits in the window range, 0 at the low
			// and 100 at the high. High 110, low 100 and close 105 give 50. A flat range is
			// divided by 0.01 instead of zero.
			double kci = ForceFloatRange((100.0 * (data[indInc].Close - lowest)) / Math.Max(theDiff, .01));
			double tripDev = kci;	double twiceTrippedDev = tripDev;
			// KTM keeps this bar's raw value so that later bars, multiplier and 2*multiplier bars
			// ahead, can average it back in.
			data[indInc].KTM = (float) kci;
			
			// Both lookbacks need index barNum-1-2*multiplier to be zero or more, hence the strict
			// test. Example, multiplier 3 at bar 10: the raw values of bars 10, 7 and 4 are
			// averaged into the fast line, and the slow line averages that result with the stored
			// fast values of bars 7 and 4.
			if (barNum > multiplier*2)
			{
				int indOfKCItoUse = barNum - 1 - multiplier;
				int indOfKCI96 = barNum - 1 - multiplier*2;
				tripDev = ForceFloatRange((kci + data[indOfKCItoUse].KTM + data[indOfKCI96].KTM) / 3.0);
				twiceTrippedDev = ForceFloatRange((tripDev + data[indOfKCItoUse].TDF + data[indOfKCI96].TDF) / 3.0);
			}
			// These are stored before the averaging loop below, because that loop starts at this
			// bar and reads these fields.
			data[data.Count - 1].TDF = (float) tripDev;
			data[data.Count - 1].TDS = (float) twiceTrippedDev;

			// Do the smoothed AVG calcs
			double avgDS=0; double avgDF=0;
			int avgWindow = 0;
			// The averaging window is the shorter of length and twice multiplier, so 9 and 3 give
			// 6 bars with the current one included. Both setters keep it at 1 or more, so the
			// division never hits zero. Until that many bars exist, both averages stay 0.
			avgWindow = Math.Min(length, 2 * multiplier);
			if (barNum >= avgWindow)
			{
				for (int ind = barNum-1; ind > barNum-1-avgWindow; ind--)
				{
					avgDS += ForceFloatRange(data[ind].TDS);
					avgDF += ForceFloatRange(data[ind].TDF);
				}
				avgDS /= avgWindow;
				avgDF /= avgWindow;
			}
			data[data.Count - 1].avgDF = (float) avgDF;
			data[data.Count - 1].avgDS = (float) avgDS;

			// This is the warm-up. It returns -42 until multiplier*length bars are loaded, which
			// is 27 with the defaults, and the first code is given on that bar itself.
			if (barNum < multiplier*length)
				return -42;

			// Update on Statware opposite
			if (avgDF > OverBought && avgDS > OverBought && Math.Abs(avgDF - avgDS) <= ProximityFactor)
			{
				prevCode = 1;
				data[indInc].prevCode = prevCode;
				return 1; // Overbought
				
			}
			
			if (avgDF < OverSold && avgDS < OverSold && Math.Abs(avgDF - avgDS) <= ProximityFactor)
			{
				prevCode = -1;
				data[indInc].prevCode = prevCode;
				return -1; // Oversold
			}
			
			if (avgDF > avgDS)
			{
				prevCode = 2;
				data[indInc].prevCode = prevCode;
				return 2; // still in must be last
			}
			
			if (avgDF < avgDS)
			{
				prevCode = -2;
				data[indInc].prevCode = prevCode;
				return -2; // still in must be last
			}
			
			// This is reached only when the two averages are equal, and the previous bar's code is
			// carried forward; the first bar has no previous code, so it carries 0.
			data[indInc].prevCode = barNum > 1 ? data[barNum-2].prevCode : 0;
			return data[indInc].prevCode;
        }
        #endregion
		
		
		/// <summary>
		/// This clamps into the float range so that values cast to float never become infinity.
		/// Zero and NaN pass through unchanged.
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
	
	
/// <summary>
/// This holds one bar's prices plus the intermediate values that the calculations store for later
/// bars to read back.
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
	#endregion // PermF function
}
#endregion // Namespace DrataRex

#region NinjaScript generated code. Neither change nor remove.

namespace NinjaTrader.NinjaScript.Indicators
{
	public partial class Indicator : NinjaTrader.Gui.NinjaScript.IndicatorRenderBase
	{
		private BrivovikStatware.BrivovikPermFunc_V99[] cacheBrivovikPermFunc_V99;
		public BrivovikStatware.BrivovikPermFunc_V99 BrivovikPermFunc_V99(int multiplier, int length, int overBought, int overSold, int proximityFactor)
		{
			return BrivovikPermFunc_V99(Input, multiplier, length, overBought, overSold, proximityFactor);
		}

		public BrivovikStatware.BrivovikPermFunc_V99 BrivovikPermFunc_V99(ISeries<double> input, int multiplier, int length, int overBought, int overSold, int proximityFactor)
		{
			if (cacheBrivovikPermFunc_V99 != null)
				for (int idx = 0; idx < cacheBrivovikPermFunc_V99.Length; idx++)
					if (cacheBrivovikPermFunc_V99[idx] != null && cacheBrivovikPermFunc_V99[idx].Multiplier == multiplier && cacheBrivovikPermFunc_V99[idx].Length == length && cacheBrivovikPermFunc_V99[idx].OverBought == overBought && cacheBrivovikPermFunc_V99[idx].OverSold == overSold && cacheBrivovikPermFunc_V99[idx].ProximityFactor == proximityFactor && cacheBrivovikPermFunc_V99[idx].EqualsInput(input))
						return cacheBrivovikPermFunc_V99[idx];
			return CacheIndicator<BrivovikStatware.BrivovikPermFunc_V99>(new BrivovikStatware.BrivovikPermFunc_V99(){ Multiplier = multiplier, Length = length, OverBought = overBought, OverSold = overSold, ProximityFactor = proximityFactor }, input, ref cacheBrivovikPermFunc_V99);
		}
	}
}

#endregion
