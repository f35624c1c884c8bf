using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Media;
using NinjaTrader.NinjaScript;
using NinjaTrader.NinjaScript.DrawingTools;
using NinjaTrader.NinjaScript.Indicators.BrivovikStatware;
using Xunit;

namespace Brivovik.Tests
{
	public class SwingAndCandlesTests
	{
		private static T Drawn<T>(NinjaScriptBase script, string tag) where T : DrawingTool
		{
			return script.DrawObjects.OfType<T>().SingleOrDefault(d => d.Tag == tag);
		}

		[Fact]
		public void SwingLineAndPricesSitOnTheHighestHighAndLowestLow()
		{
			// Bars 1 and 2 are inside bars (not counted), bar 3 makes the top high 27; the low
			// pivot found on bar 5 is bar 1 (low 18), so the high scan on bar 7 runs over bars
			// 2..7 (highs 22, 27, 26, 21, 23, 25) and must take bar 3, not the last bar at or above 22.
			// Bar 8's low 15 breaks the swing low 18: the new low swing runs from bar 3 to bar 8.
			BrivovikSwing_V99 swing = new BrivovikSwing_V99();
			TestBars.Run(swing, TestBars.Daily(
				new[] { 20, 24, 17, 22.0 }, new[] { 22, 23, 18, 19.0 }, new[] { 19, 22, 19.5, 21 },
				new[] { 21, 27, 20, 26.0 }, new[] { 26, 26, 19, 20.0 }, new[] { 20, 21, 18.5, 19 },
				new[] { 19, 23, 19, 22.5 }, new[] { 22.5, 25, 22, 24.5 }, new[] { 24.5, 24.5, 15, 16 }));
			Line last = swing.DrawObjects.OfType<Line>().Single(l => l.Anchors[1].Bar == 8);
			Assert.Equal((3, 27.0, 15.0), (last.Anchors[0].Bar, last.Anchors[0].Price, last.Anchors[1].Price));
			Text high = swing.DrawObjects.OfType<Text>().Single(t => t.Anchors[0].Bar == 3);
			Text low = swing.DrawObjects.OfType<Text>().Single(t => t.Anchors[0].Bar == 8);
			// a fifth of barSize away: on bar 7 max(25, 23, 19) - min(22, 19, 19) = 6, on bar 8 max(24.5, 25, 22.5) - 15 = 10
			Assert.Equal("27", high.DisplayText);
			Assert.Equal(27 + 6 / 5.0, high.Anchors[0].Price, 9);
			Assert.Equal("15", low.DisplayText);
			Assert.Equal(15 - 10 / 5.0, low.Anchors[0].Price, 9);
		}

