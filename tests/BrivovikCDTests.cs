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
	/// The momentum of issue 6 worked out from the bars, in float as the first commit's
	/// LanraRen.KEES.computeKCDMomentum had it: the log return and its 9-bar deviation, the largest
	/// up/down log ranges over spans sCycle..lCycle over √span and the 30-bar mean deviation, kxPO =
	/// sensitivity × the difference of their 3-bar means, the histogram kxkcd = kxPO − its 9-bar mean.
	/// </summary>
	public static class KcdFormula
	{
		public static float[][] Compute(IList<Bar> bars, int sCycle, int lCycle, int sensitivity)
		{
			int n = bars.Count;
			float[] ln = new float[n], sd = new float[n], up = new float[n], dn = new float[n], po = new float[n], kcd = new float[n];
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
				ln[k] = price;
				sd[k] = dev;
			}
			return new[] { po, kcd };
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

		/// <summary>The plotted value of a bar from the first of the plots that holds one.</summary>
		public static double Plotted(NinjaTrader.NinjaScript.Indicators.Indicator ind, int bar, params int[] plots)
		{
			return plots.Select(p => ind.Values[p]).First(s => s.IsValidDataPointAt(bar)).GetValueAt(bar);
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
			float[] kxkcd = KcdFormula.Compute(bars, 8, 65, 50)[1];
			// a bar at or past the peak-out band is plotted as KCDPeakOut instead of KCDHisto
			foreach (int bar in new[] { 70, 120, 180, 240, 300 })
				Assert.Equal(kxkcd[bar], KcdFormula.Plotted(cd, bar, 0, 1), 4);
			Assert.False(cd.Values[0].IsValidDataPointAt(60));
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
			// refresh and the engine asked again on one bar) they must come out the same, once each
			Func<bool, int, string[]> drawings = (realTimeSignals, ticks) =>
			{
				BrivovikCD cd = new BrivovikCD { SignalsInRealTime = realTimeSignals };
				if (ticks > 0)
					cd.Calculate = Calculate.OnEachTick;
				TestBars.Run(cd, TestBars.Shipped(), ticks);
				return cd.DrawObjects.Cast<DrawingTool>().Select(d => d.GetType().Name + string.Concat(d.Anchors.Select(a => " " + a.Bar))).OrderBy(s => s).ToArray();
			};
			foreach (bool realTimeSignals in new[] { false, true })
			{
				string[] plain = drawings(realTimeSignals, 0);
				Assert.Contains(plain, d => d.StartsWith("Text"));
				Assert.Contains(plain, d => d.StartsWith("Line"));
				Assert.Equal(plain, drawings(realTimeSignals, 60));
			}
		}
	}
}
