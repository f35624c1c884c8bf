using System.Collections.Generic;
using System.Linq;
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
			float[] kxpo = KcdFormula.Compute(bars, 8, 65, 50)[0];
			foreach (int bar in new[] { 70, 120, 180, 240, 300 })
				Assert.Equal(kxpo[bar], po.KPOHisto.GetValueAt(bar), 4);
			Assert.InRange(po.PeakOutLine.GetValueAt(200), 1, 200);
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
				BrivovikPO po = new BrivovikPO { SignalsInRealTime = realTimeSignals };
				TestBars.Run(po, TestBars.Shipped(), 5);
				Assert.Contains(po.DrawObjects.OfType<Text>(), t => t.DisplayText == "P");
				Assert.NotEmpty(po.DrawObjects.OfType<Line>());
			}
		}
	}
}
