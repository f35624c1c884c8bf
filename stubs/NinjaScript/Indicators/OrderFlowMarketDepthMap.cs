// Stand-in for NinjaTrader's own system indicator OrderFlowMarketDepthMap and its enums, which only Strategy.cs
// and MarketAnalyzerColumn.cs name: it needs NinjaTrader's market depth data, so it holds the settings its factory
// sets and computes nothing.
#region Using declarations
using System.ComponentModel.DataAnnotations;

using NinjaTrader.NinjaScript;
#endregion

namespace NinjaTrader.NinjaScript.Indicators
{
	/// <summary>
	/// How the volume range of the map's shading is set.
	/// </summary>
	public enum BaseVolumeRange
	{
		Automatic,
		Fixed
	}

	/// <summary>
	/// How the opacity grows with the volume.
	/// </summary>
	public enum OpacityDistribution
	{
		Linear,
		Logarithmic
	}

	public class OrderFlowMarketDepthMap : Indicator
	{
		/// <summary>
		/// Only Name and Description are set, with no parameter defaults or plots, so each property
		/// stays 0, false or the first enum member until the factory sets it, unlike NinjaTrader's
		/// indicator, which sets its own defaults.
		/// </summary>
		protected override void OnStateChange()
		{
			if (State == State.SetDefaults)
			{
				Description				= "Stand-in for OrderFlowMarketDepthMap: computes nothing.";
				Name					= "OrderFlowMarketDepthMap";
			}
		}

		#region Properties
		[NinjaScriptProperty]
		[Display(Name = "BaseRange", GroupName = "NinjaScriptParameters", Order = 0)]
		public BaseVolumeRange BaseRange
		{ get; set; }

		[NinjaScriptProperty]
		[Display(Name = "MaxRange", GroupName = "NinjaScriptParameters", Order = 1)]
		public int MaxRange
		{ get; set; }

		[NinjaScriptProperty]
		[Display(Name = "MinRange", GroupName = "NinjaScriptParameters", Order = 2)]
		public int MinRange
		{ get; set; }

		[NinjaScriptProperty]
		[Display(Name = "OpacityDistribution", GroupName = "NinjaScriptParameters", Order = 3)]
		public OpacityDistribution OpacityDistribution
		{ get; set; }

		[NinjaScriptProperty]
		[Display(Name = "DepthMargin", GroupName = "NinjaScriptParameters", Order = 4)]
		public int DepthMargin
		{ get; set; }

		[NinjaScriptProperty]
		[Display(Name = "ExtendLastKnown", GroupName = "NinjaScriptParameters", Order = 5)]
		public bool ExtendLastKnown
		{ get; set; }

		[NinjaScriptProperty]
		[Display(Name = "ShowBidAskLine", GroupName = "NinjaScriptParameters", Order = 6)]
		public bool ShowBidAskLine
		{ get; set; }
		#endregion
	}
}

#region NinjaScript generated code. Neither change nor remove.

namespace NinjaTrader.NinjaScript.Indicators
{
	public partial class Indicator : NinjaTrader.Gui.NinjaScript.IndicatorRenderBase
	{
		private OrderFlowMarketDepthMap[] cacheOrderFlowMarketDepthMap;
		public OrderFlowMarketDepthMap OrderFlowMarketDepthMap(BaseVolumeRange baseRange, int maxRange, int minRange, OpacityDistribution opacityDistribution, int depthMargin, bool extendLastKnown, bool showBidAskLine)
		{
			return OrderFlowMarketDepthMap(Input, baseRange, maxRange, minRange, opacityDistribution, depthMargin, extendLastKnown, showBidAskLine);
		}

		public OrderFlowMarketDepthMap OrderFlowMarketDepthMap(ISeries<double> input, BaseVolumeRange baseRange, int maxRange, int minRange, OpacityDistribution opacityDistribution, int depthMargin, bool extendLastKnown, bool showBidAskLine)
		{
			if (cacheOrderFlowMarketDepthMap != null)
				for (int idx = 0; idx < cacheOrderFlowMarketDepthMap.Length; idx++)
					if (cacheOrderFlowMarketDepthMap[idx] != null && cacheOrderFlowMarketDepthMap[idx].BaseRange == baseRange && cacheOrderFlowMarketDepthMap[idx].MaxRange == maxRange && cacheOrderFlowMarketDepthMap[idx].MinRange == minRange && cacheOrderFlowMarketDepthMap[idx].OpacityDistribution == opacityDistribution && cacheOrderFlowMarketDepthMap[idx].DepthMargin == depthMargin && cacheOrderFlowMarketDepthMap[idx].ExtendLastKnown == extendLastKnown && cacheOrderFlowMarketDepthMap[idx].ShowBidAskLine == showBidAskLine && cacheOrderFlowMarketDepthMap[idx].EqualsInput(input))
						return cacheOrderFlowMarketDepthMap[idx];
			return CacheIndicator<OrderFlowMarketDepthMap>(new OrderFlowMarketDepthMap(){ BaseRange = baseRange, MaxRange = maxRange, MinRange = minRange, OpacityDistribution = opacityDistribution, DepthMargin = depthMargin, ExtendLastKnown = extendLastKnown, ShowBidAskLine = showBidAskLine }, input, ref cacheOrderFlowMarketDepthMap);
		}
	}
}

#endregion