		[Theory]
		// defaults: bar 5 ties the swing high 11 and breaks the low (7.5); inside bar 6 leaves the low on bar 5
		[InlineData(2, true, "(0,11) (2,8) (2,8) (5,11) (5,11) (5,7.5) (5,7.5) (7,9.5)",
			"10 11 9 10, 10 10.5 8.5 9, 9 9.5 8 8.2, 8.2 10 8.2 9.8, 9.8 11 9.5 10.8, 10.8 11 7.5 7.8, 8 9 7.8 7.9, 8 9.5 7.9 9.4")]
		// the same mirrored: inside bar 6 leaves the high on bar 5
		[InlineData(2, true, "(0,9) (2,12) (2,12) (5,9) (5,9) (5,12.5) (5,12.5) (7,10.5)",
			"10 11 9 10, 10 11.5 9.5 11, 11 12 10.5 11.8, 11.8 11.8 10 10.2, 10.2 10.5 9 9.2, 9.2 12.5 9 12.2, 12 12.2 11 12.1, 12 12.1 10.5 10.6")]
		// bar 4 ties the low and makes a high; inside bar 5, falling, holds both swings: the rise to it stays
		[InlineData(1, true, "(0,11) (1,8) (1,8) (2,11) (2,11) (3,8.4) (3,8.4) (4,10.8) (4,10.8) (4,8.4) (4,8.4) (5,10.5) (5,10.5) (6,8.8)",
			"10 11 9 10, 10 10.5 8 8.5, 8.5 11 8.5 10.5, 10.5 10.6 8.4 8.6, 8.6 10.8 8.4 10.5, 10 10.5 9 9.5, 9.5 9.8 8.8 9")]
		// bar 4 is outside bar 3, low first: its high follows its low, not the earlier high of bar 2
		[InlineData(1, false, "(0,11) (1,8) (1,8) (2,11) (2,11) (4,8.8) (4,8.8) (4,10.9)",
			"10 11 9 10, 10 10.5 8 8.5, 8.5 11 8.5 10.5, 10.5 10.8 9 10, 9.5 10.9 8.8 10.5")]
		// bar 5 is outside bar 4, low first, to a new high: the rise from bar 1 to bar 2 stays
		[InlineData(1, false, "(0,11) (1,8) (1,8) (2,11) (2,11) (3,8.6) (3,8.6) (5,11.5)",
			"10 11 9 10, 10 10.5 8 8.5, 8.5 11 8.5 10.5, 10.5 10.8 8.6 9, 9.5 10.5 9 9.2, 9 11.5 8.8 11.2")]
		// bar 3 is outside bar 2, closing down; inside bar 4, falling, makes a high, then a low after it
		[InlineData(1, true, "(0,9) (1,12) (1,12) (3,10) (3,10) (4,11.25) (4,11.25) (4,10.25)",
			"10 11 9 10, 10 12 9.5 11.5, 11 11 11 11, 11.5 11.5 10 10.5, 11 11.25 10.25 10.5")]
		// the same mirrored
		[InlineData(1, true, "(0,11) (1,8) (1,8) (3,10) (3,10) (4,8.75) (4,8.75) (4,9.75)",
			"10 11 9 10, 10 10.5 8 8.5, 9 9 9 9, 8.5 10 8.5 9.5, 9 9.75 8.75 9.5")]
		// bar 4, outside and closing up, breaks the low of bar 3, which came after its high: the line to
		// that low is redrawn to bar 4's, not left beside it
		[InlineData(1, true, "(0,11) (1,8) (1,8) (2,10) (2,10) (2,8.5) (2,8.5) (3,10.5) (3,10.5) (4,8.25) (4,8.25) (4,10.75)",
			"10 11 9 10, 10 10.5 8 8.5, 9 10 8.5 8.75, 9 10.5 8.5 9.5, 8.75 10.75 8.25 10.5")]
		// bar 4, outside and closing down, makes the high of the rise from bar 1 only if no bar since
		// reached higher: bar 2's 9.9 is the swing high
		[InlineData(1, false, "(0,11) (1,8) (1,8) (2,9.9) (2,9.9) (4,7.5)",
			"10 11 9 9.5, 9.5 10 8 8.5, 8.6 9.9 8.5 8.7, 8.7 9.2 8.4 8.5, 9 9.5 7.5 7.8")]
		// defaults: bar 7 makes its low, then its high; bar 8 ties that high and breaks the low, so the
		// zigzag goes down to bar 8's low before the rise to bar 9
		[InlineData(2, true, "(0,11) (2,8) (2,8) (4,11) (4,11) (7,9) (7,9) (7,11.2) (7,11.2) (8,8.8) (8,8.8) (9,11.5)",
			"10 11 9 10, 10 10.5 8.5 9, 9 9.5 8 8.2, 8.2 10 8.2 9.8, 9.8 11 9.5 10.8, 10.8 10.9 9.4 9.6, 9.6 9.8 9 9.1, 9.1 11.2 9 11, 9.5 11.2 8.8 11, 11 11.5 10.8 11.4")]
		public void SwingLinesJoinTheSwingPointsAroundInsideAndOutsideBars(int minSize, bool considerInsides, string lines, string rows)
		{
			BrivovikSwing_V99 swing = new BrivovikSwing_V99 { MinSize = minSize, ConsiderInsides = considerInsides };
			TestBars.Run(swing, TestBars.Daily(rows.Split(", ").Select(r => r.Split(' ').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray()).ToArray()));
			Assert.Equal(lines, string.Join(" ", swing.DrawObjects.OfType<Line>().SelectMany(l => l.Anchors).Select(a => "(" + a.Bar + "," + Math.Round(a.Price, 2).ToString(CultureInfo.InvariantCulture) + ")")));
		}

