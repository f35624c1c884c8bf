#region Using declarations
using System;
using System.ComponentModel; // Needed to Refresh Properties
using System.ComponentModel.DataAnnotations;
using System.Windows.Media;
using NinjaTrader.Cbi;
using NinjaTrader.Data;

using NinjaTrader.NinjaScript;
#endregion

// This namespace holds Indicators in this folder and is required. Do not change it. 
namespace NinjaTrader.NinjaScript.Indicators
{
	public class StdDev : Indicator
	{
		private Series<double>   sumSeries;

		protected override void OnStateChange()
		{
			if (State == State.SetDefaults)
			{
				Description						= NinjaTrader.Custom.Resource.NinjaScriptIndicatorDescriptionStdDev;
				Name							= NinjaTrader.Custom.Resource.NinjaScriptIndicatorNameStdDev;
				IsOverlay						= false;
				//Disable this property if your indicator requires custom values that cumulate with each new market data event. 
				//See Help Guide for additional information.
				IsSuspendedWhileInactive		= true;
				Period							= 14;
				AddPlot(Brushes.DarkCyan, NinjaTrader.Custom.Resource.NinjaScriptIndicatorNameStdDev);
			}
			else if (State == State.DataLoaded)
			{
				// The MaximumBarsLookBack setting will affect the accuracy of the calculation results, but it enables using the indicator instance on large numbers of input series.
				// Be aware MaximumBarsLookBack will impact the time the indicator takes to load across many instruments or on large data sets.
				sumSeries					= new Series<double>(this, Period <= 256 ? MaximumBarsLookBack.TwoHundredFiftySix : MaximumBarsLookBack.Infinite);
			}
		}

		protected override void OnBarUpdate()
		{
			// One value has zero deviation; it also seeds the running sum.
			if (CurrentBar < 1)
			{
				Value[0] = 0;
				sumSeries[0] = Input[0];
				return;
			}

			// Rebuilt from sumSeries[1] on every call, so repeated ticks of one bar don't
			// accumulate. Adds the newest input and drops the one Period bars back.
			sumSeries[0] = Input[0] + sumSeries[1] - (CurrentBar >= Period ? Input[Period] : 0);

			double ma = sumSeries[0] / Math.Min(CurrentBar + 1, Period);

			double sum = 0;
			// Visits the same min(CurrentBar + 1, Period) inputs the mean used, and the root
			// divides by that count: inputs 2 and 4 give mean 3 and deviation 1.
			for (int idx = Math.Min(CurrentBar, Period - 1); idx >= 0; idx--)
				sum += (Input[idx] - ma) * (Input[idx] - ma);

			Value[0] = Math.Sqrt(sum / Math.Min(CurrentBar + 1, Period));
		}

		#region Properties
		/// <summary>
		/// Specifies the amount of data points loaded for the calculation
		/// </summary>
		[NinjaScriptProperty]
		[Range(1, int.MaxValue)]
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
		private StdDev[] cacheStdDev;
		public StdDev StdDev(int period)
		{
			return StdDev(Input, period);
		}

		public StdDev StdDev(ISeries<double> input, int period)
		{
			if (cacheStdDev != null)
				for (int idx = 0; idx < cacheStdDev.Length; idx++)
					if (cacheStdDev[idx] != null && cacheStdDev[idx].Period == period && cacheStdDev[idx].EqualsInput(input))
						return cacheStdDev[idx];
			return CacheIndicator<StdDev>(new StdDev(){ Period = period }, input, ref cacheStdDev);
		}
	}
}

#endregion
