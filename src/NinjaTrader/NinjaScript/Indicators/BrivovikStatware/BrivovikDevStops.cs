using System;
using System.Windows.Media; // Needed to Access Brushes
using System.IO;
using System.Timers;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Gui.NinjaScript;
using NinjaTrader.Gui;
using NinjaTrader.Data;
using NinjaTrader.Gui.SuperDom;
using NinjaTrader.Gui.Tools;
using NinjaTrader.Custom;
using NinjaTrader.NinjaScript.DrawingTools;
using STOPSExt;

namespace NinjaTrader.NinjaScript.Indicators.BrivovikStatware
{
	[CategoryOrder("Alerts", 1000002)]
	[CategoryOrder("Paramaters", 1000001)]
	public class BrivovikDevStops : Indicator
	{
		public enum KDevStops_Signal { Warning, Dev1, Dev2, Dev3 }

		bool DEBUG = false;
		private double dev1Val			= 1.0;				//Standard Deviation of Dev1
		private double dev2Val			= 2.2;				//Standard Deviation of Dev2
		private double dev3Val			= 3.6;				//Standard Deviation of Dev3
		private int barsBack			= 30;				//Number of Bars to Evaluate
		private int fMALength			= 10;				//Fast Moving Average Length
		private int sMALength			= 21;				//Slow Moving Average Length

		private int prevBarNum			= -1;
		private double GapDistanceMultiplier	= 1.75;			// experimental adjustment

		private float     warn = 0;
		private float       d1 = 0;
		private float       d2 = 0;
		private float       d3 = 0;
		private float    DLLid = 1;
		private string      uid;
		private bool       init = false;

		private STOPSExt.DevStops    mDS;

		private Series<double> WarnValues;
		private Series<double> D1Values;
		private Series<double> D2Values;
		private Series<double> D3Values;
		
		#region Properties
		[Description("Standard Deviation of Dev1")]
		[Category("Parameters")]
		[NinjaScriptProperty]
		public double Dev1Val
		{
			get { return dev1Val; }
			set { dev1Val = Math.Max(1, value); }
		}

		[Description("Standard Deviation of Dev2")]
		[Category("Parameters")]
		[NinjaScriptProperty]
		public double Dev2Val
		{
			get { return dev2Val; }
			set { dev2Val = Math.Max(1, value); }
		}

		[Description("Standard Deviation of Dev3")]
		[Category("Parameters")]
		[NinjaScriptProperty]
		public double Dev3Val
		{
			get { return dev3Val; }
			set { dev3Val = Math.Max(1, value); }
		}

		[Description("Number of Bars Back to Evaluate")]
		[Category("Parameters")]
		[NinjaScriptProperty]
		public int NumBars
		{
			get { return barsBack; }
			set { barsBack = Math.Max(1, value); }
		}
		[Description("Fast Moving Average Length")]
		[Category("Parameters")]
		[NinjaScriptProperty]
		public int BarsInFMA
		{
			get { return fMALength; }
			set { fMALength = Math.Max(1, value); }
		}
		[Description("Slow Moving average Length")]
		[Category("Parameters")]
		[NinjaScriptProperty]
		public int BarsInSMA
		{
			get { return sMALength; }
			set { sMALength = Math.Max(1, value); }
		}

		[Display(ResourceType = typeof(Custom.Resource), Name = "Warning", GroupName = "Alerts", Order = 0)]
		public bool WarningAlert { get; set; }
		[Display(ResourceType = typeof(Custom.Resource), Name = "warning Sound", GroupName = "Alerts", Order = 1)]
		public string WarningSound { get; set; }

		[Display(ResourceType = typeof(Custom.Resource), Name = "Dev1", GroupName = "Alerts", Order = 2)]
		public bool Dev1Alert { get; set; }
		[Display(ResourceType = typeof(Custom.Resource), Name = "Dev1 Sound", GroupName = "Alerts", Order = 3)]
		public string Dev1Sound { get; set; }

		[Display(ResourceType = typeof(Custom.Resource), Name = "Dev2", GroupName = "Alerts", Order = 4)]
		public bool Dev2Alert { get; set; }
		[Display(ResourceType = typeof(Custom.Resource), Name = "Dev2 Sound", GroupName = "Alerts", Order = 5)]
		public string Dev2Sound { get; set; }

		[Display(ResourceType = typeof(Custom.Resource), Name = "Dev3", GroupName = "Alerts", Order = 6)]
		public bool Dev3Alert { get; set; }
		[Display(ResourceType = typeof(Custom.Resource), Name = "Dev3 Sound", GroupName = "Alerts", Order = 7)]
		public string Dev3Sound { get; set; }

		[Display(ResourceType = typeof(Custom.Resource), Name = "Priority Level", GroupName = "Alerts", Order = 8)]
		public Priority AlertPriority { get; set; }
		[Display(ResourceType = typeof(Custom.Resource), Name = "Alert Reset Seconds", GroupName = "Alerts", Order = 9)]
		public int AlertResetSeconds { get; set; }
		#endregion