		[Fact]
		public void SwingEngineReportsThePricesOfItsStartBars()
		{
			// The shipped bars through the engine as the swing indicator feeds it. StartBar and
			// Start2Bar are bars back from the bar that found the swing; StartP and Start2P are the
			// prices there: the swing low a high swing starts from, and the reverse.
			List<Bar> bars = TestBars.Shipped();
			FennoVik.KSW engine = new FennoVik.KSW(2, true);
			int checkedSwings = 0;
			for (int i = 0; i < bars.Count; i++)
			{
				engine.loadData((float)bars[i].Open, (float)bars[i].High, (float)bars[i].Low, (float)bars[i].Close, i);
				if (!engine.runBrivovikSwing(i) || Math.Abs(engine.peakCode) > 2 || engine.peakCode == -2)
					continue;
				float start = engine.peakCode == -1 ? (float)bars[i - engine.StartBar].High : (float)bars[i - engine.StartBar].Low;
				Assert.Equal(start, engine.StartP);
				if (engine.peakCode == 2)
					Assert.Equal((float)bars[i - engine.Start2Bar].High, engine.Start2P);
				checkedSwings++;
			}
			Assert.True(checkedSwings > 20);
		}

		[Fact]
		public void SwingEngineTakesTheTicksOfBarZeroAsOneBarAndARestartAfresh()
		{
			// Bar 0 comes as two ticks, as it does when the chart starts live: the second updates the
			// bar, so every later bar keeps its own number as its index and finds the same swings.
			// Then the feed restarts at bar 0 with bars 100 on: it finds what a new engine finds.
			List<Bar> bars = TestBars.Shipped();
			FennoVik.KSW ticks = new FennoVik.KSW(2, true), bar = new FennoVik.KSW(2, true);
			ticks.loadData((float)bars[0].Open, (float)bars[0].Open, (float)bars[0].Open, (float)bars[0].Open, 0);
			for (int i = 0; i < 120; i++)
			{
				if (i == 60)
					bar = new FennoVik.KSW(2, true);
				Bar b = bars[i < 60 ? i : i + 40];
				var found = new[] { ticks, bar }.Select(engine =>
				{
					engine.loadData((float)b.Open, (float)b.High, (float)b.Low, (float)b.Close, i % 60);
					return engine.runBrivovikSwing(i % 60) ? (engine.peakCode, engine.StartBar, engine.EndBar) : (0, 0, 0);
				}).ToArray();
				Assert.Equal((i % 60, found[1]), (ticks.prices[i % 60].BarNum, found[0]));
			}
			Assert.Equal(60, ticks.prices.Count);
		}

		/// <summary>
		/// 40 trend bars of body 1 from price start (open p, close p + step, half a point of wick
		/// each side), then the bars after: every body average is 1, Stochastics K sits near 97
		/// rising and near 3 falling, and each true range is 2, so ATR(5) is 2.
		/// </summary>
		private static List<double[]> Trend(double start, double step, params double[][] after)
		{
			List<double[]> rows = Enumerable.Range(0, 40).Select(i => start + i * step)
				.Select(p => new[] { p, Math.Max(p, p + step) + 0.5, Math.Min(p, p + step) - 0.5, p + step }).ToList();
			rows.AddRange(after);
			return rows;
		}

		private static BrivovikCandles_V99 Candles(List<double[]> rows, BrivovikCandlesTextV99 mode = BrivovikCandlesTextV99.Normal, int realtimeBars = 0, DateTime? lastFiveMinuteBar = null)
		{
			BrivovikCandles_V99 candles = new BrivovikCandles_V99 { DebugToggle = mode };
			List<Bar> bars = TestBars.Daily(rows.ToArray());
			if (lastFiveMinuteBar != null)
				bars = bars.Select((b, i) => new Bar(lastFiveMinuteBar.Value.AddMinutes(5 * (i - bars.Count + 1)), b.Open, b.High, b.Low, b.Close)).ToList();
			TestBars.Run(candles, bars, realtimeBars);
			return candles;
		}

