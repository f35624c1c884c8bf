// Stand-in for NinjaTrader's own system indicator OrderFlowCumulativeDelta and its enums, which only Strategy.cs
// and MarketAnalyzerColumn.cs name: it needs NinjaTrader's order-flow data, so it holds the settings its factory
// sets and computes nothing.
#region Using declarations
using System.ComponentModel.DataAnnotations;

using NinjaTrader.NinjaScript;
#endregion

namespace NinjaTrader.NinjaScript.Indicators
{
	/// <summary>
	/// Which trades count as buying or selling.
	/// </summary>
	public enum CumulativeDeltaType
	{
		BidAsk,
		UpDownTick
	}

	/// <summary>
	/// Where the delta starts again from zero.
	/// </summary>
	public enum CumulativeDeltaPeriod
	{
		Bar,
		Session
	}

	public class OrderFlowCumulativeDelta : Indicator
	{
		/// <summary>
		/// Unlike NinjaTrader's OrderFlowCumulativeDelta, which builds a running buy-minus-sell
		/// delta and plots its open, high, low and close, this stub adds no plots and has no
		/// OnBarUpdate, so a script hosting it reads no delta values.
		/// </summary>
		protected override void OnStateChange()
		{
			if (State == State.SetDefaults)
			{
				Description				= "Stand-in for OrderFlowCumulativeDelta: computes nothing.";
				Name					= "OrderFlowCumulativeDelta";
			}
		}

		#region Properties
		[NinjaScriptProperty]
		[Display(Name = "DeltaType", GroupName = "NinjaScriptParameters", Order = 0)]
		public CumulativeDeltaType DeltaType
		{ get; set; }

		[NinjaScriptProperty]
		[Display(Name = "Period", GroupName = "NinjaScriptParameters", Order = 1)]
		public CumulativeDeltaPeriod Period
		{ get; set; }

		[NinjaScriptProperty]
		[Display(Name = "SizeFilter", GroupName = "NinjaScriptParameters", Order = 2)]
		public int SizeFilter
		{ get; set; }
		#endregion
	}
}

#region NinjaScript generated code. Neither change nor remove.

namespace NinjaTrader.NinjaScript.Indicators
{
	public partial class Indicator : NinjaTrader.Gui.NinjaScript.IndicatorRenderBase
	{
		private OrderFlowCumulativeDelta[] cacheOrderFlowCumulativeDelta;
		public OrderFlowCumulativeDelta OrderFlowCumulativeDelta(CumulativeDeltaType deltaType, CumulativeDeltaPeriod period, int sizeFilter)
		{
			return OrderFlowCumulativeDelta(Input, deltaType, period, sizeFilter);
		}

		public OrderFlowCumulativeDelta OrderFlowCumulativeDelta(ISeries<double> input, CumulativeDeltaType deltaType, CumulativeDeltaPeriod period, int sizeFilter)
		{
			if (cacheOrderFlowCumulativeDelta != null)
				for (int idx = 0; idx < cacheOrderFlowCumulativeDelta.Length; idx++)
					if (cacheOrderFlowCumulativeDelta[idx] != null && cacheOrderFlowCumulativeDelta[idx].DeltaType == deltaType && cacheOrderFlowCumulativeDelta[idx].Period == period && cacheOrderFlowCumulativeDelta[idx].SizeFilter == sizeFilter && cacheOrderFlowCumulativeDelta[idx].EqualsInput(input))
						return cacheOrderFlowCumulativeDelta[idx];
			return CacheIndicator<OrderFlowCumulativeDelta>(new OrderFlowCumulativeDelta(){ DeltaType = deltaType, Period = period, SizeFilter = sizeFilter }, input, ref cacheOrderFlowCumulativeDelta);
		}
	}
}

#endregion