		protected override void OnStateChange()
		{
			if (State == State.SetDefaults)
			{
				Description					= @"Brivovik DevStops v9.9.1";
				Name						= "KDevStops";
				Calculate					= Calculate.OnPriceChange;
				IsOverlay					= true;
				DisplayInDataBox			= true;
				DrawOnPricePanel			= true;
				DrawHorizontalGridLines		= true;
				DrawVerticalGridLines		= true;
				PaintPriceMarkers			= true;
				ScaleJustification			= NinjaTrader.Gui.Chart.ScaleJustification.Right
;
				//Disable this property if your indicator requires custom values that cumulate with each new market data event. 
				//See Help Guide for additional information.
				IsSuspendedWhileInactive	= false;

				// backup defaults
				AddPlot(new Stroke(Brushes.DarkRed,        1), PlotStyle.Bar,  "Warn");
				AddPlot(new Stroke(Brushes.CornflowerBlue, 1), PlotStyle.Dot, "Dev1");
				AddPlot(new Stroke(Brushes.CornflowerBlue, 1), PlotStyle.Dot, "Dev2");
				AddPlot(new Stroke(Brushes.Blue,           1), PlotStyle.Dot, "Dev3");

/*	Alert defaults */		WarningAlert = false; WarningSound = "Alert4.wav";
/*	Alert defaults */		Dev1Alert    = false; Dev1Sound    = "Alert4.wav";
/*	Alert defaults */		Dev2Alert    = false; Dev2Sound    = "Alert4.wav";
/*	Alert defaults */		Dev3Alert    = false; Dev3Sound    = "Alert4.wav";
/*	Alert defaults */		AlertPriority = Priority.Low;
/*	Alert defaults */		AlertResetSeconds = 30; 
			}
			else if (State == State.DataLoaded)
			{
				mDS = new DevStops(barsBack, sMALength, fMALength, false);
				WarnValues = new Series<double>(this);
				D1Values   = new Series<double>(this);
				D2Values   = new Series<double>(this);
				D3Values   = new Series<double>(this);
			}
			else if (State == State.Historical)
			{
				#if !TENDAYSTRIAL
				VendorLicense("BrivovikAndCompany", "BrivovikStatware", "www.vendor.example", "support@vendor.example", () => true);
				#endif
			}

			
		}
		
		protected override void OnBarUpdate()
		{
			#region debug
			int zTime = 0;
			string dball = "";
			zTime = zTime + int.Parse(Times[0][0].ToString("yyyyMMdd"));
			if (DEBUG)
			{
				dball = "";
				if (CurrentBar == 0)
				{
					dball = dball + "barNum,open,high,low,close\r\n";
				}
				dball = dball + (CurrentBar+1) + "," + Open[0] + "," + High[0] + "," + Low[0] + "," + Close[0] + "\r\n";
				string ddbPath = "C:\\NT_V94D_TickData_" + this.Instrument.FullName + "_" + this.BarsPeriod.Value + "_" + this.BarsPeriod.BarsPeriodType + ".csv";
				File.AppendAllText(ddbPath, dball);
			}
			#endregion
			mDS.loadData((float)Open[0], (float)High[0], (float)Low[0], (float)Close[0], CurrentBar + 1, zTime);
			mDS.kstop(CurrentBar + 1);
			int curBar = CurrentBar + 1;
			warn = mDS.getVal(0, CurrentBar + 1);

			if (curBar > barsBack && warn != -42f)
			{
				if (mDS.data[CurrentBar].Strd3 > mDS.data[CurrentBar - 1].Satr3 *GapDistanceMultiplier && mDS.data[CurrentBar - 1].Satr3 > 0)
				{
					mDS.data[CurrentBar].Strd3 = mDS.data[CurrentBar - 1].Satr3 * (float)GapDistanceMultiplier;
					mDS.ReCalcStop(CurrentBar + 1);
					warn = mDS.getVal(0, CurrentBar + 1);
				}
				d3 = mDS.getVal((float)dev3Val, CurrentBar + 1);
				d2 = mDS.getVal((float)dev2Val, CurrentBar + 1);
				d1 = mDS.getVal((float)dev1Val, CurrentBar + 1);

				WarnValues[0]    = warn;
				D1Values[0]      = d1;
				D2Values[0]      = d2;
				D3Values[0]      = d3;
				if (DEBUG)
				{
					if (curBar>1)
					if ((curBar >prevBarNum))
							OutputSignals(curBar-1);
				}

				if (d3<d2 && Low[0] <= d3)
				{ throwAlert(KDevStops_Signal.Dev3,"Dev 3 was hit."); }
				if (d3>d2 && High[0] >= d3)
				{ throwAlert(KDevStops_Signal.Dev3,"Dev 3 was hit."); }

				if (d2<d1 && Low[0] <= d2)
				{ throwAlert(KDevStops_Signal.Dev2,"Dev 2 was hit."); }
				if (d2>d1 && High[0] >= d2)
				{ throwAlert(KDevStops_Signal.Dev2,"Dev 2 was hit."); }

				if (d1<warn && Low[0] <= d1)
				{ throwAlert(KDevStops_Signal.Dev1,"Dev 1 was hit."); }
				if (d1>warn && High[0] >= d1)
				{ throwAlert(KDevStops_Signal.Dev1,"Dev 1 was hit."); }

				if (d1<warn && Low[0] <= warn)
				{ throwAlert(KDevStops_Signal.Warning,"Warning Line was hit."); }
				if (d1>warn && High[0] >= warn)
				{ throwAlert(KDevStops_Signal.Warning,"Warning Line was hit."); }

				// backup rendering
				Warn[0] = warn;
				Dev1[0] = d1;
				Dev2[0] = d2;
				Dev3[0] = d3;
			}				

			prevBarNum = curBar;
		}

