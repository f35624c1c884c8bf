using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using NinjaTrader.NinjaScript;
using NinjaTrader.NinjaScript.DrawingTools;
using NinjaTrader.NinjaScript.Indicators.BrivovikStatware;
using Xunit;

namespace Brivovik.Tests
{
	public class KeesTests
	{
		/// <summary>
		/// A steady rise in six-bar cycles: a dip (lower high, lower low, down close), two inside bars, a
		/// breakout (higher high, higher low, closing at its high) and two up bars closing at their highs.
		/// Mirrored (300 - price) it is a steady fall with rallies and breakdowns.
		/// </summary>
		private static List<Bar> Cycles(bool mirrored)
		{
			// high move, low move, open and close as parts of the bar's range
			var kinds = new Dictionary<char, double[]>
			{
				['U'] = new[] { 1.5, 2.05, 0.05, 1 }, ['D'] = new[] { -0.5, -1, 0.97, 0.03 },
				['I'] = new[] { -0.2, 0.2, 0.03, 0.12 }, ['B'] = new[] { 1.5, 0.1, 0.03, 1 },
			};
			double h = 103, l = 99;
			var rows = new List<double[]> { new[] { 99.2, h, l, h } };
			foreach (char c in "U" + string.Concat(Enumerable.Repeat("DIIBUU", 12)))
			{
				double[] k = kinds[c];
				h += k[0];
				l += k[1];
				rows.Add(new[] { l + k[2] * (h - l), h, l, l + k[3] * (h - l) });
			}
			return TestBars.Daily(rows.Select(r => mirrored ? new[] { 300 - r[0], 300 - r[2], 300 - r[1], 300 - r[3] } : r).ToArray());
		}

		/// <summary>
		/// The bars from 42 on (kees() reports from its bar 43) that the entry rules take with first-class
		/// permission: a move beyond the bar before (long: higher high, low not lower, up close) whose walk
		/// back meets the dip's swing low before any swing high or earlier entry, here right after the
		/// inside bars, which are no swing points. Each adds the last swing low as a key swing.
		/// </summary>
		private static List<int> Entries(List<Bar> b, int dir)
		{
			return Enumerable.Range(42, b.Count - 42).Where(i => b[i - 1].High < b[i - 2].High && b[i - 1].Low > b[i - 2].Low
				&& (dir > 0 ? b[i].High > b[i - 1].High && b[i].Low >= b[i - 1].Low && b[i].Close > b[i].Open
					: b[i].Low < b[i - 1].Low && b[i].High <= b[i - 1].High && b[i].Close < b[i].Open)).ToList();
		}

		private static List<Text> Texts(KEES kees)
		{
			return kees.DrawObjects.OfType<Text>().ToList();
		}

		[Fact]
		public void FirstClassLongOnTheFourthKeySwing()
		{
			List<Bar> bars = Cycles(false);
			List<int> entries = Entries(bars, 1);
			KEES kees = new KEES { FirstClassLongAlert = true };
			Chart chart = TestBars.Run(kees, bars);
			// Fewer than four key lows count as a first signal (isFirstLongSignal(LowKeySwings, 2, 1, 1)):
			// the third is drawn as a warning, the fourth, above the two before, in the first-class colour.
			Assert.Same(Brushes.Green, Texts(kees).Single(t => t.Tag == "Ltext" + entries[2]).TextBrush);
			int x = entries[3];
			Text text = Texts(kees).Single(t => t.Tag == "Ltext" + x);
			Assert.Equal("L", text.DisplayText);
			Assert.Same(Brushes.Blue, text.TextBrush);
			Assert.Equal(x, text.Anchors[0].Bar);
			// an entry bar gets the L1Ent dot, not the permission-only L1 dot
			Assert.Equal((bars[x].High + bars[x].Low) / 2, kees.L1Ent.GetValueAt(x), 9);
			Assert.False(kees.L1.IsValidDataPointAt(x));
			Assert.Equal(4, kees.KeesStatus.GetValueAt(x));
			// SignalsInRealTime false: bar x is scored when bar x + 1 closes, and KeesEntry is set on that bar
			Assert.Equal(0, kees.KeesEntry.GetValueAt(x));
			Assert.Equal(3, kees.KeesEntry.GetValueAt(x + 1));
			// with its switch on, each first-class long raises its alert on the bar that scores it
			Assert.Equal(entries.Skip(3).Select(i => i + 1), chart.Alerts.Select(a => a.Bar));
			Assert.All(chart.Alerts, a => Assert.Equal("KEES 1st Class Long Signal", a.Message));
		}

