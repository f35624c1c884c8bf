using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui;
using NinjaTrader.Gui.SuperDom;
using NinjaTrader.Gui.Tools;
using NinjaTrader.Custom;
using NinjaTrader.NinjaScript;
using NinjaTrader.Gui.Chart;
using System.Timers;
using System.Windows.Media;

namespace NinjaTrader.NinjaScript.Indicators.BrivovikStatware
{
	public class BrivovikTrend : Indicator
	{
		private BrivovikRevAmounts_V99 	RevVal;
		private SMA 				FastMA;
		private SMA 				SlowMA;
		private int 				LastFlipBarNum  = 0;
		private int 				closedFlipBar;

		private Series<double> 		triggerLevel;
		private Series<int> 		trendDirection;

		[Display(Name = "Lookback", Description = "Number of bars used in underlying calculations.", Order = 1, GroupName = "Parameters")]
    	[NinjaScriptProperty]
    	[Range(1, int.MaxValue)]
    	public int Lookback
    	{ get; set; }	
		
		[Range(0.1, double.MaxValue), NinjaScriptProperty]
        [Display(Name = "Sensitivity", Description = "Number of standard deviations for trigger level.", Order = 2, GroupName = "Parameters")]
        public double Sensitivity
        { get; set; }
		
		[Display(Name = "UseClose", Description = "Flip on close beyond trigger level. Otherwise, use high or low  for flip.", Order = 3, GroupName = "Parameters")]
    	[NinjaScriptProperty]
    	public bool UseClose
    	{ get; set; }

