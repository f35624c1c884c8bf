// Stand-in for NinjaTrader's API: NinjaTrader.Data (bars, their period and sessions).
using System;

namespace NinjaTrader.Data
{
	public enum BarsPeriodType { Minute, Day, Week, Month, Year }

	public class BarsPeriod
	{
		public BarsPeriod(BarsPeriodType barsPeriodType, int value)
		{
			BarsPeriodType = barsPeriodType;
			Value = value;
		}

		public BarsPeriodType BarsPeriodType { get; }
		public int Value { get; }
	}

	public class BarsType
	{
		/// <summary>Time-based bars can't drop their last bar.</summary>
		public bool IsRemoveLastBarSupported { get { return false; } }
	}

	public class Bars
	{
		internal Bars(NinjaTrader.NinjaScript.Chart chart) { this.chart = chart; }

		internal readonly NinjaTrader.NinjaScript.Chart chart;

		/// <summary>The share of the forming bar's ticks played so far; 1 for a closed bar.</summary>
		public double PercentComplete { get { return chart.PercentComplete; } }

		public BarsType BarsType { get; } = new BarsType();
	}

	/// <summary>The session of the bar being processed: one session a calendar day of the bar's time.</summary>
	public class SessionIterator
	{
		public SessionIterator(Bars bars)
		{
			DateTime time = bars.chart.TimeAt(bars.chart.Cursor);
			ActualSessionBegin = time.Date;
			ActualSessionEnd = bars.chart.BarsPeriod.BarsPeriodType == BarsPeriodType.Minute ? time.Date.AddDays(1) : time;
		}

		public DateTime ActualSessionBegin { get; }
		public DateTime ActualSessionEnd { get; }
	}

	public class TradingHours
	{
	}
}
