/*
 * Plots the average true range of the bar series. Each bar's true range is averaged as a plain
 * running mean until Period bars exist. After that it is smoothed so each new bar carries a weight
 * of 1/Period.
 */
#region Using declarations
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows.Media;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;


using NinjaTrader.NinjaScript;
#endregion

namespace NinjaTrader.NinjaScript.Indicators
{
	public class ATR : Indicator
	{
		protected override void OnStateChange()
		{
			if (State == State.SetDefaults)
			{
				Description			= NinjaTrader.Custom.Resource.NinjaScriptIndicatorDescriptionATR;
				Name				= NinjaTrader.Custom.Resource.NinjaScriptIndicatorNameATR;
				//Disable this property if your indicator requires custom values that cumulate with each new market data event.
				//See Help Guide for additional information.
				IsSuspendedWhileInactive	= true;
				Period				= 14;
				AddPlot(Brushes.DarkCyan, NinjaTrader.Custom.Resource.NinjaScriptIndicatorNameATR);
			}
		}

		/// <summary>
		/// Calculation of the indicator.
		/// </summary>
		protected override void OnBarUpdate()
		{
			double high = High[0];
			double low = Low[0];
			// The first bar has no prior close, so its value is just high minus low.
			if (CurrentBar == 0)
			{
				Value[0] = high - low;
				return;
			}
			double prevClose = Close[1];
			// True range widens high minus low to take in any gap from the prior close; e.g. high
			// 10, low 9, prior close 8 gives max(1, 1, 2) = 2.
			double trueRange = Math.Max(Math.Abs(low - prevClose), Math.Max(high - low,Math.Abs(high - prevClose)));
			// The divisor counts 1, 2, 3 and so on up to Period, so early bars get a simple
			// average of all true ranges so far. With Period 14, a prior value of 2.0 and a true
			// range of 3.4, the result is (13*2.0 + 3.4)/14 = 2.1.
			Value[0] = ((Math.Min(CurrentBar + 1, Period) - 1) * Value[1] + trueRange) / Math.Min(CurrentBar + 1, Period);
		}

		#region Properties
		/// <summary>
		/// Specifies the amount of data points loaded for the calculation
		/// </summary>
		[Range(1, int.MaxValue), NinjaScriptProperty]
		[Display(ResourceType = typeof(NinjaTrader.Custom.Resource), Name = "Period", GroupName = "NinjaScriptParameters", Order = 0)]
		public int Period
		{ get; set; }
		#endregion
	}
}

#region NinjaScript generated code. Neither change nor remove.

namespace NinjaTrader.NinjaScript.Indicators
{
	public partial class Indicator : NinjaTrader.Gui.NinjaScript.IndicatorRenderBase
	{
		private ATR[] cacheATR;
		public ATR ATR(int period)
		{
			return ATR(Input, period);
		}

		public ATR ATR(ISeries<double> input, int period)
		{
			// Returns an existing instance whose period and input match; otherwise CacheIndicator
			// creates and records a new one.
			if (cacheATR != null)
				for (int idx = 0; idx < cacheATR.Length; idx++)
					if (cacheATR[idx] != null && cacheATR[idx].Period == period && cacheATR[idx].EqualsInput(input))
						return cacheATR[idx];
			return CacheIndicator<ATR>(new ATR(){ Period = period }, input, ref cacheATR);
		}
	}
}

#endregion