		protected override void OnStateChange()
		{
			if (State == State.SetDefaults)
			{
				Description					                = @"Trend indicator that uses Brivovik Reversal Amounts v1.0";
				Name										= "BrivovikTrend";
				Calculate									= Calculate.OnBarClose;
				IsOverlay									= true;
				DisplayInDataBox							= true;
				DrawOnPricePanel							= true;
				DrawHorizontalGridLines						= true;
				DrawVerticalGridLines						= true;
				PaintPriceMarkers							= true;
				ScaleJustification							= NinjaTrader.Gui.Chart.ScaleJustification.Right;
				//Disable this property if your indicator requires custom values that cumulate with each new market data event. 
				//See Help Guide for additional information.
				IsSuspendedWhileInactive					= true;
				Lookback									= 30;
				Sensitivity									= 3;
				UseClose 									= true;
				AddPlot(new Stroke(Brushes.Lime, 2), PlotStyle.Line, "BullishBrivovikTrender");			
				AddPlot(new Stroke(Brushes.OrangeRed, 2), PlotStyle.Line, "BearishBrivovikTrender");		
			}
			else if (State == State.Configure)
			{
				RevVal = BrivovikRevAmounts_V99(1, 1, Sensitivity, Lookback);
				FastMA = SMA(5);
				SlowMA = SMA(8);
				
				triggerLevel = new Series<double>(this);
				trendDirection = new Series<int>(this);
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
			// Each tick of a bar starts from the flip the closed bars left, and a plot set by an
			// earlier tick of the bar is cleared, so the bar ends as its last tick leaves it.
			if (IsFirstTickOfBar)
				closedFlipBar = LastFlipBarNum;
			else
				LastFlipBarNum = closedFlipBar;
			BullishBrivovikTrender.Reset();
			BearishBrivovikTrender.Reset();
			if (CurrentBar < Lookback)
			{
				if (FastMA[0] >= SlowMA[0])
				{
					trendDirection[0]		= 1;
					triggerLevel[0]			= High[0] - RevVal.Rev3[0];
					LastFlipBarNum			= CurrentBar;
				}
				else
				{
					trendDirection[0]		= -1;
					triggerLevel[0]			= Low[0] + RevVal.Rev3[0];
					LastFlipBarNum			= CurrentBar;
				}
				return;
			}

			if (UseClose)
			{
				if (trendDirection[1] == 1)
				{
					triggerLevel[0]			= High[HighestBar(High, CurrentBar - LastFlipBarNum)] - RevVal.Rev3[0];
					if (Close[0] <= triggerLevel[0])
					{
						triggerLevel[0]		= Low[0] + RevVal.Rev3[0];
						trendDirection[0]	= -1;
						LastFlipBarNum		= CurrentBar;
					}
					else
						trendDirection[0]	= 1;
				}
				else
				{
					triggerLevel[0]			= Low[LowestBar(Low, CurrentBar - LastFlipBarNum)] + RevVal.Rev3[0];
					if (Close[0] >= triggerLevel[0])
					{
						trendDirection[0]	= 1;
						triggerLevel[0]		= High[0] - RevVal.Rev3[0];
						LastFlipBarNum		= CurrentBar;
					}
					else
						trendDirection[0]	= -1;
				}
			}
			else
			{
				if (trendDirection[1] == 1)
				{
					triggerLevel[0]			= High[HighestBar(High, CurrentBar - LastFlipBarNum)] - RevVal.Rev3[0];
					if (Low[0] <= triggerLevel[0])
					{
						trendDirection[0]	= -1;
						triggerLevel[0]		= Low[0] + RevVal.Rev3[0];
						LastFlipBarNum		= CurrentBar;
					}
					else
						trendDirection[0]	= 1;
				}
				else
				{
					triggerLevel[0]			= Low[LowestBar(Low, CurrentBar - LastFlipBarNum)] + RevVal.Rev3[0];
					if (High[0] >= triggerLevel[0])
					{
						trendDirection[0]	= 1;
						triggerLevel[0]		= High[0] - RevVal.Rev3[0];
						LastFlipBarNum		= CurrentBar;
					}
					else
						trendDirection[0]	= -1;
				}
			}

			if (trendDirection[0] == 1)
				BullishBrivovikTrender[0] = triggerLevel[0];
			if (trendDirection[0] == -1)
				BearishBrivovikTrender[0] = triggerLevel[0];
		}

		#region Properties
		[Browsable(false)]
		[XmlIgnore]		
		public Series<double> BullishBrivovikTrender
		{
			get { return Values[0]; }
		}

		[Browsable(false)]
		[XmlIgnore]		
		public Series<double> BearishBrivovikTrender
		{
			get { return Values[1]; }
		}
		
		[Browsable(false)]
		[XmlIgnore]		
		public Series<int> TrendDirection
		{
			get { return trendDirection; }
		}
		
		[Browsable(false)]
		[XmlIgnore]		
		public Series<double> TriggerLevel
		{
			get { return triggerLevel; }
		}

		#endregion
	}
}

#region NinjaScript generated code. Neither change nor remove.

namespace NinjaTrader.NinjaScript.Indicators
{
	public partial class Indicator : NinjaTrader.Gui.NinjaScript.IndicatorRenderBase
	{
		private BrivovikStatware.BrivovikTrend[] cacheBrivovikTrend;
		public BrivovikStatware.BrivovikTrend BrivovikTrend(int lookback, double sensitivity, bool useClose)
		{
			return BrivovikTrend(Input, lookback, sensitivity, useClose);
		}

		public BrivovikStatware.BrivovikTrend BrivovikTrend(ISeries<double> input, int lookback, double sensitivity, bool useClose)
		{
			if (cacheBrivovikTrend != null)
				for (int idx = 0; idx < cacheBrivovikTrend.Length; idx++)
					if (cacheBrivovikTrend[idx] != null && cacheBrivovikTrend[idx].Lookback == lookback && cacheBrivovikTrend[idx].Sensitivity == sensitivity && cacheBrivovikTrend[idx].UseClose == useClose && cacheBrivovikTrend[idx].EqualsInput(input))
						return cacheBrivovikTrend[idx];
			return CacheIndicator<BrivovikStatware.BrivovikTrend>(new BrivovikStatware.BrivovikTrend(){ Lookback = lookback, Sensitivity = sensitivity, UseClose = useClose }, input, ref cacheBrivovikTrend);
		}
	}
}

#endregion
