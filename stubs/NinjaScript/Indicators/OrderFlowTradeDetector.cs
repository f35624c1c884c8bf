// Stand-in for NinjaTrader's own system indicator OrderFlowTradeDetector and its enums, which only Strategy.cs
// and MarketAnalyzerColumn.cs name: it needs NinjaTrader's order-flow data, so it holds the settings its factory
// sets and computes nothing.
#region Using declarations
using System.ComponentModel.DataAnnotations;

using NinjaTrader.NinjaScript;
#endregion

namespace NinjaTrader.NinjaScript.Indicators
{
	/// <summary>
	/// What a trade's size is measured against.
	/// </summary>
	public enum TradeDetectorBaseLargeVolumeOn
	{
		Volume,
		Percentile
	}

	/// <summary>
	/// What sets a marker's size.
	/// </summary>
	public enum TradeDetectorSizeBase
	{
		Volume,
		Fixed
	}

	public class OrderFlowTradeDetector : Indicator
	{
		/// <summary>
		/// No parameter defaults are set here, so each one stays 0, false or the first enum member
		/// until the factory assigns it; NinjaTrader's own indicator sets defaults in SetDefaults.
		/// </summary>
		protected override void OnStateChange()
		{
			if (State == State.SetDefaults)
			{
				Description				= "Stand-in for OrderFlowTradeDetector: computes nothing.";
				Name					= "OrderFlowTradeDetector";
			}
		}

		#region Properties
		[NinjaScriptProperty]
		[Display(Name = "BaseLargeVolumeOn", GroupName = "NinjaScriptParameters", Order = 0)]
		public TradeDetectorBaseLargeVolumeOn BaseLargeVolumeOn
		{ get; set; }

		[NinjaScriptProperty]
		[Display(Name = "MinimumVolumeForMarker", GroupName = "NinjaScriptParameters", Order = 1)]
		public int MinimumVolumeForMarker
		{ get; set; }

		[NinjaScriptProperty]
		[Display(Name = "MaximumMarkerSize", GroupName = "NinjaScriptParameters", Order = 2)]
		public int MaximumMarkerSize
		{ get; set; }

		[NinjaScriptProperty]
		[Display(Name = "BaseMarkerSizeOn", GroupName = "NinjaScriptParameters", Order = 3)]
		public TradeDetectorSizeBase BaseMarkerSizeOn
		{ get; set; }

		[NinjaScriptProperty]
		[Display(Name = "HoverValues", GroupName = "NinjaScriptParameters", Order = 4)]
		public bool HoverValues
		{ get; set; }
		#endregion
	}
}

#region NinjaScript generated code. Neither change nor remove.

namespace NinjaTrader.NinjaScript.Indicators
{
	public partial class Indicator : NinjaTrader.Gui.NinjaScript.IndicatorRenderBase
	{
		private OrderFlowTradeDetector[] cacheOrderFlowTradeDetector;
		public OrderFlowTradeDetector OrderFlowTradeDetector(TradeDetectorBaseLargeVolumeOn baseLargeVolumeOn, int minimumVolumeForMarker, int maximumMarkerSize, TradeDetectorSizeBase baseMarkerSizeOn, bool hoverValues)
		{
			return OrderFlowTradeDetector(Input, baseLargeVolumeOn, minimumVolumeForMarker, maximumMarkerSize, baseMarkerSizeOn, hoverValues);
		}

		public OrderFlowTradeDetector OrderFlowTradeDetector(ISeries<double> input, TradeDetectorBaseLargeVolumeOn baseLargeVolumeOn, int minimumVolumeForMarker, int maximumMarkerSize, TradeDetectorSizeBase baseMarkerSizeOn, bool hoverValues)
		{
			if (cacheOrderFlowTradeDetector != null)
				for (int idx = 0; idx < cacheOrderFlowTradeDetector.Length; idx++)
					if (cacheOrderFlowTradeDetector[idx] != null && cacheOrderFlowTradeDetector[idx].BaseLargeVolumeOn == baseLargeVolumeOn && cacheOrderFlowTradeDetector[idx].MinimumVolumeForMarker == minimumVolumeForMarker && cacheOrderFlowTradeDetector[idx].MaximumMarkerSize == maximumMarkerSize && cacheOrderFlowTradeDetector[idx].BaseMarkerSizeOn == baseMarkerSizeOn && cacheOrderFlowTradeDetector[idx].HoverValues == hoverValues && cacheOrderFlowTradeDetector[idx].EqualsInput(input))
						return cacheOrderFlowTradeDetector[idx];
			return CacheIndicator<OrderFlowTradeDetector>(new OrderFlowTradeDetector(){ BaseLargeVolumeOn = baseLargeVolumeOn, MinimumVolumeForMarker = minimumVolumeForMarker, MaximumMarkerSize = maximumMarkerSize, BaseMarkerSizeOn = baseMarkerSizeOn, HoverValues = hoverValues }, input, ref cacheOrderFlowTradeDetector);
		}
	}
}

#endregion
