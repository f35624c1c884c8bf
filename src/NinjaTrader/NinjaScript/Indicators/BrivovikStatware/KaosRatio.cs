#region Using declarations
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using System.Windows.Media;
#endregion

//This namespace holds Indicators in this folder and is required. Do not change it.
namespace NinjaTrader.NinjaScript.Indicators.BrivovikStatware
{
    /// <summary>
    /// The Kaos Ratio indicator takes a normalized volatility measure of price and attempts to identify those points where the price has moved beyond equilibrium to the point of instability. Points of detected instability are likely targets for the market to return to supported, approximated value.
    /// </summary>
    public class KaosRatio : Indicator
    {
        private Series<double> DTR;
        private Series<double> AvgDTR;
        private Series<double> RawKaosRatio;
        private Series<double> AvgKaosRatio;

        /// <summary>
        /// Bars whose distance-to-range exceeds the prior average by this factor are capped to it
        /// when overnight positions are not held.
        /// </summary>
        private double GapMult = 2.25;

        protected override void OnStateChange()
        {
            if (State == State.SetDefaults)
            {
                Description = @"Kaos Ratio v1.0";
                Name = "KaosRatio";
                Calculate = Calculate.OnBarClose;
                IsOverlay = false;
                DisplayInDataBox = true;
                DrawOnPricePanel = true;
                DrawHorizontalGridLines = true;
                DrawVerticalGridLines = true;
                PaintPriceMarkers = true;
                ScaleJustification = NinjaTrader.Gui.Chart.ScaleJustification.Right;
                //Disable this property if your indicator requires custom values that cumulate with each new market data event. 
                //See Help Guide for additional information.
                IsSuspendedWhileInactive = false;
                // Defaults only; with these, the ratio first plots at bar 47 (13 + 34).
                Lookback = 13;
                Smoothing = 34;
                Std_Deviations = 1.2;
                HoldOvernightPositions = true;
                AddPlot(new Stroke(Brushes.Red), PlotStyle.Dot, "KaosRatioValue");
                AddPlot(new Stroke(Brushes.DarkMagenta), PlotStyle.Dot, "MidLine");
            }
            else if (State == State.DataLoaded)
            {
                DTR = new Series<double>(this);
                AvgDTR = new Series<double>(this);
                RawKaosRatio = new Series<double>(this);
                AvgKaosRatio = new Series<double>(this);
                
                VendorLicense("ExampleVendor", "KaosRatio", "www.vendor.example", "support@vendor.example");
            }
        }

        protected override void OnBarUpdate() {
            // Every series is zeroed first, so warm-up bars hold 0 rather than unset values when
            // later bars or the averages read them.
            DTR[0] = 0;
            AvgDTR[0] = 0;
            RawKaosRatio[0] = 0;
            AvgKaosRatio[0] = 0;
            
            double TR = 0;
            double STR = 0;
            double KaosLine = 0;
            double KaosRatio = 0;

                // Requires a few bars of history so that High[1] and Close[2] exist.
                if (CurrentBar > 3) {
                    // The range spans three bars. For example, highs 105 and 107, Close[2] 100,
                    // lows 101 and 99 gives 107 - 99 = 8.
                    TR = Math.Max(High[0], Math.Max(High[1], Close[2])) - Math.Min(Low[0], Math.Min(Low[1], Close[2]));
                    DTR[0] = TR;
                }
                if (CurrentBar > Lookback) {
                    // manage overnight gaps
                    if (!HoldOvernightPositions && DTR[0] > (AvgDTR[1] * GapMult) && AvgDTR[1] > 0) {
                        DTR[0] = AvgDTR[1] * GapMult;
                    }
                    
                    // calculate average and standard deviation of DTR to determine an Average Daily Range (ADR)
                    AvgDTR[0] = EMA(SMA(DTR, Lookback), 2)[0];
                    // A smoothed standard deviation of DTR over the same Lookback window as the
                    // average.
                    double StdDevDTR = EMA(StdDev(DTR, Lookback),2)[0];

                    // calculate a Kaos Line as a multiple of the standard deviation of DTR
                    double KaosLineTmp = Std_Deviations * StdDevDTR;

                    // Until Lookback + Smoothing bars exist, RawKaosRatio stays 0 and the plotted
                    // value stays 0.
                    if (CurrentBar >= Lookback + Smoothing) {
                        // calculate a Kaos Ratio yielding a normalized measure 
                        // of stability
                        RawKaosRatio[0] = KaosLineTmp / AvgDTR[0];
                        
                        // Two short simple averages are applied before the longer EMA to damp
                        // bar-to-bar noise.
                        AvgKaosRatio[0] = SMA(SMA(RawKaosRatio,3),2)[0];
                        // Rounded to two decimals, so the plot moves in steps of 0.01.
                        KaosRatio = Math.Round(EMA(AvgKaosRatio,Smoothing)[0],2);
                    }

                }
            KaosRatioValue[0] = KaosRatio;
            // A fixed reference level drawn on every bar, independent of the inputs.
            MidLine[0] = 0.5;
        }

