/*
 * Tests six Statware indicators by running each one over synthetic daily bars through TestBars.
 * Their plots, alerts and brushes are compared with values rebuilt here in plain arrays indexed by
 * bar. The small helpers (windowed average, EMA, population deviation) feed one reference model
 * per indicator. Each test runs the indicator, builds the matching reference from the same bars
 * and compares chosen bars to a few decimals. Swing and Trip make the price paths; an optional gap
 * pushes a range past the caps so the capping rules are tested. The last theory also runs every
 * indicator on the shipped bars and checks that a plain Start on a new Chart is refused.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media;
using NinjaTrader.NinjaScript;
using NinjaTrader.NinjaScript.Indicators.BrivovikStatware;
using Xunit;

namespace Brivovik.Tests
{
	/// <summary>KaosRatio, RevAmounts, Trend, DevStops, PermFunc and PermSto against values worked out here from the bars.</summary>
	public class StatwareIndicatorTests
	{
		/// <summary>Daily bars swinging around 100; from bar gapAt on every price is moved up by gap.</summary>
		private static List<Bar> Swing(int count, int gapAt = -1, double gap = 0)
		{
			// Each open equals the previous close, so bars join without gaps except at gapAt,
			// where the open jumps by gap too.
			double prev = 100;
			double[][] rows = new double[count][];
			for (int i = 0; i < count; i++)
			{
				double shift = gapAt >= 0 && i >= gapAt ? gap : 0;
				// The close swings around 100 plus the shift; for example at i = 0 both sines are
				// 0, so the close is 100 and the open is 100.
				double o = prev + (i == gapAt ? gap : 0), c = 100 + shift + 8 * Math.Sin(i * 0.35) + 3 * Math.Sin(i * 1.3);
				// High sits 0.5 to 1.3 above the larger of open and close (by i % 3), and Low 0.5
				// to 1.4 below the smaller (by i % 4), so the ranges vary from bar to bar.
				rows[i] = new[] { o, Math.Max(o, c) + 0.5 + i % 3 * 0.4, Math.Min(o, c) - 0.5 - i % 4 * 0.3, c };
				prev = c;
			}
			return TestBars.Daily(rows);
		}

		private static double[] Col(List<Bar> bars, Func<Bar, double> f) { return bars.Select(f).ToArray(); }

		/// <summary>
		/// Returns the last n values ending at i, shortened at the start: i = 1, n = 5 gives x[0]
		/// and x[1], so averages exist on every bar during warm-up.
		/// </summary>
		private static IEnumerable<double> Window(double[] x, int i, int n) { return x.Skip(Math.Max(0, i - n + 1)).Take(Math.Min(n, i + 1)); }

		private static double[] Sma(double[] x, int n) { return x.Select((_, i) => Window(x, i, n).Average()).ToArray(); }

		private static double[] Ema(double[] x, int n)
		{
			double[] e = new double[x.Length];
			for (int i = 0; i < x.Length; i++)
				e[i] = i == 0 ? x[0] : e[i - 1] + 2.0 / (n + 1) * (x[i] - e[i - 1]);
			return e;
		}

		/// <summary>Mean and population deviation of a window.</summary>
		private static (double, double) Stat(IEnumerable<double> window)
		{
			double[] w = window.ToArray();
			double m = w.Average();
			// Divides by the count, not count minus 1, giving the population deviation.
			return (m, Math.Sqrt(w.Sum(v => (v - m) * (v - m)) / w.Length));
		}

		private static double[] StdDevOf(double[] x, int n) { return x.Select((_, i) => Stat(Window(x, i, n)).Item2).ToArray(); }

		private static double[] Kaos(List<Bar> b, int look, int smooth, double std, bool hold)
		{
			int n = b.Count;
			double[] dtr = new double[n], avg = new double[n], ema = new double[n], raw = new double[n], kaos = new double[n];
			for (int i = 0; i < n; i++)
			{
				dtr[i] = i > 3 ? TestBars.Range3(b, i) : 0;
				// Only when positions are not held, and only after the lookback, is a range above
				// 2.25 times the previous average cut down to that limit.
				if (i > look && !hold && avg[i - 1] > 0 && dtr[i] > 2.25 * avg[i - 1])
					dtr[i] = 2.25 * avg[i - 1];
				double sma = Window(dtr, i, look).Average();
				ema[i] = i == 0 ? sma : ema[i - 1] + 2.0 / 3 * (sma - ema[i - 1]);
				// The average stays 0 through bar look, so the ratio below is never taken before
				// then.
				avg[i] = i > look ? ema[i] : 0;
			}
			double[] var = Ema(StdDevOf(dtr, look), 2);
			for (int i = look + smooth; i < n; i++)
				raw[i] = std * var[i] / avg[i];
			// SMA over 3 and then over 2, with warm-up bars zeroed again before the EMA, and the
			// final values are rounded to two decimals.
			double[] smoothed = Sma(Sma(raw, 3), 2).Select((v, i) => i >= look + smooth ? v : 0).ToArray();
			double[] e = Ema(smoothed, smooth);
			for (int i = look + smooth; i < n; i++)
				kaos[i] = Math.Round(e[i], 2);
			return kaos;
		}

		[Fact]
		public void KaosRatioNormalisesTheSmoothedDeviationOfTheThreeBarRange()
		{
			List<Bar> bars = Swing(40);
			KaosRatio k = new KaosRatio { Lookback = 5, Smoothing = 6 };
			TestBars.Run(k, bars);
			double[] expected = Kaos(bars, 5, 6, 1.2, true);
			// With Lookback 5 and Smoothing 6, values start at bar 11, so bar 10 is the last zero.
			Assert.Equal(0, k.KaosRatioValue.GetValueAt(10));
			for (int i = 11; i < 40; i++)
				Assert.Equal(expected[i], k.KaosRatioValue.GetValueAt(i), 9);
			Assert.Equal(0.5, k.MidLine.GetValueAt(0));
		}

		[Fact]
		public void KaosRatioCapsAnOvernightGapOnlyWhenPositionsAreNotHeld()
		{
			List<Bar> bars = Swing(40, 20, 30);
			KaosRatio held = new KaosRatio { Lookback = 5, Smoothing = 6 }, flat = new KaosRatio { Lookback = 5, Smoothing = 6, HoldOvernightPositions = false };
			TestBars.Run(held, bars);
			TestBars.Run(flat, bars);
			double[] capped = Kaos(bars, 5, 6, 1.2, false), uncapped = Kaos(bars, 5, 6, 1.2, true);
			// Checks that the gap is big enough for capping to change bar 30; without this, the
			// next two asserts prove nothing.
			Assert.NotEqual(capped[30], uncapped[30]);
			Assert.Equal(capped[30], flat.KaosRatioValue.GetValueAt(30), 9);
			Assert.Equal(uncapped[30], held.KaosRatioValue.GetValueAt(30), 9);
		}

		/// <summary>atr3 and dtr3 of each bar (0 until stored), with later windows reading gaps capped at 1.75 × the previous atr3.</summary>
		private static (double[] atr, double[] dtr, double[] range) Rev(List<Bar> b, int n)
		{
			int count = b.Count;
			double[] t = new double[count], atr = new double[count], dtr = new double[count], range = new double[count];
			for (int i = 1; i < count; i++)
			{
				t[i] = range[i] = TestBars.Range3(b, i);
				// Statistics are stored from bar n on (for n of at least 5) over t[i-n+1..i]. The
				// cap on t[i] is applied after they are stored, so a gap bar's own window holds
				// its whole range and only later windows see the cap.
				if (i + 1 > 5 && i + 1 > n)
					(atr[i], dtr[i]) = Stat(t.Skip(i - n + 1).Take(n));
				if (i >= n && atr[i - 1] > 0 && t[i] > 1.75 * atr[i - 1])
					t[i] = 1.75 * atr[i - 1];
			}
			return (atr, dtr, range);
		}

		[Fact]
		public void RevAmountsAddDeviationsOfTheThreeBarRangeToItsMean()
		{
			List<Bar> bars = Swing(30);
			BrivovikRevAmounts_V99 rev = new BrivovikRevAmounts_V99 { NumBars = 8 };
			TestBars.Run(rev, bars);
			(double[] atr, double[] dtr, _) = Rev(bars, 8);
			Assert.False(rev.Warn.IsValidDataPointAt(7));
			// With NumBars 8 the first Warn value is at bar 8 and equals that bar's atr3.
			Assert.Equal(atr[8], rev.Warn.GetValueAt(8), 3);
			Assert.Equal(atr[25] + 2.2 * dtr[25], rev.Rev2.GetValueAt(25), 3);
		}

		[Fact]
		public void RevAmountsCapAGapRangeForLaterWindowsOnly()
		{
			List<Bar> bars = Swing(30, 15, 25);
			BrivovikRevAmounts_V99 rev = new BrivovikRevAmounts_V99 { NumBars = 8 };
			TestBars.Run(rev, bars);
			(double[] atr, double[] dtr, double[] range) = Rev(bars, 8);
			Assert.True(range[15] > 1.75 * atr[14]);
			// the gap bar's own window holds its whole range; the next one the capped range
			Assert.Equal((range.Skip(8).Take(8).Sum()) / 8, rev.Warn.GetValueAt(15), 3);
			Assert.Equal(atr[16], rev.Warn.GetValueAt(16), 3);
			Assert.Equal(atr[16] + 3.6 * dtr[16], rev.Rev3.GetValueAt(16), 3);
		}

		/// <summary>Direction and trigger level as BrivovikTrend's rules give them.</summary>
		private static (int[] dir, double[] trig) Trend(List<Bar> b, int look, double sens, bool useClose)
		{
			(double[] atr, double[] dtr, _) = Rev(b, look);
			double[] fast = Sma(Col(b, x => x.Close), 5), slow = Sma(Col(b, x => x.Close), 8), trig = new double[b.Count];
			int[] dir = new int[b.Count];
			int last = 0;
			for (int i = 0; i < b.Count; i++)
			{
				// A Sensitivity below 1 counts as 1, so rev3 is never less than atr plus one
				// deviation.
				double rev3 = i >= look ? atr[i] + dtr[i] * Math.Max(1, sens) : 0;
				bool flip;
				if (i < look)
				{
					// During warm-up the direction follows the 5-bar against the 8-bar close
					// average, and every bar counts as a flip, so last follows i.
					dir[i] = fast[i] >= slow[i] ? 1 : -1;
					flip = true;
				}
				else if (dir[i - 1] == 1)
				{
					// In an up trend the trigger is the highest High from the bar after the last
					// flip through this bar, minus rev3; a close (or Low) at or under it flips to
					// down.
					trig[i] = b.Skip(last + 1).Take(i - last).Max(x => x.High) - rev3;
					flip = (useClose ? b[i].Close : b[i].Low) <= trig[i];
					dir[i] = flip ? -1 : 1;
				}
				else
				{
					trig[i] = b.Skip(last + 1).Take(i - last).Min(x => x.Low) + rev3;
					flip = (useClose ? b[i].Close : b[i].High) >= trig[i];
					dir[i] = flip ? 1 : -1;
				}
				if (flip)
				{
					// On a flip the trigger restarts from this bar: a new up trend uses High minus
					// rev3, a new down trend Low plus rev3.
					trig[i] = dir[i] == 1 ? b[i].High - rev3 : b[i].Low + rev3;
					last = i;
				}
			}
			return (dir, trig);
		}

		[Fact]
		public void TrendTrailsTheExtremeSinceTheLastFlipByRev3()
		{
			List<Bar> bars = Swing(60);
			BrivovikTrend trend = new BrivovikTrend { Lookback = 8, Sensitivity = 1 };
			TestBars.Run(trend, bars);
			(int[] dir, double[] trig) = Trend(bars, 8, 1, true);
			Assert.Equal(trig[45], trend.TriggerLevel.GetValueAt(45), 3);
			Assert.Equal(trig[45], (dir[45] == 1 ? trend.BullishBrivovikTrender : trend.BearishBrivovikTrender).GetValueAt(45), 3);
			Assert.False((dir[45] == 1 ? trend.BearishBrivovikTrender : trend.BullishBrivovikTrender).IsValidDataPointAt(45));
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void TrendFlipsWhenCloseOrElseTheExtremeCrossesTheTrigger(bool useClose)
		{
			List<Bar> bars = Swing(60);
			BrivovikTrend trend = new BrivovikTrend { Lookback = 8, Sensitivity = 1, UseClose = useClose };
			TestBars.Run(trend, bars);
			int[] dir = Trend(bars, 8, 1, useClose).dir;
			// Makes sure the two modes really differ on these bars, so the choice is being tested.
			Assert.NotEqual(Trend(bars, 8, 1, !useClose).dir, dir);
			Assert.Contains(Enumerable.Range(9, 50), i => dir[i] != dir[i - 1]);
			Assert.Equal(dir, Enumerable.Range(0, 60).Select(i => trend.TrendDirection.GetValueAt(i)));
			// tick by tick, each closed bar ends as it does bar by bar, in one of the two plots
			BrivovikTrend ticks = new BrivovikTrend { Lookback = 8, Sensitivity = 1, UseClose = useClose, Calculate = Calculate.OnEachTick };
			TestBars.Run(ticks, bars, 50);
			// Only the first 59 bars are compared, since the last bar is still forming when the
			// run ends.
			Assert.Equal(dir.Take(59), Enumerable.Range(0, 59).Select(i => ticks.TrendDirection.GetValueAt(i)));
			// From bar 8 on, exactly one of the bullish and bearish plots holds a value on each
			// bar.
			Assert.All(Enumerable.Range(8, 51), i => Assert.NotEqual(ticks.BullishBrivovikTrender.IsValidDataPointAt(i), ticks.BearishBrivovikTrender.IsValidDataPointAt(i)));
		}

		/// <summary>DevStops' levels (one array a deviation; 0 = Warn) with the gap cap and the recomputed statistics.</summary>
		private static double[][] Stops(List<Bar> b, int n, int fastLength, int slowLength, params double[] devs)
		{
			int count = b.Count;
			double[] s3 = new double[count], po = new double[count], fast = Sma(Col(b, x => x.Close), fastLength), slow = Sma(Col(b, x => x.Close), slowLength);
			double[][] levels = devs.Select(_ => new double[count]).ToArray();
			bool[] up = new bool[count];
			double prevAtr = 0;
			for (int i = 1; i < count; i++)
			{
				up[i] = fast[i] > slow[i];
				s3[i] = TestBars.Range3(b, i);
				double centre = b[i].Close, atr = 0, sd = 0;
				if (i + 1 > 5 && i + 1 > n)
				{
					(atr, sd) = Stat(s3.Skip(i - n + 1).Take(n));
					// Once statistics exist, the centre carries the previous level; before that it
					// is the bar's close.
					centre = po[i - 1];
				}
				if (up[i] ? !up[i - 1] || centre < b[i].High : up[i - 1] || centre > b[i].Low)
					centre = up[i] ? b[i].High : b[i].Low;
				po[i] = centre;
				// Unlike Rev, the capped range is put back into the window and the statistics are
				// recomputed, so a gap bar's own band already uses the cap.
				if (i >= n && prevAtr > 0 && s3[i] > 1.75 * prevAtr)
				{
					s3[i] = 1.75 * prevAtr;
					(atr, sd) = Stat(s3.Skip(i - n + 1).Take(n));
				}
				prevAtr = atr;
				for (int k = 0; k < devs.Length; k++)
					levels[k][i] = centre + (up[i] ? -1 : 1) * (atr + sd * devs[k]);
			}
			return levels;
		}

		[Fact]
		public void DevStopsSitBelowPriceWhileTheFastAverageLeads()
		{
			List<Bar> bars = Swing(40);
			BrivovikDevStops stops = new BrivovikDevStops { NumBars = 8, BarsInFMA = 3, BarsInSMA = 6 };
			TestBars.Run(stops, bars);
			double[][] levels = Stops(bars, 8, 3, 6, 0, 1, 2.2, 3.6);
			double[] fast = Sma(Col(bars, x => x.Close), 3), slow = Sma(Col(bars, x => x.Close), 6);
			// Needs two up bars in a row, so the bar checked is not a fresh flip.
			int up = Enumerable.Range(20, 20).First(i => fast[i] > slow[i] && fast[i - 1] > slow[i - 1]);
			Assert.True(stops.Dev3.GetValueAt(up) < stops.Dev1.GetValueAt(up));
			for (int k = 0; k < 4; k++)
				Assert.Equal(levels[k][up], stops.Values[k].GetValueAt(up), 3);
		}

		[Fact]
		public void DevStopsRecomputeTheBandOfAGapBarFromItsCappedRange()
		{
			List<Bar> bars = Swing(40, 20, 25);
			BrivovikDevStops stops = new BrivovikDevStops { NumBars = 8, BarsInFMA = 3, BarsInSMA = 6 };
			TestBars.Run(stops, bars);
			double[][] levels = Stops(bars, 8, 3, 6, 0, 3.6);
			Assert.Equal(levels[0][20], stops.Warn.GetValueAt(20), 3);
			Assert.Equal(levels[1][20], stops.Dev3.GetValueAt(20), 3);
			Assert.Equal(levels[1][21], stops.Dev3.GetValueAt(21), 3);
		}

		[Fact]
		public void DevStopsWarningAndDev3AlertsFireOnlyWithTheirOwnSwitchOn()
		{
			List<Bar> bars = Swing(40);
			BrivovikDevStops on = new BrivovikDevStops { NumBars = 8, WarningAlert = true }, off = new BrivovikDevStops { NumBars = 8 };
			Chart withAlert = TestBars.Run(on, bars), without = TestBars.Run(off, bars);
			// The reference uses average lengths 10 and 21 with Warn 0 and Dev3 3.6, the values
			// the default indicator is expected to match.
			double[][] levels = Stops(bars, 8, 10, 21, 0, 3.6);
			double[] warn = levels[0], dev3 = levels[1], fast = Sma(Col(bars, x => x.Close), 10), slow = Sma(Col(bars, x => x.Close), 21);
			// A hit is the Low reaching the line in an up trend, or the High reaching it
			// otherwise.
			int[] hits = Enumerable.Range(8, 32).Where(i => fast[i] > slow[i] ? bars[i].Low <= warn[i] : bars[i].High >= warn[i]).ToArray();
			Assert.Contains(hits, i => fast[i] > slow[i]);
			Assert.Contains(hits, i => fast[i] <= slow[i]);
			// One alert per hit bar, in bar order.
			Assert.Equal(hits, withAlert.Alerts.Select(a => a.Bar));
			Assert.All(withAlert.Alerts, a => Assert.Equal("Warning Line was hit.", a.Message));
			Assert.Empty(without.Alerts);

			// Dev 3 alerts with only Dev3Alert on; none with every other switch on
			BrivovikDevStops dev3On = new BrivovikDevStops { NumBars = 8, Dev3Alert = true }, dev3Off = new BrivovikDevStops { NumBars = 8, Dev1Alert = true, Dev2Alert = true, WarningAlert = true };
			int[] dev3Hits = Enumerable.Range(8, 32).Where(i => fast[i] > slow[i] ? bars[i].Low <= dev3[i] : bars[i].High >= dev3[i]).ToArray();
			Assert.NotEmpty(dev3Hits);
			IReadOnlyList<AlertRecord> dev3Alerts = TestBars.Run(dev3On, bars).Alerts;
			Assert.Equal(dev3Hits, dev3Alerts.Select(a => a.Bar));
			Assert.All(dev3Alerts, a => Assert.Equal("Dev 3 was hit.", a.Message));
			Assert.DoesNotContain(TestBars.Run(dev3Off, bars).Alerts, a => a.Message == "Dev 3 was hit.");
		}

		/// <summary>PermissionK and PermissionD (the fast and slow averages) of each bar.</summary>
		private static (double[] f, double[] s) Perm(List<Bar> b, int m, int len)
		{
			// The final averages use min(Length, 2 × Multiplier) bars; for example Multiplier 3
			// and Length 9 give 6.
			int count = b.Count, t = Math.Min(len, 2 * m);
			double[] ktm = new double[count], tdf = new double[count], tds = new double[count], f = new double[count], s = new double[count];
			for (int i = 0; i < count; i++)
			{
				int w = Math.Min(m * len, i + 1);
				double hi = b.Skip(i - w + 1).Take(w).Max(x => x.High), lo = b.Skip(i - w + 1).Take(w).Min(x => x.Low);
				// The lookback is Multiplier × Length bars, shortened at the start, and the range
				// is floored at 0.01 so a flat window never divides by zero.
				tdf[i] = tds[i] = ktm[i] = 100 * (b[i].Close - lo) / Math.Max(hi - lo, .01);
				// From bar 2m on, tdf averages ktm at lags 0, m and 2m, and tds does the same to
				// tdf; before that both equal ktm.
				if (i + 1 > 2 * m)
				{
					tdf[i] = (ktm[i] + ktm[i - m] + ktm[i - 2 * m]) / 3;
					tds[i] = (tdf[i] + tdf[i - m] + tdf[i - 2 * m]) / 3;
				}
				if (i + 1 >= t)
				{
					f[i] = tdf.Skip(i - t + 1).Take(t).Average();
					s[i] = tds.Skip(i - t + 1).Take(t).Average();
				}
			}
			return (f, s);
		}

		/// <summary>The permission code of each bar: -42 in warm-up, else 1/-1 (converged over/under the levels), 2/-2, or the last code (0 on the first bar).</summary>
		private static int[] Codes(List<Bar> b, int m, int len, int ob, int os, int pf)
		{
			(double[] f, double[] s) = Perm(b, m, len);
			int[] code = new int[b.Count];
			for (int i = 0; i < b.Count; i++)
				code[i] = i + 1 < m * len ? -42
					: f[i] > ob && s[i] > ob && Math.Abs(f[i] - s[i]) <= pf ? 1
					: f[i] < os && s[i] < os && Math.Abs(f[i] - s[i]) <= pf ? -1
					: f[i] > s[i] ? 2 : f[i] < s[i] ? -2 : i == 0 || code[i - 1] == -42 ? 0 : code[i - 1];
			return code;
		}

		/// <summary>Wanders, falls steadily, climbs steadily, then falls again, so both averages turn at both levels.</summary>
		private static List<Bar> Trip()
		{
			return TestBars.Daily(Enumerable.Range(0, 100).Select(i =>
			{
				// Flat around 100 for 30 bars, down 2 per bar to 50, up 2 per bar to 100, then
				// down again.
				double c = i < 30 ? 100 + 2 * Math.Sin(i) : i < 55 ? 100 - (i - 30) * 2 : i < 80 ? 50 + (i - 55) * 2 : 100 - (i - 80) * 2;
				return new[] { c, c + 1, c - 1, c + (i % 2 == 0 ? 0.3 : 0.6) };
			}).ToArray());
		}

		[Fact]
		public void PermFuncGivesLongOrShortPermissionFromTheCodeOfEachBar()
		{
			List<Bar> bars = Swing(50);
			BrivovikPermFunc_V99 perm = new BrivovikPermFunc_V99();
			TestBars.Run(perm, bars);
			int[] code = Codes(bars, 3, 9, 85, 15, 2);
			// With the reference settings 3, 9, 85, 15 and 2, warm-up ends at bar 26, so the
			// search from 27 only finds real codes.
			int bar = Enumerable.Range(27, 23).First(i => code[i] > 0);
			Assert.Equal(1, perm.PLong.GetValueAt(bar));
			Assert.Equal(0, perm.PShort.GetValueAt(bar));
			Assert.Same(Brushes.LightBlue, perm.BackBrushes.GetValueAt(bar));
		}

		[Fact]
		public void PermFuncCodesCoverTheConvergedLevelsAndTheCrossings()
		{
			List<Bar> bars = Trip();
			BrivovikPermFunc_V99 perm = new BrivovikPermFunc_V99 { OverBought = 80, OverSold = 20, ProximityFactor = 4 };
			TestBars.Run(perm, bars);
			int[] code = Codes(bars, 3, 9, 80, 20, 4);
			Assert.Superset(new HashSet<int> { -42, 1, -1, 2, -2 }, code.ToHashSet());
			// the warm-up code -42 grants neither side and leaves the background alone
			for (int i = 0; i < bars.Count; i++)
			{
				bool isShort = code[i] < 0 && code[i] != -42;
				Assert.Equal(code[i] > 0 ? 1 : 0, perm.PLong.GetValueAt(i));
				Assert.Equal(isShort ? 1 : 0, perm.PShort.GetValueAt(i));
				// Bars without permission keep a null background brush.
				Assert.Same(code[i] > 0 ? Brushes.LightBlue : isShort ? Brushes.Pink : null, perm.BackBrushes.GetValueAt(i));
			}
		}

		[Fact]
		public void PermFuncRunsAtItsLowestSettings()
		{
			// Multiplier 0 and Length 0 are raised to 1: no warm-up, and the first bar, whose two
			// averages are equal, has no earlier code to carry.
			List<Bar> bars = Trip();
			BrivovikPermFunc_V99 perm = new BrivovikPermFunc_V99 { Multiplier = 0, Length = 0 };
			TestBars.Run(perm, bars);
			int[] code = Codes(bars, 1, 1, 85, 15, 2);
			Assert.Superset(new HashSet<int> { 0, 2, -2 }, code.ToHashSet());
			for (int i = 0; i < bars.Count; i++)
				Assert.Equal((code[i] > 0 ? 1 : 0, code[i] < 0 ? 1 : 0), (perm.PLong.GetValueAt(i), perm.PShort.GetValueAt(i)));
		}

		[Fact]
		public void PermStoPlotsItsAveragesOnceWarmedUpAndTheLevelsThroughout()
		{
			List<Bar> bars = Swing(40);
			BrivovikPermSto sto = new BrivovikPermSto { Multiplier = 2, Length = 7, OverBought = 80 };
			TestBars.Run(sto, bars);
			(double[] f, double[] s) = Perm(bars, 2, 7);
			// With Multiplier 2 and Length 7, the indicator holds its plots until bar 14, even
			// though the reference averages exist from bar 3.
			Assert.False(sto.PermissionK.IsValidDataPointAt(13));
			Assert.Equal(f[14], sto.PermissionK.GetValueAt(14), 3);
			Assert.Equal(s[35], sto.PermissionD.GetValueAt(35), 3);
			Assert.Equal(80, sto.OverBoughtSeries.GetValueAt(0));
			// OverSold was not set, so this reads the default of 15.
			Assert.Equal(15, sto.OverSoldSeries.GetValueAt(39));
		}

		private static NinjaScriptBase Make(string name, bool other)
		{
			switch (name)
			{
				// other = false gives the default settings; true gives a set that differs in every
				// parameter it changes.
				case "KaosRatio": return other ? new KaosRatio { Lookback = 8, Smoothing = 12, Std_Deviations = 2, HoldOvernightPositions = false } : new KaosRatio();
				case "RevAmounts": return other ? new BrivovikRevAmounts_V99 { Dev1 = 1.5, Dev2 = 2.5, Dev3 = 4, NumBars = 12 } : new BrivovikRevAmounts_V99();
				case "Trend": return other ? new BrivovikTrend { Lookback = 12, Sensitivity = 1.5, UseClose = false } : new BrivovikTrend();
				case "DevStops": return other ? new BrivovikDevStops { NumBars = 12, BarsInFMA = 5, BarsInSMA = 13, Dev1Alert = true, Dev2Alert = true, Dev3Alert = true, WarningAlert = true } : new BrivovikDevStops();
				case "PermFunc": return other ? new BrivovikPermFunc_V99 { Multiplier = 2, Length = 12, OverBought = 70, OverSold = 30, ProximityFactor = 5 } : new BrivovikPermFunc_V99();
				default: return other ? new BrivovikPermSto { Multiplier = 4, Length = 5, OverBought = 75, OverSold = 25 } : new BrivovikPermSto();
			}
		}

		[Theory]
		[InlineData("KaosRatio")]
		[InlineData("RevAmounts")]
		[InlineData("Trend")]
		[InlineData("DevStops")]
		[InlineData("PermFunc")]
		[InlineData("PermSto")]
		public void RunsOnTheShippedBarsAndTheStartShowsTheRefusal(string name)
		{
			List<Bar> bars = TestBars.Shipped();
			foreach (bool other in new[] { false, true })
			{
				NinjaScriptBase script = Make(name, other);
				TestBars.Run(script, bars, 5);
				// Each run must leave at least one plot with a real number on the last shipped
				// bar.
				Assert.Contains(script.Values, v => v.IsValidDataPointAt(bars.Count - 1) && !double.IsNaN(v.GetValueAt(bars.Count - 1)));
			}
			StringWriter log = new StringWriter();
			NinjaScriptBase started = Make(name, false);
			Chart chart = new Chart(bars);
			// A Start on a new Chart is refused: Start returns false, the cursor stays at -1, the
			// log begins with the refusal and no plot holds a value.
			Assert.False(chart.Start(started, log));
			Assert.Equal(-1, chart.Cursor);
			Assert.StartsWith("Licence refused", log.ToString());
			Assert.All(started.Values, v => Assert.False(v.IsValidDataPointAt(0)));
		}
	}
}
