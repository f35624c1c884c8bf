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

	/// <summary>
	/// Sessions of one calendar day each. As in the host, the bounds are only known once
	/// GetNextSession has found the session that holds a time.
	/// </summary>
	public class SessionIterator
	{
		private readonly bool minute;

		public SessionIterator(Bars bars)
		{
			minute = bars.chart.BarsPeriod.BarsPeriodType == BarsPeriodType.Minute;
		}

		/// <summary>Minute bars: the day's session, to midnight (a bar stamped midnight ends the session before when the end time stamp is included). Longer bars: the session ends at the bar's time.</summary>
		public bool GetNextSession(DateTime time, bool includesEndTimeStamp)
		{
			ActualSessionEnd = !minute ? time : includesEndTimeStamp && time == time.Date ? time : time.Date.AddDays(1);
			ActualSessionBegin = minute ? ActualSessionEnd.AddDays(-1) : time.Date;
			return true;
		}

		public DateTime ActualSessionBegin { get; private set; }
		public DateTime ActualSessionEnd { get; private set; }
	}

	public class TradingHours
	{
	}
}
