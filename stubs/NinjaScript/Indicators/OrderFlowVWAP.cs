// Stand-in for NinjaTrader's own system indicator OrderFlowVWAP and its enums, which only Strategy.cs and
// MarketAnalyzerColumn.cs name: it needs NinjaTrader's order-flow data, so it holds the settings its factory sets
// and computes nothing.
#region Using declarations
using System.ComponentModel.DataAnnotations;

using NinjaTrader.NinjaScript;
#endregion

namespace NinjaTrader.NinjaScript.Indicators
{
	/// <summary>
	/// Which data the VWAP is built from.
	/// </summary>
	public enum VWAPResolution
	{
		Standard,
		Tick
	}

	/// <summary>
	/// How many standard deviation bands are drawn.
	/// </summary>
	public enum VWAPStandardDeviations
	{
		None,
		One,
		Two,
		Three
	}

	public class OrderFlowVWAP : Indicator
	{
		/// <summary>
		/// No defaults are set, so the multipliers stay 0 and TradingHoursInstance stays null
		/// unless the factory assigns them, unlike NinjaTrader's indicator, which sets its own
		/// defaults.
		/// </summary>
		protected override void OnStateChange()
		{
			if (State == State.SetDefaults)
			{
				Description				= "Stand-in for OrderFlowVWAP: computes nothing.";
				Name					= "OrderFlowVWAP";
			}
		}

		#region Properties
		[NinjaScriptProperty]
		[Display(Name = "Resolution", GroupName = "NinjaScriptParameters", Order = 0)]
		public VWAPResolution Resolution
		{ get; set; }

		[NinjaScriptProperty]
		[Display(Name = "TradingHoursInstance", GroupName = "NinjaScriptParameters", Order = 1)]
		public NinjaTrader.Data.TradingHours TradingHoursInstance
		{ get; set; }

		[NinjaScriptProperty]
		[Display(Name = "NumStandardDeviations", GroupName = "NinjaScriptParameters", Order = 2)]
		public VWAPStandardDeviations NumStandardDeviations
		{ get; set; }

		[NinjaScriptProperty]
		[Display(Name = "SD1Multiplier", GroupName = "NinjaScriptParameters", Order = 3)]
		public double SD1Multiplier
		{ get; set; }

		[NinjaScriptProperty]
		[Display(Name = "SD2Multiplier", GroupName = "NinjaScriptParameters", Order = 4)]
		public double SD2Multiplier
		{ get; set; }

		[NinjaScriptProperty]
		[Display(Name = "SD3Multiplier", GroupName = "NinjaScriptParameters", Order = 5)]
		public double SD3Multiplier
		{ get; set; }
		#endregion
	}
}

#region NinjaScript generated code. Neither change nor remove.

namespace NinjaTrader.NinjaScript.Indicators
{
	public partial class Indicator : NinjaTrader.Gui.NinjaScript.IndicatorRenderBase
	{
		private OrderFlowVWAP[] cacheOrderFlowVWAP;
		public OrderFlowVWAP OrderFlowVWAP(VWAPResolution resolution, NinjaTrader.Data.TradingHours tradingHoursInstance, VWAPStandardDeviations numStandardDeviations, double sD1Multiplier, double sD2Multiplier, double sD3Multiplier)
		{
			return OrderFlowVWAP(Input, resolution, tradingHoursInstance, numStandardDeviations, sD1Multiplier, sD2Multiplier, sD3Multiplier);
		}

		public OrderFlowVWAP OrderFlowVWAP(ISeries<double> input, VWAPResolution resolution, NinjaTrader.Data.TradingHours tradingHoursInstance, VWAPStandardDeviations numStandardDeviations, double sD1Multiplier, double sD2Multiplier, double sD3Multiplier)
		{
			if (cacheOrderFlowVWAP != null)
				for (int idx = 0; idx < cacheOrderFlowVWAP.Length; idx++)
					if (cacheOrderFlowVWAP[idx] != null && cacheOrderFlowVWAP[idx].Resolution == resolution && cacheOrderFlowVWAP[idx].TradingHoursInstance == tradingHoursInstance && cacheOrderFlowVWAP[idx].NumStandardDeviations == numStandardDeviations && cacheOrderFlowVWAP[idx].SD1Multiplier == sD1Multiplier && cacheOrderFlowVWAP[idx].SD2Multiplier == sD2Multiplier && cacheOrderFlowVWAP[idx].SD3Multiplier == sD3Multiplier && cacheOrderFlowVWAP[idx].EqualsInput(input))
						return cacheOrderFlowVWAP[idx];
			return CacheIndicator<OrderFlowVWAP>(new OrderFlowVWAP(){ Resolution = resolution, TradingHoursInstance = tradingHoursInstance, NumStandardDeviations = numStandardDeviations, SD1Multiplier = sD1Multiplier, SD2Multiplier = sD2Multiplier, SD3Multiplier = sD3Multiplier }, input, ref cacheOrderFlowVWAP);
		}
	}
}

#endregion
