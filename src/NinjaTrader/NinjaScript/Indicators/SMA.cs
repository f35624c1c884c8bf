#region Using declarations
using System;
using System.ComponentModel; // Needed to Refresh Properties
using System.ComponentModel.DataAnnotations;
using System.Windows.Media;
using NinjaTrader.Cbi;
using NinjaTrader.Data;

using NinjaTrader.NinjaScript;
#endregion

namespace NinjaTrader.NinjaScript.Indicators
{
	public class SMA : Indicator
	{
		private double priorSum;
		private double sum;
		
		protected override void OnStateChange()
		{
			if (State == State.SetDefaults)
			{
				Description				= NinjaTrader.Custom.Resource.NinjaScriptIndicatorDescriptionSMA;
				Name					= NinjaTrader.Custom.Resource.NinjaScriptIndicatorNameSMA;
				IsOverlay				= true;
				//Disable this property if your indicator requires custom values that cumulate with each new market data event. 
				//See Help Guide for additional information.
				IsSuspendedWhileInactive			= true;
				Period					= 14;
				AddPlot(Brushes.Goldenrod, NinjaTrader.Custom.Resource.NinjaScriptIndicatorNameSMA);
			}
			else if (State == State.Configure)
			{
				priorSum = 0;
				sum = 0;
			}
		}

		protected override void OnBarUpdate()
		{
			// Version to take advantage of the fact that some data series (i.e. Renko and Range bars) support removing the last bar in order 
			//  to avoid the need for needlessly recalculating the sum of the full period
			if (BarsArray[0].BarsType.IsRemoveLastBarSupported)
			{
				if (CurrentBar == 0)
				{
					Value[0] = Input[0];
					return;
				}
				
				// Recovers the previous sum from the previous average times the count it covered:
				// at CurrentBar 5 with Period 14 that is 5 inputs, and the new sum is divided by
				// 6.
				double lastSum = Value[1] * Math.Min(CurrentBar, Period);

				// Once the window is full, the input leaving it is subtracted and the divisor
				// stays Period.
				if (CurrentBar >= Period)
					Value[0] = (lastSum + Input[0] - Input[Period]) / Math.Min(CurrentBar, Period);
				else
					Value[0] = (lastSum + Input[0]) / (Math.Min(CurrentBar, Period) + 1);
			}
			else
			{
				// Snapshots the sum at a bar's first tick so later ticks of the same bar replace
				// its input instead of adding it again.
				if (IsFirstTickOfBar)
					priorSum = sum;

				sum = priorSum + Input[0] - (CurrentBar >= Period ? Input[Period] : 0);
				Value[0] = sum / (CurrentBar < Period ? CurrentBar + 1 : Period);
			}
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
		private SMA[] cacheSMA;
		public SMA SMA(int period)
		{
			return SMA(Input, period);
		}

		public SMA SMA(ISeries<double> input, int period)
		{
			if (cacheSMA != null)
				for (int idx = 0; idx < cacheSMA.Length; idx++)
					if (cacheSMA[idx] != null && cacheSMA[idx].Period == period && cacheSMA[idx].EqualsInput(input))
						return cacheSMA[idx];
			return CacheIndicator<SMA>(new SMA(){ Period = period }, input, ref cacheSMA);
		}
	}
}

#endregion