        #region Properties
        [Browsable(false)]	// this line prevents the data series from being displayed in the indicator properties dialog, do not remove
        [XmlIgnore()]		// this line ensures that the indicator can be saved/recovered as part of a chart template, do not remove
        public Series<double> KaosRatioValue
        {
            get { return Values[0]; }
        }

        [Browsable(false)]	// this line prevents the data series from being displayed in the indicator properties dialog, do not remove
        [XmlIgnore()]		// this line ensures that the indicator can be saved/recovered as part of a chart template, do not remove
        public Series<double> MidLine
        {
            get { return Values[1]; }
        }

        [NinjaScriptProperty]
        [Range(1, int.MaxValue)]
        [Display(Name="Lookback", Order=1, GroupName="Parameters")]
        public int Lookback
        { get; set; }

        [NinjaScriptProperty]
        [Range(1, int.MaxValue)]
        [Display(Name="Smoothing", Order=2, GroupName="Parameters")]
        public int Smoothing
        { get; set; }

        [NinjaScriptProperty]
        [Range(1, double.MaxValue)]
        [Display(Name="Std_Deviations", Order=3, GroupName="Parameters")]
        public double Std_Deviations
        { get; set; }

        [NinjaScriptProperty]
        [Display(Name="HoldOvernightPositions", Order=4, GroupName="Parameters")]
        public bool HoldOvernightPositions
        { get; set; }
        #endregion
    }
}

#region NinjaScript generated code. Neither change nor remove.

namespace NinjaTrader.NinjaScript.Indicators
{
	public partial class Indicator : NinjaTrader.Gui.NinjaScript.IndicatorRenderBase
	{
		private BrivovikStatware.KaosRatio[] cacheKaosRatio;
		public BrivovikStatware.KaosRatio KaosRatio(int lookback, int smoothing, double std_Deviations, bool holdOvernightPositions)
		{
			return KaosRatio(Input, lookback, smoothing, std_Deviations, holdOvernightPositions);
		}

		public BrivovikStatware.KaosRatio KaosRatio(ISeries<double> input, int lookback, int smoothing, double std_Deviations, bool holdOvernightPositions)
		{
			if (cacheKaosRatio != null)
				for (int idx = 0; idx < cacheKaosRatio.Length; idx++)
					if (cacheKaosRatio[idx] != null && cacheKaosRatio[idx].Lookback == lookback && cacheKaosRatio[idx].Smoothing == smoothing && cacheKaosRatio[idx].Std_Deviations == std_Deviations && cacheKaosRatio[idx].HoldOvernightPositions == holdOvernightPositions && cacheKaosRatio[idx].EqualsInput(input))
						return cacheKaosRatio[idx];
			return CacheIndicator<BrivovikStatware.KaosRatio>(new BrivovikStatware.KaosRatio(){ Lookback = lookback, Smoothing = smoothing, Std_Deviations = std_Deviations, HoldOvernightPositions = holdOvernightPositions }, input, ref cacheKaosRatio);
		}
	}
}

#endregion
