using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using NinjaTrader.NinjaScript;
using NinjaTrader.NinjaScript.DrawingTools;
using NinjaTrader.NinjaScript.Indicators.BrivovikStatware;
using Xunit;

namespace Brivovik.Tests
{
	/// <summary>
	/// The KCD momentum worked out from the bars, in float as MomentumEngine.computeKCDMomentum
	/// computes it: the log return and its 9-bar deviation, the largest
	/// up/down log ranges over spans sCycle..lCycle over √span and the 30-bar mean deviation, kxPO =
	/// sensitivity × the difference of their 3-bar means, the histogram kxkcd = kxPO − its 9-bar mean,
	/// and from bar 68 on the bands of |kxkcd| and |kxPO|: the mean of up to 55 bars plus peakStdDev
	/// deviations.
	/// </summary>
	public static class KcdFormula
	{
		public static float[][] Compute(IList<Bar> bars, int sCycle, int lCycle, int sensitivity, double peakStdDev = 2)
		{
			int n = bars.Count;
			float[] ln = new float[n], sd = new float[n], up = new float[n], dn = new float[n], po = new float[n], kcd = new float[n], kcdBand = new float[n], poBand = new float[n];
			Func<float[], int, float> band = (x, k) =>
			{
				int look = Math.Min(54, k - 47);
				float sum = Math.Abs(x[k]), sq;
				for (int i = k - look; i < k; i++) sum += Math.Abs(x[i]);
				float mean = sum / (look + 1);
				sq = (float)Math.Pow(Math.Abs(x[k]) - mean, 2);
				for (int i = k - look; i < k; i++) sq += (float)Math.Pow(Math.Abs(x[i]) - mean, 2);
				return (float)(mean + peakStdDev * (float)Math.Sqrt(sq / (look + 1)));
			};
			Func<int, float> H = i => (float)bars[i].High, L = i => (float)bars[i].Low, C = i => (float)bars[i].Close;
			for (int k = 1; k < n; k++)
			{
				int barNum = k + 1;
				float price = (float)Math.Log(C(k) / C(k - 1)), avg = price, dev = 0, hh = 0, lh = 0;
				if (barNum > 8)
				{
					for (int i = k - 8; i < k; i++) avg += ln[i];
					avg /= 9;
					dev += (float)Math.Pow(price - avg, 2);
					for (int i = k - 8; i < k; i++) dev += (float)Math.Pow(ln[i] - avg, 2);
					dev = (float)Math.Sqrt(dev / 9.0);
				}
				if (barNum > 38)
				{
					for (int span = sCycle; span <= Math.Min(lCycle, barNum - 1); span++)
					{
						hh = Math.Max(hh, (float)(Math.Log(H(k) / L(k - span)) / Math.Sqrt(span)));
						lh = Math.Max(lh, (float)(Math.Log(H(k - span) / L(k)) / Math.Sqrt(span)));
					}
					avg = dev;
					for (int i = k - 29; i < k; i++) avg += sd[i];
					avg /= 30;
					up[k] = avg != 0 ? hh / avg : up[k - 1];
					dn[k] = avg != 0 ? lh / avg : dn[k - 1];
					po[k] = sensitivity * ((up[k] + up[k - 1] + up[k - 2]) / 3 - (dn[k] + dn[k - 1] + dn[k - 2]) / 3);
				}
				if (barNum > 47)
				{
					float sum = po[k];
					for (int i = k - 8; i < k; i++) sum += po[i];
					kcd[k] = po[k] - sum / 9;
				}
				if (barNum > 67)
				{
					kcdBand[k] = band(kcd, k);
					poBand[k] = band(po, k);
				}
				ln[k] = price;
				sd[k] = dev;
			}
			return new[] { po, kcd, kcdBand, poBand };
		}

		/// <summary>80 bars swinging ±2 around 100, then legs of (bars, change per bar), each bar 0.3 beyond its open and close.</summary>
		public static List<Bar> Legs(params double[] legs)
		{
			var rows = new List<double[]>();
			double c = 100;
			Action<double> add = next => { rows.Add(new[] { c, Math.Max(c, next) + 0.3, Math.Min(c, next) - 0.3, next }); c = next; };
			for (int i = 0; i < 80; i++) add(100 + 2 * Math.Sin(i * Math.PI / 5));
			for (int k = 0; k < legs.Length; k += 2)
				for (int i = 0; i < legs[k]; i++) add(c + legs[k + 1]);
			return TestBars.Daily(rows.ToArray());
		}
	}