		/// <summary>ATR(5) worked out here: the mean true range up to 5 bars, then (4 × previous + true range) / 5.</summary>
		private static double Atr5(List<double[]> rows, int bar)
		{
			double atr = rows[0][1] - rows[0][2];
			for (int i = 1; i <= bar; i++)
			{
				double prevClose = rows[i - 1][3], n = Math.Min(i + 1, 5);
				atr = ((n - 1) * atr + Math.Max(rows[i][1] - rows[i][2], Math.Max(Math.Abs(rows[i][1] - prevClose), Math.Abs(rows[i][2] - prevClose)))) / n;
			}
			return atr;
		}

		/// <summary>
		/// The label under tag: its text on bar, in the text colour, a quarter of ATR(5) of the
		/// evaluated bar above that bar's high (bearish) or below its low (bullish).
		/// </summary>
		private static void AssertLabel(BrivovikCandles_V99 candles, List<double[]> rows, string tag, string text, int bar, int evaluated, bool above)
		{
			Text label = Drawn<Text>(candles, tag);
			Assert.Equal((text, bar), (label.DisplayText, label.Anchors[0].Bar));
			Assert.Same(Brushes.Black, label.TextBrush);
			Assert.Equal(above ? rows[bar][1] + Atr5(rows, evaluated) / 4 : rows[bar][2] - Atr5(rows, evaluated) / 4, label.Anchors[0].Price, 9);
		}

		private static readonly double[] Next = { 150, 151, 149, 150 };

		[Fact]
		public void BearishEngulfingAfterARise()
		{
			// bar 40 opens above bar 39's close 140 and closes below its open 139; body 1.5 stays under a big bar
			List<double[]> rows = Trend(100, 1, new[] { 140.2, 140.6, 138.6, 138.7 }, Next);
			BrivovikCandles_V99 candles = Candles(rows);
			Assert.Equal(140.6, candles.Engulfing.GetValueAt(40));
			AssertLabel(candles, rows, "Engulf40", "BearEngulf", 40, 40, true);
		}

		[Fact]
		public void BullishHaramiOnlyWithTheBodyInTheLowerHalf()
		{
			// bar 40 falls 160 -> 158.4 (midpoint 159.2); bar 41 is a star (body 0.2) opening and closing above 158.4
			List<double[]> rows = Trend(200, -1, new[] { 160, 160.1, 158.3, 158.4 }, new[] { 158.5, 158.8, 158.4, 158.7 }, Next);
			BrivovikCandles_V99 candles = Candles(rows);
			Assert.Equal(158.4, candles.BullBearHarami.GetValueAt(41));
			AssertLabel(candles, rows, "Harami41", "BullHarami", 41, 41, false);
			// body 159.1..159.3 reaches over the midpoint: no harami
			rows[41] = new[] { 159.1, 159.4, 159.0, 159.3 };
			candles = Candles(rows);
			Assert.False(candles.BullBearHarami.IsValidDataPointAt(41));
			Assert.Null(Drawn<Text>(candles, "Harami41"));
		}

		[Fact]
		public void HangingManAfterARise()
		{
			// body 0.2 at the top of bar 40, lower tail 2.2 (over the body average 1), 0.05 above the body
			List<double[]> rows = Trend(100, 1, new[] { 139.4, 139.45, 137, 139.2 }, Next);
			BrivovikCandles_V99 candles = Candles(rows);
			Assert.Equal(139.45, candles.HangingHammer.GetValueAt(40));
			AssertLabel(candles, rows, "Hang40", "HangingMan", 40, 40, true);
		}

