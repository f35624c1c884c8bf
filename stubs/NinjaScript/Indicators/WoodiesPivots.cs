// Stand-in for NinjaTrader's own system indicator WoodiesPivots and its HLCCalculationModeWoodie, which only
// Strategy.cs and MarketAnalyzerColumn.cs name: it needs NinjaTrader's pivot data, so it holds the settings its
// factory sets and computes nothing.
#region Using declarations
using System.ComponentModel.DataAnnotations;

using NinjaTrader.NinjaScript;
#endregion

namespace NinjaTrader.NinjaScript.Indicators
{
	/// <summary>
	/// Where the prior day's high, low and close come from.
	/// </summary>
	public enum HLCCalculationModeWoodie
	{
		DailyBars,
		IntradayData,
		UserDefinedValues
	}

	public class WoodiesPivots : Indicator
	{
		protected override void OnStateChange()
		{
			if (State == State.SetDefaults)
			{
				Description				= "Stand-in for WoodiesPivots: computes nothing.";
				Name					= "WoodiesPivots";
			}
		}

		#region Properties
		[NinjaScriptProperty]
		[Display(Name = "PriorDayHlc", GroupName = "NinjaScriptParameters", Order = 0)]
		public HLCCalculationModeWoodie PriorDayHlc
		{ get; set; }

		[NinjaScriptProperty]
		[Display(Name = "Width", GroupName = "NinjaScriptParameters", Order = 1)]
		public int Width
		{ get; set; }
		#endregion
	}
}

#region NinjaScript generated code. Neither change nor remove.

namespace NinjaTrader.NinjaScript.Indicators
{
	public partial class Indicator : NinjaTrader.Gui.NinjaScript.IndicatorRenderBase
	{
		private WoodiesPivots[] cacheWoodiesPivots;
		public WoodiesPivots WoodiesPivots(HLCCalculationModeWoodie priorDayHlc, int width)
		{
			return WoodiesPivots(Input, priorDayHlc, width);
		}

		public WoodiesPivots WoodiesPivots(ISeries<double> input, HLCCalculationModeWoodie priorDayHlc, int width)
		{
			if (cacheWoodiesPivots != null)
				for (int idx = 0; idx < cacheWoodiesPivots.Length; idx++)
					if (cacheWoodiesPivots[idx] != null && cacheWoodiesPivots[idx].PriorDayHlc == priorDayHlc && cacheWoodiesPivots[idx].Width == width && cacheWoodiesPivots[idx].EqualsInput(input))
						return cacheWoodiesPivots[idx];
			return CacheIndicator<WoodiesPivots>(new WoodiesPivots(){ PriorDayHlc = priorDayHlc, Width = width }, input, ref cacheWoodiesPivots);
		}
	}
}

#endregion
