/*
 * Checks that indicators created through factory calls inside a strategy or a market analyzer
 * column give the same values as the same indicators run alone over the first 60 shipped bars. It
 * also checks that factory results are reused per argument set, that a refused licence at
 * Chart.Start keeps a late-created indicator from computing any bar, and that copied price levels
 * get their own strokes. Readings records one value per bar from OnBarUpdate, and
 * AssertSameAsAlone replays standalone instances to compare against those records.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media;
using NinjaTrader.Gui;
using NinjaTrader.NinjaScript;
using NinjaTrader.NinjaScript.DrawingTools;
using NinjaTrader.NinjaScript.Indicators;
using NinjaTrader.NinjaScript.Indicators.BrivovikStatware;
using NinjaTrader.NinjaScript.MarketAnalyzerColumns;
using NinjaTrader.NinjaScript.Strategies;
using Xunit;

namespace Brivovik.Tests
{
	public class WrapperTests
	{
		/// <summary>
		/// Taken once and shared, so the hosted runs and the standalone runs in AssertSameAsAlone
		/// see identical input.
		/// </summary>
		private static readonly List<Bar> Bars = TestBars.Shipped().Take(60).ToList();

		/// <summary>Indicator values seen by a script that reads them through its factory wrappers.</summary>
		private class Readings
		{
			public readonly List<double> Sma = new List<double>(), Kaos = new List<double>(), Trend = new List<double>();

			/// <summary>
			/// Called once per bar, so each list index equals the bar number; AssertSameAsAlone
			/// compares by that index.
			/// </summary>
			public void Read(SMA sma, KaosRatio kaos, BrivovikTrend trend)
			{
				Sma.Add(sma[0]);
				Kaos.Add(kaos.KaosRatioValue[0]);
				Trend.Add(trend.TriggerLevel[0]);
			}
		}

		private class ReadingStrategy : Strategy
		{
			public readonly Readings Seen = new Readings();

			protected override void OnBarUpdate()
			{
				// These arguments must match the properties set in AssertSameAsAlone, or the
				// bar-by-bar comparison fails.
				Seen.Read(SMA(5), KaosRatio(5, 10, 1.2, true), BrivovikTrend(30, 3, true));
			}
		}

		private class ReadingColumn : MarketAnalyzerColumn
		{
			public readonly Readings Seen = new Readings();

			protected override void OnBarUpdate()
			{
				Seen.Read(SMA(5), KaosRatio(5, 10, 1.2, true), BrivovikTrend(30, 3, true));
			}
		}

		/// <summary>
		/// Builds fresh instances with the same parameters as the wrapper calls, runs each alone
		/// over Bars, and compares every bar to 9 decimal places.
		/// </summary>
		private static void AssertSameAsAlone(Readings seen)
		{
			SMA sma = new SMA { Period = 5 };
			KaosRatio kaos = new KaosRatio { Lookback = 5, Smoothing = 10, Std_Deviations = 1.2, HoldOvernightPositions = true };
			BrivovikTrend trend = new BrivovikTrend { Lookback = 30, Sensitivity = 3, UseClose = true };
			foreach (NinjaScriptBase alone in new NinjaScriptBase[] { sma, kaos, trend })
				TestBars.Run(alone, Bars);
			Assert.Equal(Bars.Count, seen.Sma.Count);
			// A nonzero last reading keeps the comparison from passing with both sides stuck at
			// zero.
			Assert.NotEqual(0, seen.Kaos.Last());
			for (int bar = 0; bar < Bars.Count; bar++)
			{
				Assert.Equal(sma.Value.GetValueAt(bar), seen.Sma[bar], 9);
				Assert.Equal(kaos.KaosRatioValue.GetValueAt(bar), seen.Kaos[bar], 9);
				Assert.Equal(trend.TriggerLevel.GetValueAt(bar), seen.Trend[bar], 9);
			}
		}

		[Fact]
		public void StrategyReadsTheSameValuesAsTheIndicatorsRunAlone()
		{
			ReadingStrategy strategy = new ReadingStrategy();
			TestBars.Run(strategy, Bars);
			AssertSameAsAlone(strategy.Seen);

			// the wrappers that hand on to NinjaTrader's own indicators are cached like every factory
			WoodiesPivots pivots = strategy.WoodiesPivots(HLCCalculationModeWoodie.DailyBars, 3);
			Assert.Same(pivots, strategy.WoodiesPivots(HLCCalculationModeWoodie.DailyBars, 3));
			// The second argument reaches the created indicator as Width.
			Assert.Equal(3, pivots.Width);
			// Changing one argument yields a distinct instance, so reuse depends on every
			// argument.
			Assert.NotSame(pivots, strategy.WoodiesPivots(HLCCalculationModeWoodie.DailyBars, 4));
		}

		/// <summary>Creates a licensed indicator only on bar 30 and reads it there.</summary>
		private class LateStrategy : Strategy
		{
			public BrivovikTrend Trend;
			public double Seen = double.NaN;

			protected override void OnBarUpdate()
			{
				// The factory is first called here, mid-run, rather than when the strategy starts.
				if (CurrentBar == 30)
				{
					Trend = BrivovikTrend(30, 3, true);
					Seen = Trend.TriggerLevel[0];
				}
			}
		}

		[Fact]
		public void UnderTheStartAHostedIndicatorWhoseLicenceIsRefusedRunsNoBar()
		{
			LateStrategy strategy = new LateStrategy();
			StringWriter log = new StringWriter();
			// Seen ends as 0 rather than NaN, which shows that OnBarUpdate still reached bar 30
			// and read the uncomputed series.
			Assert.False(new Chart(Bars).Start(strategy, log));
			Assert.StartsWith("Licence refused", log.ToString());
			Assert.Equal(0, strategy.Seen);
			// No plot of the hosted indicator holds a valid point at any bar index.
			Assert.All(strategy.Trend.Values, v => Assert.DoesNotContain(Enumerable.Range(0, Bars.Count), v.IsValidDataPointAt));
		}

		[Fact]
		public void ColumnReadsTheSameValuesAndHandsOnIsDataSeriesRequired()
		{
			ReadingColumn column = new ReadingColumn { IsDataSeriesRequired = true };
			// The flag set on the column is already on its single hosted script before any bar
			// runs.
			Assert.True(column.NinjaScripts.Single().IsDataSeriesRequired);
			TestBars.Run(column, Bars);
			AssertSameAsAlone(column.Seen);
		}

		private class Levels : PriceLevelContainer
		{
		}

		private class UncloneableLevel : PriceLevel
		{
			public override object Clone() { throw new InvalidOperationException(); }
		}

		[Fact]
		public void PriceLevelCopiesGetTheirOwnStrokesAndTheRenderTarget()
		{
			Levels source = new Levels(), target = new Levels();
			source.PriceLevels.Add(new TrendLevel { Stroke = new Stroke(Brushes.Red, 2) });
			// Clone throws here, so CopyTo drops this level; the copies then line up with source
			// indexes 0 and 2, and the level that target held before is replaced.
			source.PriceLevels.Add(new UncloneableLevel { Stroke = new Stroke(Brushes.Blue) });
			source.PriceLevels.Add(new TrendLevel { Stroke = new Stroke(Brushes.Green) });
			target.PriceLevels.Add(new TrendLevel());

			source.CopyTo(target);

			Assert.Equal(2, target.PriceLevels.Count);
			for (int i = 0; i < 2; i++)
			{
				PriceLevel from = source.PriceLevels[i * 2], copy = target.PriceLevels[i];
				Assert.IsType<TrendLevel>(copy);
				Assert.NotSame(from.Stroke, copy.Stroke);
				// Each copy gets a new Stroke that shares the source's brush.
				Assert.Same(from.Stroke.Pen.Brush, copy.Stroke.Pen.Brush);
			}
			// Replacing a copy's stroke leaves the source level unchanged.
			target.PriceLevels[0].Stroke = new Stroke(Brushes.White);
			Assert.Same(Brushes.Red, source.PriceLevels[0].Stroke.Pen.Brush);

			target.PriceLevels.Add(new TrendLevel());
			target.RenderTarget = new SharpDX.Direct2D1.RenderTarget(IntPtr.Zero);
			// The new render target reaches the level that has a stroke, while the stroke-less
			// level added above stays null.
			target.SetAllPriceLevelsRenderTarget();
			Assert.Same(target.RenderTarget, target.PriceLevels[1].Stroke.RenderTarget);
			Assert.Null(target.PriceLevels[2].Stroke);
		}
	}
}
