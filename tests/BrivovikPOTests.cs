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
	public class BrivovikPOTests
	{
		[Fact]
		public void HistogramIsThePoValueWorkedOutFromTheBars()
		{
			List<Bar> bars = TestBars.Shipped();
			BrivovikPO po = new BrivovikPO();
			TestBars.Run(po, bars);
			// kxPO before its 9-bar mean is taken off, with BrivovikPO's cycles 8 and 65 and sensitivity 50
			float[][] f = KcdFormula.Compute(bars, 8, 65, 50, 2.25);
			float[] kxpo = f[0];
			foreach (int bar in new[] { 70, 120, 180, 240, 300 })
				Assert.Equal(kxpo[bar], po.KPOHisto.GetValueAt(bar), 4);
			// the peak-out line is the band of |kxPO| (PeakStdDev 2.25), at most FixedPOline 200
			int below = Enumerable.Range(67, 250).First(bar => f[3][bar] < 200);
			Assert.Equal(f[3][below], po.PeakOutLine.GetValueAt(below), 4);
			Assert.Equal(200, po.PeakOutLine.GetValueAt(Enumerable.Range(67, 250).First(bar => f[3][bar] > 200)), 4);

			// a "P" sits on each momentum peak of kxPO from bar 68 on that reached the line, 1.2 mean
			// true ranges of the 10 bars up to two bars after it beyond its low (below zero) or high
			int[] peaks = Enumerable.Range(68, bars.Count - 70).Where(i => Math.Abs(kxpo[i]) >= Math.Min(200, f[3][i])
				&& (kxpo[i] > kxpo[i - 1] && kxpo[i] >= kxpo[i + 1] || kxpo[i] < kxpo[i - 1] && kxpo[i] <= kxpo[i + 1])).ToArray();
			Text[] markers = po.DrawObjects.OfType<Text>().Where(t => t.DisplayText == "P").OrderBy(t => t.Anchors[0].Bar).ToArray();
			Assert.Equal(peaks, markers.Select(t => t.Anchors[0].Bar));
			int p = peaks[0];
			double range = 1.2 * Enumerable.Range(p - 7, 10).Average(i => Math.Max(bars[i].High, bars[i - 1].Close) - Math.Min(bars[i].Low, bars[i - 1].Close));
			Assert.Equal(kxpo[p] < 0 ? bars[p].Low - range : bars[p].High + range, markers[0].Anchors[0].Price, 9);
		}

		[Fact]
		public void BullishDivergenceJoinsTheTwoLows()
		{
			// a steep fall, a bounce, a slower fall to a lower low, a rise
			List<Bar> bars = KcdFormula.Legs(8, -1.5, 6, 1, 12, -0.6, 8, 1);
			BrivovikPO po = new BrivovikPO();
			TestBars.Run(po, bars);
			double low1 = bars.Skip(80).Take(14).Min(b => b.Low), low2 = bars.Skip(94).Take(12).Min(b => b.Low);
			Line line = Assert.Single(po.DrawObjects.OfType<Line>());
			Assert.Equal(new[] { low1, low2 }, line.Anchors.Select(a => bars[a.Bar].Low));
			Assert.True(line.Anchors[0].Price < low1 && line.Anchors[1].Price < low2);
			Assert.True(low2 < low1);
			float[] kxpo = KcdFormula.Compute(bars, 8, 65, 50)[0];
			Assert.True(kxpo.Skip(94).Take(14).Min() > kxpo.Skip(80).Take(14).Min());
			Assert.Contains(Enumerable.Range(0, bars.Count), i => po.BullDivergence.GetValueAt(i) + po.BullWeakDivergence.GetValueAt(i) == 1);
		}

		[Fact]
		public void ShippedBarsShowPeakOutMarkersAndLinesInEveryMode()
		{
			foreach (bool realTimeSignals in new[] { false, true })
			{
				// the colours set for divergence lines and peak-out text are the ones drawn
				BrivovikPO po = new BrivovikPO { SignalsInRealTime = realTimeSignals, DivLineColor = Brushes.Blue, PeakOutTextColor = Brushes.Orange };
				TestBars.Run(po, TestBars.Shipped(), 5);
				Assert.Contains(po.DrawObjects.OfType<Text>(), t => t.DisplayText == "P");
				Assert.All(po.DrawObjects.OfType<Text>().Where(t => t.DisplayText == "P"), t => Assert.Same(Brushes.Orange, t.TextBrush));
				Assert.Contains(po.DrawObjects.OfType<Line>(), l => l.Brush == Brushes.Blue);
			}
		}
	}
}
