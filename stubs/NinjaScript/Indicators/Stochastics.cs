// Stand-in for NinjaTrader's own system indicator Stochastics (plots D and K on 0..100), computed with MIN, MAX and SMA.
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
	public class Stochastics : Indicator
	{
		private Series<double> fastK;
		private MIN min;
		private MAX max;
		private SMA smoothK;
		private SMA smoothD;

		protected override void OnStateChange()
		{
			if (State == State.SetDefaults)
			{
				Description				= "The Stochastics plots the close within the Low..High range of the last PeriodK bars: K is that fast %K smoothed over Smooth bars, D the average of K over PeriodD bars.";
				Name					= "Stochastics";
				IsSuspendedWhileInactive		= true;
				PeriodD					= 7;
				PeriodK					= 14;
				Smooth					= 3;
				// No Lower and Upper lines at 20 and 80 are added, unlike NinjaTrader's
				// Stochastics, which draws them.
				AddPlot(Brushes.CornflowerBlue, "D");
				AddPlot(Brushes.Goldenrod, "K");
			}
			else if (State == State.DataLoaded)
			{
				fastK	= new Series<double>(this);
				min		= MIN(Low, PeriodK);
				max		= MAX(High, PeriodK);
				smoothK	= SMA(fastK, Smooth);
				smoothD	= SMA(K, PeriodD);
			}
		}

		protected override void OnBarUpdate()
		{
			double lowest	= min[0];
			double range	= max[0] - lowest;

			// A window without range has no place for the close: the previous fast %K carries on
			// (50, the middle, on the first bar).
			if (range == 0)
				fastK[0] = CurrentBar == 0 ? 50 : fastK[1];
			else
				fastK[0] = 100 * (Close[0] - lowest) / range;

			K[0] = smoothK[0];
			D[0] = smoothD[0];
		}

		#region Properties
		[Browsable(false)]
		[XmlIgnore]
		public Series<double> D
		{
			get { return Values[0]; }
		}

		[Browsable(false)]
		[XmlIgnore]
		public Series<double> K
		{
			get { return Values[1]; }
		}

		[Range(1, int.MaxValue), NinjaScriptProperty]
		[Display(Name = "PeriodD", GroupName = "NinjaScriptParameters", Order = 0)]
		public int PeriodD
		{ get; set; }

		[Range(1, int.MaxValue), NinjaScriptProperty]
		[Display(Name = "PeriodK", GroupName = "NinjaScriptParameters", Order = 1)]
		public int PeriodK
		{ get; set; }

		[Range(1, int.MaxValue), NinjaScriptProperty]
		[Display(Name = "Smooth", GroupName = "NinjaScriptParameters", Order = 2)]
		public int Smooth
		{ get; set; }
		#endregion
	}
}

#region NinjaScript generated code. Neither change nor remove.

namespace NinjaTrader.NinjaScript.Indicators
{
	public partial class Indicator : NinjaTrader.Gui.NinjaScript.IndicatorRenderBase
	{
		private Stochastics[] cacheStochastics;
		public Stochastics Stochastics(int periodD, int periodK, int smooth)
		{
			return Stochastics(Input, periodD, periodK, smooth);
		}

		public Stochastics Stochastics(ISeries<double> input, int periodD, int periodK, int smooth)
		{
			if (cacheStochastics != null)
				for (int idx = 0; idx < cacheStochastics.Length; idx++)
					if (cacheStochastics[idx] != null && cacheStochastics[idx].PeriodD == periodD && cacheStochastics[idx].PeriodK == periodK && cacheStochastics[idx].Smooth == smooth && cacheStochastics[idx].EqualsInput(input))
						return cacheStochastics[idx];
			return CacheIndicator<Stochastics>(new Stochastics(){ PeriodD = periodD, PeriodK = periodK, Smooth = smooth }, input, ref cacheStochastics);
		}
	}
}

#endregion
