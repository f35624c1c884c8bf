/*
 * Plots four reversal levels for each closed bar from a RevAmounts bar history. Each bar's OHLC
 * values are appended, krev computes that bar's statistics, and getVal turns them into a level:
 * atr3 plus dtr3 times a deviation. The deviation is 0 for Warn, then Dev1, Dev2 and Dev3 for the
 * other three. Nothing is plotted until more than NumBars bars exist. The current bar's trd3 is
 * capped against the previous bar's atr3, and krev reads that capped value for later bars. When
 * DEBUG is set, the previous bar's values are appended to a CSV file.
 */
#region Using declarations
using System;
using System.ComponentModel;     // Needed for Description Attribute
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using NinjaTrader.Data;
using NinjaTrader.Gui;
using REVSExt;
#endregion

namespace NinjaTrader.NinjaScript.Indicators.BrivovikStatware
{
	/// <summary>
	/// Indicator calculates the confirmed Reversal Amounts
	/// </summary>
	public class BrivovikRevAmounts_V99 : Indicator
	{
		/// <summary>
		/// Lookback handed to RevAmounts; it is also the number of bars that must pass before any
		/// level is plotted.
		/// </summary>
		private int barsBack = 30;       // Default number of bars
		private double dev1 = 1;          // Inner Repulsion area
		private double dev2 = 2.2;        // Non-Repulsive area
		private double dev3 = 3.6;        // Warning Area

		private string uid = " ";
		private bool DEBUG = false;

		/// <summary>
		/// 1-based number of the last bar handled, so each bar's debug row is written only once.
		/// </summary>
		private int prevBarNum = -1;
		private float warn = 0;
		private float r1 = 0;
		private float r2 = 0;
		private float r3 = 0;

		/// <summary>
		/// Largest allowed ratio of a bar's trd3 to the previous bar's atr3.
		/// </summary>
		private double GapDistanceMultiplier = 1.75;
		private float DLLid = 0;
		private bool init = false;

		// Variables for capturing Rev Values
		private Series<double> WarnValues;
		private Series<double> R1Values;
		private Series<double> R2Values;
		private Series<double> R3Values;

		/// <summary>
		/// Bar history for this instance; as long as bars arrive in order, mRA.data[CurrentBar] is
		/// this bar's entry.
		/// </summary>
		private RevAmounts mRA;

		protected override void OnStateChange()
		{
			if (State == State.SetDefaults)
			{
				Description					= @"Brivovik Reversal Amounts v9.9.1";
				Name						= "KRevAmounts";
				Calculate					= Calculate.OnBarClose;
				IsOverlay					= false;
				DisplayInDataBox			= true;
				DrawOnPricePanel			= true;
				DrawHorizontalGridLines		= true;
				DrawVerticalGridLines		= true;
				PaintPriceMarkers			= true;
				ScaleJustification 			= NinjaTrader.Gui.Chart.ScaleJustification.Right;
				//Disable this property if your indicator requires custom values that cumulate with each new market data event. 
				//See Help Guide for additional information.
				IsSuspendedWhileInactive	= true;
				AddPlot(new Stroke(System.Windows.Media.Brushes.DarkRed), PlotStyle.Line, "Warn");
				AddPlot(new Stroke(System.Windows.Media.Brushes.Blue), PlotStyle.Line, "Rev1");
				AddPlot(new Stroke(System.Windows.Media.Brushes.Blue), PlotStyle.Line, "Rev2");
				AddPlot(new Stroke(System.Windows.Media.Brushes.DarkBlue), PlotStyle.Line, "Rev3");
			}
			else if (State == State.Configure)
			{
				// Built in Configure, after NumBars has been applied, so the lookback matches the
				// property. Each Configure starts an empty history.
				mRA = new RevAmounts(barsBack, false);
				WarnValues = new Series<double>(this);
				R1Values = new Series<double>(this);
				R2Values = new Series<double>(this);
				R3Values = new Series<double>(this);

                // BrivovikCo Requires Vendor License
                VendorLicense("BrivovikAndCompany", "BrivovikStatware", "www.vendor.example", "support@vendor.example");
			}
		}

		/// <summary>
		/// Calculation of the indicator.
		/// </summary>
		protected override void OnBarUpdate()
		{
			// load bar data
			int ny = int.Parse(Time[0].ToString("yyyyMMdd"));
			// RevAmounts numbers bars from 1, so CurrentBar+1 is passed. A repeated bar number
			// updates the last entry instead of adding a new one.
			mRA.loadData((float)Open[0], (float)High[0], (float)Low[0], (float)Close[0], CurrentBar + 1, ny);
			mRA.krev(CurrentBar + 1);

			int n = CurrentBar + 1;
			// A deviation of 0 makes getVal return the bar's atr3 alone.
			warn = mRA.getVal(0, CurrentBar + 1);

			// With the default barsBack of 30, the first plotted bar is CurrentBar 30. This also
			// keeps CurrentBar-1 valid below. A warn value of -42 skips the bar.
			if (n > barsBack && warn != -42)
			{
				// Caps this bar's trd3, which krev uses in the mean and deviation of later bars.
				// E.g. a previous atr3 of 4 and a trd3 of 10 exceeds 4*1.75 = 7, so trd3 becomes
				// 7. The cap applies only when the previous atr3 is positive.
				if (mRA.data[CurrentBar].trd3 > mRA.data[CurrentBar - 1].atr3 * GapDistanceMultiplier && mRA.data[CurrentBar - 1].atr3 > 0)
				{
					mRA.data[CurrentBar].trd3 = mRA.data[CurrentBar - 1].atr3 * (float)GapDistanceMultiplier;
				}
				// Each level is atr3 plus dtr3 times its deviation; e.g. atr3 5, dtr3 2 and Dev2
				// 2.2 give a Rev2 of 9.4.
				r1 = mRA.getVal((float)dev1, CurrentBar + 1);
				r2 = mRA.getVal((float)dev2, CurrentBar + 1);
				r3 = mRA.getVal((float)dev3, CurrentBar + 1);
				this.Warn[0] = warn;
				this.Rev1[0] = r1;
				this.Rev2[0] = r2;
				this.Rev3[0] = r3;

				// Copies that OutputSignals reads back at index 1.
				WarnValues[0] = warn;
				R1Values[0] = r1;
				R2Values[0] = r2;
				R3Values[0] = r3;

				// n > prevBarNum holds only on the first call for a bar number, so a recalculated
				// bar adds no second row.
				if (DEBUG && n > 1 && n > prevBarNum) // second condition enforces sequential bar processing
				{
					// The row describes the previous bar, whose 1-based number is n-1.
					OutputSignals(n - 1);
				}
			}
			// Set on every call, including skipped bars, so the sequence check stays current.
			prevBarNum = n;
		} // end OnBarUpdate