		[Fact]
		public void FirstClassShortOnTheFourthKeySwingInRealTimeMode()
		{
			List<Bar> bars = Cycles(true);
			// like the long side, the fourth key high is the first that is not a first signal
			int y = Entries(bars, -1)[3];
			KEES kees = new KEES { SignalsInRealTime = true };
			TestBars.Run(kees, bars);
			Text text = Texts(kees).Single(t => t.Tag == "Stext" + y);
			Assert.Equal("S", text.DisplayText);
			Assert.Same(Brushes.Magenta, text.TextBrush);
			// the text sits a quarter of the last three bars' range (with the close two bars back) above the high
			Assert.Equal(bars[y].High + TestBars.Range3(bars, y) / 4, text.Anchors[0].Price, 9);
			Assert.Equal((bars[y].High + bars[y].Low) / 2, kees.S1Ent.GetValueAt(y), 9);
			Assert.Equal(-4, kees.KeesStatus.GetValueAt(y));
			Assert.Equal(-3, kees.KeesEntry.GetValueAt(y));
		}

		[Fact]
		public void WithoutStochasticPermissionTheBreakoutIsNoEntry()
		{
			List<Bar> bars = Cycles(false);
			int x = Entries(bars, 1)[3];
			// Length * Multiplier = 300 bars: permls96C stays in its warm-up (-42), which grants neither side,
			// so no bar is first class. The votes that made bar x first class make it second class, and the
			// second-class rules want the bar before to be a swing low or a step up, not an inside bar.
			KEES kees = new KEES { Length = 100 };
			TestBars.Run(kees, bars);
			Assert.DoesNotContain(Texts(kees), t => t.Tag == "Ltext" + x || t.TextBrush == Brushes.Blue);
			Assert.False(kees.L1Ent.IsValidDataPointAt(x));
			Assert.False(kees.L2Ent.IsValidDataPointAt(x));
			Assert.Equal((bars[x].High + bars[x].Low) / 2, kees.L2.GetValueAt(x), 9);
			Assert.Equal(1, kees.KeesStatus.GetValueAt(x));
			Assert.Equal(0, kees.KeesEntry.GetValueAt(x + 1));
		}

		[Fact]
		public void EachOutsideSwitchTakesItsOwnKindOfOutsideBarOnBothSides()
		{
			// Shipped bars: bar 99 closes up outside bar 98, a swing high, so it goes on in the same
			// direction; bar 258 closes down outside bar 257, a swing high, so it reverses.
			List<Bar> bars = TestBars.Shipped();
			KEES reversals = new KEES { OutsideSames = false }, sames = new KEES { OutsideReversals = false };
			TestBars.Run(reversals, bars);
			TestBars.Run(sames, bars);
			Assert.Contains(Texts(reversals), t => t.Tag == "Stext258");
			Assert.DoesNotContain(Texts(reversals), t => t.Tag == "Ltext99");
			Assert.Contains(Texts(sames), t => t.Tag == "Ltext99");
			Assert.DoesNotContain(Texts(sames), t => t.Tag == "Stext258");
		}

		[Fact]
		public void OnEachTickTheFirstLiveBarsRun()
		{
			// Every bar plays live and each tick after a bar's first runs the real-time branch,
			// from the third bar on.
			List<Bar> bars = Cycles(false);
			KEES kees = new KEES { Calculate = Calculate.OnEachTick };
			TestBars.Run(kees, bars, bars.Count);
			Assert.Contains(Texts(kees), t => t.DisplayText == "L");
		}

		[Fact]
		public void BarsUpToTheKeesStartDateOnlyGoBeforeTheMarks()
		{
			// 30 flat bars on and before 2016-07-20 ahead of the cycles: the engine takes the bars
			// after that date as its own first bars, so the marks are those of the cycles alone,
			// 30 bars on.
			List<Bar> cycles = Cycles(false), early = Enumerable.Range(0, 30).Select(d => new Bar(new DateTime(2016, 6, 21).AddDays(d), 99.2, 99.2, 99.2, 99.2)).ToList();
			KEES alone = new KEES(), after = new KEES();
			TestBars.Run(alone, cycles);
			TestBars.Run(after, early.Concat(cycles.Select((b, d) => new Bar(new DateTime(2016, 7, 21).AddDays(d), b.Open, b.High, b.Low, b.Close))).ToList());
			Func<KEES, int, string[]> marks = (k, shift) => Texts(k).Select(t => t.DisplayText + (t.Anchors[0].Bar - shift) + t.TextBrush).ToArray();
			Assert.NotEmpty(marks(alone, 0));
			Assert.Equal(marks(alone, 0), marks(after, 30));
		}

