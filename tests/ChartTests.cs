using System;
using System.Collections.Generic;
using System.Linq;
using NinjaTrader.NinjaScript;
using NinjaTrader.NinjaScript.Indicators;
using Xunit;

namespace Brivovik.Tests
{
	/// <summary>Bars for the tests: each row is open, high, low, close of one daily bar from 2017-01-02.</summary>
	public static class TestBars
	{
		public static List<Bar> Daily(params double[][] ohlc)
		{
			return ohlc.Select((b, i) => new Bar(new DateTime(2017, 1, 2).AddDays(i), b[0], b[1], b[2], b[3])).ToList();
		}

		public static List<Bar> Shipped()
		{
			return Chart.FromCsv("bars.csv").Data.ToList();
		}

		/// <summary>max(H0, H1, C2) - min(L0, L1, C2) of bar i; bars 0 and 1 use their own range.</summary>
		public static double Range3(List<Bar> b, int i)
		{
			return i < 2 ? b[i].High - b[i].Low
				: Math.Max(Math.Max(b[i].High, b[i - 1].High), b[i - 2].Close) - Math.Min(Math.Min(b[i].Low, b[i - 1].Low), b[i - 2].Close);
		}

		/// <summary>Runs a script through the chart's per-bar stepping (behind the licence check) and returns its chart.</summary>
		public static Chart Run(NinjaScriptBase script, List<Bar> bars, int realtimeBars = 0)
		{
			Chart chart = new Chart(bars, realtimeBars);
			chart.Run(script);
			return chart;
		}
	}

	public class SystemIndicatorTests
	{
		private static readonly List<Bar> Bars = TestBars.Daily(
			new[] { 10, 12, 9, 11.0 },
			new[] { 11, 13, 10, 12.0 },
			new[] { 12, 12.5, 8, 9.0 },
			new[] { 9, 10, 7, 10.0 },
			new[] { 10, 15, 10, 14.0 },
			new[] { 14, 14.5, 13, 13.0 });

		private static double At(Indicator indicator, int bar)
		{
			return indicator.Value.GetValueAt(bar);
		}

		[Fact]
		public void AtrAveragesTrueRangesIncludingGaps()
		{
			ATR atr = new ATR { Period = 3 };
			TestBars.Run(atr, Bars);
			// true ranges 3, 3, 4.5 (low 8 against close 12), 3, 5 (high 15 against close 10)
			Assert.Equal(3.5, At(atr, 2), 9);
			Assert.Equal((2 * 10.0 / 3 + 5) / 3, At(atr, 4), 9);
		}

		[Fact]
		public void EmaSmaAndStdDevOfClose()
		{
			EMA ema = new EMA { Period = 3 };
			SMA sma = new SMA { Period = 3 };
			StdDev stdDev = new StdDev { Period = 3 };
			TestBars.Run(ema, Bars);
			TestBars.Run(sma, Bars);
			TestBars.Run(stdDev, Bars);
			// closes 11, 12, 9, 10, 14, 13; EMA weight 2 / (3 + 1)
			Assert.Equal(12.0625, At(ema, 4), 9);
			Assert.Equal(11.5, At(sma, 1), 9);
			Assert.Equal(37 / 3.0, At(sma, 5), 9);
			// 9, 10, 14: mean 11, squared deviations 4 + 1 + 9
			Assert.Equal(Math.Sqrt(14 / 3.0), At(stdDev, 4), 9);
		}

		[Fact]
		public void MinRescansWhenTheLowestBarLeavesTheWindow()
		{
			MinOfLows min = new MinOfLows();
			TestBars.Run(min, Bars);
			// lows 9, 10, 8, 7, 10, 13 over 2 bars
			Assert.Equal(new[] { 9, 9, 8, 7, 7, 10.0 }, Enumerable.Range(0, 6).Select(i => min.Seen.GetValueAt(i)));
		}

		[Fact]
		public void ChildFirstAskedPartWayThroughEqualsOneRunFromTheStart()
		{
			List<Bar> bars = TestBars.Shipped();
			LateChild early = new LateChild { From = 0 }, late = new LateChild { From = 40 };
			TestBars.Run(early, bars, 5);
			TestBars.Run(late, bars, 5);
			for (int bar = 40; bar < bars.Count; bar++)
				Assert.Equal(early.Seen.GetValueAt(bar), late.Seen.GetValueAt(bar), 9);
		}

		/// <summary>Reads MIN(Low, 2) on each bar.</summary>
		private class MinOfLows : Indicator
		{
			public Series<double> Seen;

			protected override void OnStateChange()
			{
				if (State == State.DataLoaded)
					Seen = new Series<double>(this);
			}

			protected override void OnBarUpdate()
			{
				Seen[0] = MIN(Low, 2)[0];
			}
		}

		/// <summary>From bar From on, reads an EMA of an SMA of its own series, as KaosRatio does.</summary>
		private class LateChild : Indicator
		{
			public int From;
			public Series<double> Seen;
			private Series<double> range;

			protected override void OnStateChange()
			{
				if (State == State.DataLoaded)
				{
					Seen = new Series<double>(this);
					range = new Series<double>(this);
				}
			}

			protected override void OnBarUpdate()
			{
				range[0] = High[0] - Low[0];
				if (CurrentBar >= From)
					Seen[0] = EMA(SMA(range, 5), 3)[0] + StdDev(range, 4)[0];
			}
		}
	}
}