		[Fact]
		public void BigBarNeedsABody162TimesTheLargerAverage()
		{
			// 13-bar averages: bar 40 (12 + 1.5) / 13, bar 41 (11 + 1.5 + 2) / 13; times 1.62: 1.68 > 1.5 and 1.81 <= 2
			List<double[]> rows = Trend(100, 1, new[] { 140.1, 141.7, 140, 141.6 }, new[] { 141.7, 143.8, 141.6, 143.7 }, Next);
			BrivovikCandles_V99 candles = Candles(rows);
			Assert.False(candles.BigBar.IsValidDataPointAt(40));
			Assert.Equal(141.6, candles.BigBar.GetValueAt(41));
			AssertLabel(candles, rows, "BigBar41", "BigBar", 41, 41, false);
		}

		[Fact]
		public void MorningStarAndWhatEachTextModeShows()
		{
			// bar 40 large fall to 158.4, bar 41 a star below it, bar 42 a large rise closing over 158.4 + 0.33 * 1.6
			List<double[]> rows = Trend(200, -1, new[] { 160, 160.3, 158.3, 158.4 }, new[] { 158.2, 158.3, 157.9, 158.0 }, new[] { 158.1, 159.6, 158.0, 159.5 }, Next);
			foreach (BrivovikCandlesTextV99 mode in new[] { BrivovikCandlesTextV99.Normal, BrivovikCandlesTextV99.Debug, BrivovikCandlesTextV99.Off })
			{
				BrivovikCandles_V99 candles = Candles(rows, mode);
				// the setup seen on bar 41 and the star confirmed on bar 42 both mark bar 41's low
				Assert.Equal(157.9, candles.StarSetup.GetValueAt(41));
				Assert.Equal(157.9, candles.EveningMorningStar.GetValueAt(41));
				if (mode == BrivovikCandlesTextV99.Off)
				{
					Assert.Empty(candles.DrawObjects);
					continue;
				}
				AssertLabel(candles, rows, "MornStar42", "MornStar", 41, 42, false);
				// the confirmed setup's label is removed: hidden (Normal) or shown in RemovedFormationTextColor (Debug)
				Text setup = Drawn<Text>(candles, "BullStarSetup41");
				Assert.Equal("BullStarSetup", setup.DisplayText);
				Assert.Same(mode == BrivovikCandlesTextV99.Debug ? Brushes.Red : Brushes.Transparent, setup.TextBrush);
			}
		}

		[Fact]
		public void InRealtimeTheClosedBarIsCheckedItself()
		{
			// 50 falling bars, then the bullish harami of BullishHaramiOnlyWithTheBodyInTheLowerHalf on
			// bars 50 and 51. Bars 48..52 play live, each checked at its close with barsAgo 0; bar 47,
			// the last historical bar, is never checked, so bar 48 seeds its own body averages and the
			// live run finds what the all-historical run finds. Bar 52, last, is only checked live.
			List<double[]> rows = Trend(200, -1, Trend(160, -1).Take(10).Concat(new[] { new[] { 150, 150.1, 148.3, 148.4 }, new[] { 148.5, 148.8, 148.4, 148.7 }, Next }).ToArray());
			List<string> labels = null;
			foreach (int realtimeBars in new[] { 0, 5 })
			{
				BrivovikCandles_V99 candles = Candles(rows, BrivovikCandlesTextV99.Normal, realtimeBars);
				Assert.Equal(148.4, candles.BullBearHarami.GetValueAt(51));
				AssertLabel(candles, rows, "Harami51", "BullHarami", 51, 51, false);
				List<string> found = candles.DrawObjects.OfType<Text>().Where(t => t.Anchors[0].Bar < 52).Select(t => t.Tag).OrderBy(t => t).ToList();
				Assert.Equal(labels ?? found, found);
				labels = found;
			}
		}

