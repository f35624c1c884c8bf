// Stand-in for NinjaTrader's own system indicator MAX (highest value over Period bars), the mirror of src's MIN.cs.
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
	public class MAX : Indicator
	{
		private int lastBar, runningBar, thisBar;
		private double lastMax, runningMax;
		
		protected override void OnStateChange()
		{
			if (State == State.SetDefaults)
			{
				Description				= "The Maximum shows the maximum of the last n bars.";
				Name					= "MAX";
				IsOverlay				= true;
				//Disable this property if your indicator requires custom values that cumulate with each new market data event. 
				//See Help Guide for additional information.
				IsSuspendedWhileInactive		= true;
				Period					= 14;
				AddPlot(Brushes.DarkCyan, "MAX");
			}
			else if (State == State.Configure)
			{
				lastBar = 0;
	  			lastMax = 0;
		  		runningMax = 0;
			 	runningBar = 0;
  				thisBar = 0;
			}
		}

		protected override void OnBarUpdate()
		{
			if (CurrentBar == 0)
			{
				runningMax = Input[0];
				lastMax = Input[0];
				runningBar = 0;
				lastBar = 0;
				thisBar = 0;
				Value[0] = Input[0];
			}
			else
			{
						
				// Rescans only when the bar holding the maximum has left the window. The scan
				// skips index 0, which the comparison below handles, and >= lets the more recent
				// of equal values win.
				if ( (CurrentBar - runningBar) >= (Period))		// recalc runningMax after N bars
				{
					runningMax = double.MinValue;
					
					for (int n = Math.Min(CurrentBar, Period - 1); n > 0; n--)
					{
						if (Input[n] >= runningMax)
						{
							runningMax = Input[n];
							runningBar = CurrentBar - n;
						}
					}
				}

				// Taken once per bar, so later ticks compare against the maximum without this
				// bar's earlier ticks, and a falling tick can undo a higher one.
				if (thisBar != CurrentBar)
				{
					lastMax = runningMax;
				 	lastBar = runningBar;
		  			thisBar = CurrentBar;
				}

			   	if (Input[0] >= lastMax)
			   	{
					runningMax = Input[0];
				 	runningBar = CurrentBar;
			   	}
			   	else
			   	{
					runningMax = lastMax;
				 	runningBar = lastBar;
			   	}

				Value[0] = runningMax;
			}
		}

		#region Properties
		/// <summary>
		/// Specifies the amount of data points loaded for the calculation
		/// </summary>
		[Range(1, int.MaxValue), NinjaScriptProperty]
		[Display(Name = "Period", GroupName = "NinjaScriptParameters", Order = 0)]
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
		private MAX[] cacheMAX;
		public MAX MAX(int period)
		{
			return MAX(Input, period);
		}

		public MAX MAX(ISeries<double> input, int period)
		{
			if (cacheMAX != null)
				for (int idx = 0; idx < cacheMAX.Length; idx++)
					if (cacheMAX[idx] != null && cacheMAX[idx].Period == period && cacheMAX[idx].EqualsInput(input))
						return cacheMAX[idx];
			return CacheIndicator<MAX>(new MAX(){ Period = period }, input, ref cacheMAX);
		}
	}
}

#endregion
