// Stand-in for NinjaTrader's own system indicator WoodiesCCI (Woodie's CCI), which only Strategy.cs and
// MarketAnalyzerColumn.cs name: it holds the settings its factory sets and computes nothing.
#region Using declarations
using System.ComponentModel.DataAnnotations;

using NinjaTrader.NinjaScript;
#endregion

namespace NinjaTrader.NinjaScript.Indicators
{
	public class WoodiesCCI : Indicator
	{
		/// <summary>
		/// No plots and no defaults are added here, unlike NinjaTrader's WoodiesCCI, which plots
		/// its CCI lines and sets default periods.
		/// </summary>
		protected override void OnStateChange()
		{
			if (State == State.SetDefaults)
			{
				Description				= "Stand-in for WoodiesCCI: computes nothing.";
				Name					= "WoodiesCCI";
			}
		}

		#region Properties
		[NinjaScriptProperty]
		[Display(Name = "ChopIndicatorWidth", GroupName = "NinjaScriptParameters", Order = 0)]
		public int ChopIndicatorWidth
		{ get; set; }

		[NinjaScriptProperty]
		[Display(Name = "NeutralBars", GroupName = "NinjaScriptParameters", Order = 1)]
		public int NeutralBars
		{ get; set; }

		[NinjaScriptProperty]
		[Display(Name = "Period", GroupName = "NinjaScriptParameters", Order = 2)]
		public int Period
		{ get; set; }

		[NinjaScriptProperty]
		[Display(Name = "PeriodEma", GroupName = "NinjaScriptParameters", Order = 3)]
		public int PeriodEma
		{ get; set; }

		[NinjaScriptProperty]
		[Display(Name = "PeriodLinReg", GroupName = "NinjaScriptParameters", Order = 4)]
		public int PeriodLinReg
		{ get; set; }

		[NinjaScriptProperty]
		[Display(Name = "PeriodTurbo", GroupName = "NinjaScriptParameters", Order = 5)]
		public int PeriodTurbo
		{ get; set; }

		[NinjaScriptProperty]
		[Display(Name = "SideWinderLimit0", GroupName = "NinjaScriptParameters", Order = 6)]
		public int SideWinderLimit0
		{ get; set; }

		[NinjaScriptProperty]
		[Display(Name = "SideWinderLimit1", GroupName = "NinjaScriptParameters", Order = 7)]
		public int SideWinderLimit1
		{ get; set; }

		[NinjaScriptProperty]
		[Display(Name = "SideWinderWidth", GroupName = "NinjaScriptParameters", Order = 8)]
		public int SideWinderWidth
		{ get; set; }
		#endregion
	}
}

#region NinjaScript generated code. Neither change nor remove.

namespace NinjaTrader.NinjaScript.Indicators
{
	public partial class Indicator : NinjaTrader.Gui.NinjaScript.IndicatorRenderBase
	{
		private WoodiesCCI[] cacheWoodiesCCI;
		public WoodiesCCI WoodiesCCI(int chopIndicatorWidth, int neutralBars, int period, int periodEma, int periodLinReg, int periodTurbo, int sideWinderLimit0, int sideWinderLimit1, int sideWinderWidth)
		{
			return WoodiesCCI(Input, chopIndicatorWidth, neutralBars, period, periodEma, periodLinReg, periodTurbo, sideWinderLimit0, sideWinderLimit1, sideWinderWidth);
		}

		public WoodiesCCI WoodiesCCI(ISeries<double> input, int chopIndicatorWidth, int neutralBars, int period, int periodEma, int periodLinReg, int periodTurbo, int sideWinderLimit0, int sideWinderLimit1, int sideWinderWidth)
		{
			if (cacheWoodiesCCI != null)
				for (int idx = 0; idx < cacheWoodiesCCI.Length; idx++)
					if (cacheWoodiesCCI[idx] != null && cacheWoodiesCCI[idx].ChopIndicatorWidth == chopIndicatorWidth && cacheWoodiesCCI[idx].NeutralBars == neutralBars && cacheWoodiesCCI[idx].Period == period && cacheWoodiesCCI[idx].PeriodEma == periodEma && cacheWoodiesCCI[idx].PeriodLinReg == periodLinReg && cacheWoodiesCCI[idx].PeriodTurbo == periodTurbo && cacheWoodiesCCI[idx].SideWinderLimit0 == sideWinderLimit0 && cacheWoodiesCCI[idx].SideWinderLimit1 == sideWinderLimit1 && cacheWoodiesCCI[idx].SideWinderWidth == sideWinderWidth && cacheWoodiesCCI[idx].EqualsInput(input))
						return cacheWoodiesCCI[idx];
			return CacheIndicator<WoodiesCCI>(new WoodiesCCI(){ ChopIndicatorWidth = chopIndicatorWidth, NeutralBars = neutralBars, Period = period, PeriodEma = periodEma, PeriodLinReg = periodLinReg, PeriodTurbo = periodTurbo, SideWinderLimit0 = sideWinderLimit0, SideWinderLimit1 = sideWinderLimit1, SideWinderWidth = sideWinderWidth }, input, ref cacheWoodiesCCI);
		}
	}
}

#endregion
