/*
 * Plots the lowest input value over the last Period bars, current bar included. It keeps the
 * minimum found so far and the bar it came from. It rescans the older bars only when that bar
 * leaves the window. A snapshot taken on the first call for each bar lets later calls on the same
 * bar start from the value held before that bar.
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
	public class MIN : Indicator
	{
		private int lastBar, runningBar, thisBar;
		private double lastMin, runningMin;
		
		protected override void OnStateChange()
		{
			if (State == State.SetDefaults)
			{
				Description				= NinjaTrader.Custom.Resource.NinjaScriptIndicatorDescriptionMIN;
				Name					= NinjaTrader.Custom.Resource.NinjaScriptIndicatorNameMIN;
				IsOverlay				= true;
				//Disable this property if your indicator requires custom values that cumulate with each new market data event. 
				//See Help Guide for additional information.
				IsSuspendedWhileInactive		= true;
				Period					= 14;
				AddPlot(Brushes.Green, "MIN");
			}
			else if (State == State.Configure)
			{
				// Clears state so a reconfigured instance starts from nothing.
				lastBar = 0;
	  			lastMin = 0;
		  		runningMin = 0;
			 	runningBar = 0;
  				thisBar = 0;
			}
		}

		protected override void OnBarUpdate()
		{
			// The first bar is its own minimum.
			if (CurrentBar == 0)
			{
				runningMin = Input[0];
				lastMin = Input[0];
				runningBar = 0;
				lastBar = 0;
				thisBar = 0;
				Value[0] = Input[0];
			}
			else
			{
						
				// True once the stored minimum's bar has left the window. E.g. with Period 3,
				// CurrentBar 5 and runningBar 2, 5-2 = 3 ≥ 3, so bars 3 and 4 (n = 2, 1) are
				// rescanned.
				if ( (CurrentBar - runningBar) >= (Period))		// recalc runningMin after N bars
				{
					runningMin = double.MaxValue;
					
					// Walks from the oldest bar still in the window toward the newest, leaving out
					// the current bar, which is compared afterward. The <= keeps the most recent
					// bar on ties. With Period 1 the loop runs zero times, and the current bar
					// alone decides.
					for (int n = Math.Min(CurrentBar, Period - 1); n > 0; n--)
					{
						if (Input[n] <= runningMin)
						{
							runningMin = Input[n];
							runningBar = CurrentBar - n;
						}
					}
				}

				// The snapshot is taken once per bar; further calls on the same bar reuse it.
				if (thisBar != CurrentBar)
				{
					lastMin = runningMin;
				 	lastBar = runningBar;
		  			thisBar = CurrentBar;
				}

			   	// An equal or lower value moves the minimum to this bar. Otherwise the snapshot is
			   	// restored, so a lower value from an earlier call on this bar does not linger.
			   	if (Input[0] <= lastMin)
			   	{
					runningMin = Input[0];
				 	runningBar = CurrentBar;
			   	}
			   	else
			   	{
					runningMin = lastMin;
				 	runningBar = lastBar;
			   	}

				Value[0] = runningMin;
			}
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
		private MIN[] cacheMIN;
		public MIN MIN(int period)
		{
			return MIN(Input, period);
		}

		public MIN MIN(ISeries<double> input, int period)
		{
			// Returns a cached instance with the same period and input, or creates and records a
			// new one.
			if (cacheMIN != null)
				for (int idx = 0; idx < cacheMIN.Length; idx++)
					if (cacheMIN[idx] != null && cacheMIN[idx].Period == period && cacheMIN[idx].EqualsInput(input))
						return cacheMIN[idx];
			return CacheIndicator<MIN>(new MIN(){ Period = period }, input, ref cacheMIN);
		}
	}
}

#endregion