		/// <summary>The engine fed bars from first, numbered from 1, as the indicator feeds it (bar i scored when i + 1 closes).</summary>
		private static List<(float, float)> Feed(LanraRen.KEES engine, List<Bar> bars, int first, int count)
		{
			var peaks = new List<(float, float)>();
			for (int n = 1; n <= count; n++)
			{
				Bar b = bars[first + n - 1];
				engine.loadData((float)b.Open, (float)b.High, (float)b.Low, (float)b.Close, n, 20170101);
				if (n >= 3)
				{
					engine.kees(n - 1, 2, true);
					peaks.Add((engine.HPeak, engine.LPeak));
				}
				engine.Newbar = true;
			}
			return peaks;
		}

		private static LanraRen.KEES Engine()
		{
			return new LanraRen.KEES(1, 9, 3, 1, false, 5, false, true, 5, 1, false, true, true);
		}

		[Fact]
		public void AReloadedSeriesFindsItsSwingPivotsOnItsOwnBars()
		{
			// After 200 bars the engine gets bars 100..299 from bar number 1: the bars back to the
			// last swing high and low match an engine that only saw those bars.
			List<Bar> bars = TestBars.Shipped();
			LanraRen.KEES reloaded = Engine();
			Feed(reloaded, bars, 0, 200);
			Assert.Equal(Feed(Engine(), bars, 100, 200), Feed(reloaded, bars, 100, 200));
		}

		[Fact]
		public void ADojiTakesTheColourOfTheBarBeforeItAlsoAfterItsTicks()
		{
			// Bar 40 of the cycles, after an up bar, is made a doji. Fed as live ticks (open, high,
			// low, close back at the open) with the indicator's previews between, the low leaves it
			// down for a tick; scored on the next bar, it is up, as when fed whole.
			List<Bar> bars = Cycles(false);
			Bar b = bars[40];
			double mid = (b.High + 2 * b.Low) / 3;
			bars[40] = new Bar(b.Time, mid, b.High, b.Low, mid);
			LanraRen.KEES whole = Engine(), ticks = Engine();
			Feed(whole, bars, 0, 42);
			Feed(ticks, bars, 0, 40);
			foreach (double close in new[] { mid, b.High, b.Low, mid })
			{
				ticks.loadData((float)mid, (float)b.High, (float)b.Low, (float)close, 41, 20170101);
				ticks.kees(41, 2, false);
				ticks.Newbar = false;
			}
			Bar next = bars[41];
			ticks.loadData((float)next.Open, (float)next.High, (float)next.Low, (float)next.Open, 42, 20170101);
			ticks.kees(41, 2, true);
			Assert.True(bars[39].Close > bars[39].Open);
			Assert.Equal((true, false), (whole.UpC, whole.DownC));
			Assert.Equal((true, false), (ticks.UpC, ticks.DownC));
		}

		[Fact]
		public void ANonPositiveCloseIsKeptAsItIs()
		{
			// A spread series crossing zero: the stochastic permission works with a non-positive
			// close forced to float.MinValue, but the bar keeps its own close for what reads it later.
			List<Bar> bars = Cycles(false).Select((b, i) => new Bar(b.Time, b.Open - 130, b.High - 130, b.Low - 130, b.Close - 130)).ToList();
			LanraRen.KEES engine = Engine();
			Feed(engine, bars, 0, bars.Count);
			var data = (List<NORNEBEX.NorneBex>)typeof(LanraRen.KEES).GetField("data", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(engine);
			Assert.Contains(bars, b => b.Close <= 0);
			Assert.Equal(bars.Select(b => (float)b.Close), data.Select(d => d.Close));
		}

		[Theory]
		[InlineData(false, 0)]
		[InlineData(true, 0)]
		[InlineData(false, 5)]
		[InlineData(true, 5)]
		public void RunsOnTheShippedBars(bool signalsInRealTime, int realtimeBars)
		{
			List<Bar> bars = TestBars.Shipped();
			KEES kees = new KEES { SignalsInRealTime = signalsInRealTime }, history = new KEES { SignalsInRealTime = signalsInRealTime };
			TestBars.Run(kees, bars, realtimeBars);
			TestBars.Run(history, bars);
			Assert.NotNull(kees.LicenceRefusal);
			Func<KEES, string[]> marks = k => Texts(k).Select(t => t.Tag + t.DisplayText + t.TextBrush + t.Anchors[0].Price).ToArray();
			// OnBarClose: the bars played live are each run once as they close, so they mark as from history
			Assert.Equal(marks(history), marks(kees));
			Assert.Contains(marks(kees), m => m.StartsWith("Ltext"));
			Assert.Contains(marks(kees), m => m.StartsWith("Stext"));
		}
	}
}