		[Fact]
		public void OnFiveMinuteBarsInRealtimeEachBarIsCheckedOnceClosedAndAtTheSessionEnd()
		{
			// The harami rows of InRealtimeTheClosedBarIsCheckedItself as 5-minute bars, bars 48 on
			// live. Ending at 14:00, bar 51 is checked on bar 52's first tick; ending at midnight
			// without bar 52, bar 51 closes the session and is checked on each of its own ticks.
			List<double[]> rows = Trend(200, -1, Trend(160, -1).Take(10).Concat(new[] { new[] { 150, 150.1, 148.3, 148.4 }, new[] { 148.5, 148.8, 148.4, 148.7 }, Next }).ToArray());
			BrivovikCandles_V99 closed = Candles(rows, BrivovikCandlesTextV99.Normal, 5, new DateTime(2017, 1, 3, 14, 0, 0));
			BrivovikCandles_V99 sessionEnd = Candles(rows.Take(52).ToList(), BrivovikCandlesTextV99.Normal, 4, new DateTime(2017, 1, 4));
			foreach (BrivovikCandles_V99 candles in new[] { closed, sessionEnd })
			{
				Assert.Equal(148.4, candles.BullBearHarami.GetValueAt(51));
				Assert.Equal("BullHarami", Drawn<Text>(candles, "Harami51").DisplayText);
			}
			// a big bar (body 3.6 over 40 bodies of 1) that closes the session keeps its mark through
			// each tick's check
			BrivovikCandles_V99 bigBar = Candles(Trend(100, 1, new[] { 140.1, 143.8, 140, 143.7 }), BrivovikCandlesTextV99.Normal, 2, new DateTime(2017, 1, 4));
			Assert.Equal(140.0, bigBar.BigBar.GetValueAt(40));
			Assert.Equal("BigBar", Drawn<Text>(bigBar, "BigBar40").DisplayText);
		}

		[Fact]
		public void MorningStarWhoseStarBarWasNoSetupMarksItsOwnStarBar()
		{
			// Bars swing 100..101 (body 1); bar 39 closes on the 14-bar high, bar 40 falls 103 -> 99.6
			// near the low, bar 41 is a star and bar 42 rises into bar 40's body. Stochastics K on bar 41
			// is (100 + 2.8 + 5.3) / 3 = 36, not under 35, so bar 41 gets no setup label; on bar 42 it is
			// 17.6, so the morning star is confirmed there.
			List<double[]> rows = Enumerable.Range(0, 39).Select(i => i % 2 == 0 ? new[] { 100, 101.5, 99.5, 101.0 } : new[] { 101, 101.5, 99.5, 100.0 }).ToList();
			rows.AddRange(new[] { new[] { 100, 103, 99.5, 103 }, new[] { 103, 103.1, 99.5, 99.6 }, new[] { 99.55, 99.7, 99.3, 99.5 }, new[] { 99.6, 101.1, 99.5, 101.0 }, Next });
			foreach (BrivovikCandlesTextV99 mode in new[] { BrivovikCandlesTextV99.Normal, BrivovikCandlesTextV99.Debug })
			{
				BrivovikCandles_V99 candles = Candles(rows, mode);
				Assert.False(candles.StarSetup.IsValidDataPointAt(41));
				Assert.Equal(99.3, candles.EveningMorningStar.GetValueAt(41));
				Assert.Equal("MornStar", Drawn<Text>(candles, "MornStar42").DisplayText);
				Text setup = Drawn<Text>(candles, "BullStarSetup41");
				Assert.Equal(41, setup.Anchors[0].Bar);
				Assert.Same(mode == BrivovikCandlesTextV99.Debug ? Brushes.Red : Brushes.Transparent, setup.TextBrush);
			}
		}

		[Fact]
		public void SwingAndCandlesRunOnTheShippedBars()
		{
			foreach (int realtimeBars in new[] { 0, 5 })
			{
				BrivovikSwing_V99 swing = new BrivovikSwing_V99();
				BrivovikCandles_V99 candles = new BrivovikCandles_V99();
				TestBars.Run(swing, TestBars.Shipped(), realtimeBars);
				TestBars.Run(candles, TestBars.Shipped(), realtimeBars);
				Assert.NotEmpty(swing.DrawObjects);
				Assert.NotEmpty(candles.DrawObjects);
			}
		}
	}
}
