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
	/// <summary>
	/// Exponentially Weighted Average. A technical indicator useful for determining stop placements by calculating a 
	/// running average over an arbitrary price series for a specified amount of data points (bars). 
	/// The weight for each bars data point declines exponetially over time.
	/// </summary>
	public class EMA : Indicator
	{
		private double constant1, constant2;
		
		protected override void OnStateChange()
		{
			if (State == State.SetDefaults)
			{
				Description					= NinjaTrader.Custom.Resource.NinjaScriptIndicatorDescriptionEMA;
				Name						= NinjaTrader.Custom.Resource.NinjaScriptIndicatorNameEMA;
				IsOverlay					= true;
				//Disable this property if your indicator requires custom values that cumulate with each new market data event. 
				//See Help Guide for additional information.
				IsSuspendedWhileInactive	= true;
				Period						= 14;
				AddPlot(Brushes.Goldenrod, NinjaTrader.Custom.Resource.NinjaScriptIndicatorNameEMA);
			}
			else if (State == State.Configure)
			{
				// Weights the newest input by 2 / (Period + 1) and the previous value by the rest;
				// Period 14 gives about 0.133 and 0.867.
				constant1 = 2.0 / (1 + Period);
				constant2 = 1.0 - (2.0 / (1 + Period));
			}
		}

		/// <summary>
		/// Calculation of the indicator.
		/// </summary>
		protected override void OnBarUpdate()
		{
			// The first bar seeds the average with its input, since no Value[1] exists yet.
			Value[0] = (CurrentBar == 0 ? Input[0] : Input[0] * constant1 + constant2 * Value[1]);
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
		private EMA[] cacheEMA;
		public EMA EMA(int period)
		{
			return EMA(Input, period);
		}

		public EMA EMA(ISeries<double> input, int period)
		{
			if (cacheEMA != null)
				for (int idx = 0; idx < cacheEMA.Length; idx++)
					if (cacheEMA[idx] != null && cacheEMA[idx].Period == period && cacheEMA[idx].EqualsInput(input))
						return cacheEMA[idx];
			return CacheIndicator<EMA>(new EMA(){ Period = period }, input, ref cacheEMA);
		}
	}
}

#endregion