		#region Properties
		[Browsable(false)]
		[XmlIgnore]
		public Series<double> Warn
		{
			get { return Values[0]; }
		}

		[Browsable(false)]
		[XmlIgnore]
		public Series<double> Dev1
		{
			get { return Values[1]; }
		}

		[Browsable(false)]
		[XmlIgnore]
		public Series<double> Dev2
		{
			get { return Values[2]; }
		}

		[Browsable(false)]
		[XmlIgnore]
		public Series<double> Dev3
		{
			get { return Values[3]; }
		}
		#endregion

		#region Dev Alert helper methods
		private void throwAlert(KDevStops_Signal signal, String msg)
		{
			if (WarningAlert && signal == KDevStops_Signal.Warning)
			{ Alert(msg, AlertPriority, msg, Core.Globals.InstallDir + @"\sounds\" + WarningSound, AlertResetSeconds, Brushes.Black, Brushes.DarkRed); }
			if (Dev1Alert && signal == KDevStops_Signal.Dev1)
			{ Alert(msg,    AlertPriority, msg, Core.Globals.InstallDir + @"\sounds\" + Dev1Sound,  AlertResetSeconds, Brushes.Black, Brushes.CornflowerBlue); }
			if (Dev2Alert && signal == KDevStops_Signal.Dev2)
			{ Alert(msg,    AlertPriority, msg, Core.Globals.InstallDir + @"\sounds\" + Dev2Sound,  AlertResetSeconds, Brushes.Black, Brushes.CornflowerBlue); }
			if (Dev3Alert && signal == KDevStops_Signal.Dev3)
			{ Alert(msg, AlertPriority, msg, Core.Globals.InstallDir + @"\sounds\" + Dev3Sound, AlertResetSeconds, Brushes.Black, Brushes.Blue); }
		}
		#endregion Dev Alert region
		private void OutputSignals(int barNum)
		{
			string dball = "";
			string ddbPath = "C:\\NT_Dev_V94D_Signals_" + this.Instrument.FullName + "_" + this.BarsPeriod.Value + "_" + this.BarsPeriod.BarsPeriodType + ".csv";
			if(barNum == barsBack)
			{
				dball = dball + "barNum,open,high,low,close,Warn,Dev1,Dev2,Dev3\r\n";
			}
			dball = dball + barNum + "," + Open[1] + "," + High[1] + "," + Low[1] + "," + Close[1] + "," + WarnValues[1] + "," + D1Values[1] + "," + D2Values[1] + "," + D3Values[1] + "\r\n";
			File.AppendAllText(ddbPath, dball);
			
		}
	}
}

#region NinjaScript generated code. Neither change nor remove.

namespace NinjaTrader.NinjaScript.Indicators
{
	public partial class Indicator : NinjaTrader.Gui.NinjaScript.IndicatorRenderBase
	{
		private BrivovikStatware.BrivovikDevStops[] cacheBrivovikDevStops;
		public BrivovikStatware.BrivovikDevStops BrivovikDevStops(double dev1Val, double dev2Val, double dev3Val, int numBars, int barsInFMA, int barsInSMA)
		{
			return BrivovikDevStops(Input, dev1Val, dev2Val, dev3Val, numBars, barsInFMA, barsInSMA);
		}

		public BrivovikStatware.BrivovikDevStops BrivovikDevStops(ISeries<double> input, double dev1Val, double dev2Val, double dev3Val, int numBars, int barsInFMA, int barsInSMA)
		{
			if (cacheBrivovikDevStops != null)
				for (int idx = 0; idx < cacheBrivovikDevStops.Length; idx++)
					if (cacheBrivovikDevStops[idx] != null && cacheBrivovikDevStops[idx].Dev1Val == dev1Val && cacheBrivovikDevStops[idx].Dev2Val == dev2Val && cacheBrivovikDevStops[idx].Dev3Val == dev3Val && cacheBrivovikDevStops[idx].NumBars == numBars && cacheBrivovikDevStops[idx].BarsInFMA == barsInFMA && cacheBrivovikDevStops[idx].BarsInSMA == barsInSMA && cacheBrivovikDevStops[idx].EqualsInput(input))
						return cacheBrivovikDevStops[idx];
			return CacheIndicator<BrivovikStatware.BrivovikDevStops>(new BrivovikStatware.BrivovikDevStops(){ Dev1Val = dev1Val, Dev2Val = dev2Val, Dev3Val = dev3Val, NumBars = numBars, BarsInFMA = barsInFMA, BarsInSMA = barsInSMA }, input, ref cacheBrivovikDevStops);
		}
	}
}

#endregion