	public class BrivovikCDTests
	{
		[Fact]
		public void HistogramIsTheMomentumWorkedOutFromTheBars()
		{
			List<Bar> bars = TestBars.Shipped();
			BrivovikCD cd = new BrivovikCD();
			TestBars.Run(cd, bars);
			float[][] f = KcdFormula.Compute(bars, 8, 65, 50);
			float[] kxkcd = f[1];
			// a bar at or past the peak-out band (at least PeakFixed 90) is plotted as KCDPeakOut instead of KCDHisto
			for (int bar = 67; bar < bars.Count - 1; bar++)
			{
				int plot = Math.Abs(kxkcd[bar]) >= Math.Max(90, f[2][bar]) ? 1 : 0;
				Assert.Equal(kxkcd[bar], cd.Values[plot].GetValueAt(bar), 4);
				Assert.False(cd.Values[1 - plot].IsValidDataPointAt(bar));
			}
			Assert.Contains(Enumerable.Range(67, 250), bar => cd.Values[1].IsValidDataPointAt(bar));
			Assert.False(cd.Values[0].IsValidDataPointAt(60));

			// a "K" sits on each momentum peak from bar 68 on (beyond the bar before, at least the bar
			// after; the band is over MinMomValue 15) that reached the band, a third of the range of
			// its bar, the bar after and the close before beyond its low (below zero) or high
			int[] peaks = Enumerable.Range(68, bars.Count - 70).Where(i => Math.Abs(kxkcd[i]) >= Math.Max(90, f[2][i])
				&& (kxkcd[i] > kxkcd[i - 1] && kxkcd[i] >= kxkcd[i + 1] || kxkcd[i] < kxkcd[i - 1] && kxkcd[i] <= kxkcd[i + 1])).ToArray();
			Text[] markers = cd.DrawObjects.OfType<Text>().Where(t => t.DisplayText == "K").OrderBy(t => t.Anchors[0].Bar).ToArray();
			Assert.Equal(peaks, markers.Select(t => t.Anchors[0].Bar));
			int p = peaks[0];
			double height = TestBars.Range3(bars, p + 1);
			Assert.Equal(kxkcd[p] < 0 ? bars[p].Low - height / 3 : bars[p].High + height / 3, markers[0].Anchors[0].Price, 9);
		}

		[Fact]
		public void KeesMomentumIsUnchangedBySharing()
		{
			// KEES's call: MomentumEngine.computeKCDMomentum(barNum, barNum - 2, barNum - 3, barNum - 1, 12, 26, 50, 90, 1.75, data, mom)
			Assembly src = typeof(BrivovikCD).Assembly;
			Type bar = src.GetType("NORNEBEX.NorneBex"), record = src.GetType("NORNEBEX.MOM_VALUES");
			MethodInfo momentum = src.GetType("NORNEBEX.MomentumEngine").GetMethod("computeKCDMomentum");
			IList data = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(bar));
			IList mom = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(record));
			List<Bar> bars = TestBars.Shipped();
			float[] kxkcd = KcdFormula.Compute(bars, 12, 26, 50)[1];
			for (int i = 0; i < bars.Count; i++)
			{
				Bar b = bars[i];
				data.Add(Activator.CreateInstance(bar, (float)b.Open, (float)b.High, (float)b.Low, (float)b.Close, i + 1));
				int barNum = i + 1;
				object got = momentum.Invoke(null, new object[] { barNum, barNum - 2, barNum - 3, barNum - 1, 12, 26, 50, 90.0, 1.75, data, mom });
				Assert.Equal(kxkcd[i], (float)got);
			}
		}

		[Fact]
		public void BearishDivergenceJoinsTheTwoHighs()
		{
			// a strong rally, a pullback, a weaker rally to a higher high, a fall
			List<Bar> bars = KcdFormula.Legs(8, 1.5, 6, -1, 12, 0.6, 8, -1);
			BrivovikCD cd = new BrivovikCD();
			TestBars.Run(cd, bars);
			double high1 = bars.Skip(80).Take(14).Max(b => b.High), high2 = bars.Skip(94).Take(12).Max(b => b.High);
			Line line = Assert.Single(cd.DrawObjects.OfType<Line>());
			Assert.Equal(new[] { high1, high2 }, line.Anchors.Select(a => a.Price));
			Assert.Equal(new[] { high1, high2 }, line.Anchors.Select(a => bars[a.Bar].High));
			Assert.True(high2 > high1);
			float[] kxkcd = KcdFormula.Compute(bars, 8, 65, 50)[1];
			Assert.True(kxkcd.Skip(94).Take(12).Max() < kxkcd.Skip(80).Take(14).Max());
			Assert.Contains(Enumerable.Range(0, bars.Count), i => cd.BearDivergence.GetValueAt(i) + cd.BearWeakDivergence.GetValueAt(i) == 1);
		}

		[Fact]
		public void TickByTickDrawsEachMarkerAndLineOnce()
		{
			// the shipped bars draw "K" markers and divergence lines; played tick by tick (the intrabar
			// refresh and the engine asked again on one bar) they must come out the same, once each,
			// and each closed bar's value ends in the histogram or the peak-out plot as it does bar by bar
			Func<bool, int, BrivovikCD> run = (realTimeSignals, ticks) =>
			{
				BrivovikCD cd = new BrivovikCD { SignalsInRealTime = realTimeSignals };
				if (ticks > 0)
					cd.Calculate = Calculate.OnEachTick;
				TestBars.Run(cd, TestBars.Shipped(), ticks);
				return cd;
			};
			Func<BrivovikCD, string[]> drawings = cd => cd.DrawObjects.Cast<DrawingTool>().Select(d => d.GetType().Name + string.Concat(d.Anchors.Select(a => " " + a.Bar))).OrderBy(s => s).ToArray();
			Func<BrivovikCD, string[]> plots = cd => Enumerable.Range(0, cd.Count - 1).Select(i => i + (cd.KCDHisto.IsValidDataPointAt(i) ? " histo" : "") + (cd.KCDPeakOut.IsValidDataPointAt(i) ? " peak-out" : "")).ToArray();
			foreach (bool realTimeSignals in new[] { false, true })
			{
				BrivovikCD plain = run(realTimeSignals, 0);
				Assert.Contains(drawings(plain), d => d.StartsWith("Text"));
				Assert.Contains(drawings(plain), d => d.StartsWith("Line"));
				Assert.Equal(drawings(plain), drawings(run(realTimeSignals, 60)));
				Assert.Equal(plots(plain), plots(run(realTimeSignals, 250)));
			}
		}
	}
}