		private void OutputSignals(int barNum)
		{
			string dataString = "";
			string filePath = @"C:\NT_Rev_V94D_Signals_";
			// One file per instrument and bar period; rows are appended to whatever the file
			// already holds.
			filePath = filePath + Instrument.FullName + "_" + BarsPeriod.Value + "_" + BarsPeriod.BarsPeriodType + ".csv";

			// The first debug call comes at n = barsBack+1, which passes barsBack here, so the
			// header goes in front of the first row.
			if (barNum == barsBack) // Nothing complete before barsBack
			{
				dataString = "barNum,open,high,low,close,Warn,Rev1,Rev2,Rev3\r\n";
			}

			// Every value uses index 1, the bar before the current one.
			dataString = dataString + barNum + "," + Open[1] + "," + High[1] + "," + Low[1] + "," + Close[1] + "," + WarnValues[1] + "," + R1Values[1] + "," + R2Values[1] + "," + R3Values[1] + "\r\n";
			System.IO.File.AppendAllText(filePath, dataString);
		}

		#region Properties

		[Browsable(false)]
		[XmlIgnore]
		public Series<double> Warn
		{
			// The four series return the plots in the order AddPlot added them.
			get { return Values[0]; }
		}

		[Browsable(false)]
		[XmlIgnore]
		public Series<double> Rev1
		{
			get { return Values[1]; }
		}

		[Browsable(false)]
		[XmlIgnore]
		public Series<double> Rev2
		{
			get { return Values[2]; }
		}

		[Browsable(false)]
		[XmlIgnore]
		public Series<double> Rev3
		{
			get { return Values[3]; }
		}

		/// <summary>
		/// Each Dev setter raises any value below 1 to 1, so 0.5 becomes 1.
		/// </summary>
		[NinjaScriptProperty]
		[Description("Standard Deviation of Risk1")]
		[Category("Parameters")]
		public double Dev1
		{ get { return dev1; } set { dev1 = Math.Max(1, value); } }

		[NinjaScriptProperty]
		[Description("Standard Deviation of Risk2")]
		[Category("Parameters")]
		public double Dev2
		{ get { return dev2; } set { dev2 = Math.Max(1, value); } }

		[NinjaScriptProperty]
		[Description("Standard Deviation of Risk3")]
		[Category("Parameters")]
		public double Dev3
		{ get { return dev3; } set { dev3 = Math.Max(1, value); } }

        // Track bars back
		[NinjaScriptProperty]
		[Description("Lookback bars")]
		[Category("Parameters")]
		public int NumBars
		{ get { return barsBack; } set { barsBack = Math.Max(1, value); } }
		#endregion
	} // end class
} // end namespace

#region NinjaScript generated code. Neither change nor remove.

namespace NinjaTrader.NinjaScript.Indicators
{
	public partial class Indicator : NinjaTrader.Gui.NinjaScript.IndicatorRenderBase
	{
		private BrivovikStatware.BrivovikRevAmounts_V99[] cacheBrivovikRevAmounts_V99;
		public BrivovikStatware.BrivovikRevAmounts_V99 BrivovikRevAmounts_V99(double dev1, double dev2, double dev3, int numBars)
		{
			return BrivovikRevAmounts_V99(Input, dev1, dev2, dev3, numBars);
		}

		public BrivovikStatware.BrivovikRevAmounts_V99 BrivovikRevAmounts_V99(ISeries<double> input, double dev1, double dev2, double dev3, int numBars)
		{
			// Reuses an instance only if all four parameters and the input match; otherwise
			// CacheIndicator creates one with these values.
			if (cacheBrivovikRevAmounts_V99 != null)
				for (int idx = 0; idx < cacheBrivovikRevAmounts_V99.Length; idx++)
					if (cacheBrivovikRevAmounts_V99[idx] != null && cacheBrivovikRevAmounts_V99[idx].Dev1 == dev1 && cacheBrivovikRevAmounts_V99[idx].Dev2 == dev2 && cacheBrivovikRevAmounts_V99[idx].Dev3 == dev3 && cacheBrivovikRevAmounts_V99[idx].NumBars == numBars && cacheBrivovikRevAmounts_V99[idx].EqualsInput(input))
						return cacheBrivovikRevAmounts_V99[idx];
			return CacheIndicator<BrivovikStatware.BrivovikRevAmounts_V99>(new BrivovikStatware.BrivovikRevAmounts_V99(){ Dev1 = dev1, Dev2 = dev2, Dev3 = dev3, NumBars = numBars }, input, ref cacheBrivovikRevAmounts_V99);
		}
	}
}

#endregion
