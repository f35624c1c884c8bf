#region Using declarations
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows.Media;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Gui.Tools;
#endregion

namespace NinjaTrader.NinjaScript.Strategies
{
	/// <summary>
	/// Strategy base that exposes indicator factory methods directly on the strategy. Each method
	/// forwards to one hidden Indicator instance, so strategy code can call EMA(14) or
	/// WoodiesCCI(...) the same way indicator code does.
	/// </summary>
	public partial class Strategy : NinjaTrader.Gui.NinjaScript.StrategyRenderBase
	{
		/// <summary>
		/// Single forwarding target shared by every factory method below; it is created once per
		/// strategy in the constructor and never reassigned.
		/// </summary>
		private NinjaTrader.NinjaScript.Indicators.Indicator indicator;

		/// <summary>
		/// Every strategy instance creates and registers its own forwarding indicator here, so the
		/// factory methods work without any setup in derived strategies.
		/// </summary>
		public Strategy()
		{
			// NinjaScripts is a shared collection, so the add happens under its lock to keep
			// concurrent registrations from corrupting it. Parent is set to this strategy before
			// registration, so the indicator is tied to its owner from the moment it is listed.
			lock (NinjaScripts)
				NinjaScripts.Add(indicator = new NinjaTrader.NinjaScript.Indicators.Indicator { Parent = this } );
		}

		#region Indicator

		/// <summary>
		/// Provides weighted CCI readings (Woodie's CCI) for better signal line accuracy
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.WoodiesCCI WoodiesCCI(int chopIndicatorWidth, int neutralBars, int period, int periodEma, int periodLinReg, int periodTurbo, int sideWinderLimit0, int sideWinderLimit1, int sideWinderWidth)
		{
			// Overloads without an input argument pass the strategy's own Input, so they compute
			// on whatever series the strategy is running on. The overloads with an explicit
			// ISeries<double> let a caller build the same indicator on another series, such as a
			// secondary data series or another indicator's output.
			return indicator.WoodiesCCI(Input, chopIndicatorWidth, neutralBars, period, periodEma, periodLinReg, periodTurbo, sideWinderLimit0, sideWinderLimit1, sideWinderWidth);
		}

		/// <summary>
		/// Provides weighted CCI readings (Woodie's CCI) for better signal line accuracy
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.WoodiesCCI WoodiesCCI(ISeries<double> input, int chopIndicatorWidth, int neutralBars, int period, int periodEma, int periodLinReg, int periodTurbo, int sideWinderLimit0, int sideWinderLimit1, int sideWinderWidth)
		{
			// Arguments go through in the same order as the signature. Swapping any of the int
			// parameters here would still compile but would silently change the indicator's
			// settings.
			return indicator.WoodiesCCI(input, chopIndicatorWidth, neutralBars, period, periodEma, periodLinReg, periodTurbo, sideWinderLimit0, sideWinderLimit1, sideWinderWidth);
		}

		/// <summary>
		/// Support and Resistance from Woodies PivotPoints
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.WoodiesPivots WoodiesPivots(NinjaTrader.NinjaScript.Indicators.HLCCalculationModeWoodie priorDayHlc, int width)
		{
			// priorDayHlc and width are forwarded unchanged; the pivot values are computed in
			// WoodiesPivots, not here.
			return indicator.WoodiesPivots(Input, priorDayHlc, width);
		}

		/// <summary>
		/// Support and Resistance from Woodies PivotPoints
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.WoodiesPivots WoodiesPivots(ISeries<double> input, NinjaTrader.NinjaScript.Indicators.HLCCalculationModeWoodie priorDayHlc, int width)
		{
			return indicator.WoodiesPivots(input, priorDayHlc, width);
		}

		/// <summary>
		/// Cumulative volume delta. See Help guide for additional information.
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.OrderFlowCumulativeDelta OrderFlowCumulativeDelta(NinjaTrader.NinjaScript.Indicators.CumulativeDeltaType deltaType, NinjaTrader.NinjaScript.Indicators.CumulativeDeltaPeriod period, int sizeFilter)
		{
			// The order-flow indicators also receive Input. Their deltaType, period and sizeFilter
			// values are passed through unchecked, so a zero or negative sizeFilter reaches the
			// indicator as given.
			return indicator.OrderFlowCumulativeDelta(Input, deltaType, period, sizeFilter);
		}

		/// <summary>
		/// Cumulative volume delta. See Help guide for additional information.
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.OrderFlowCumulativeDelta OrderFlowCumulativeDelta(ISeries<double> input, NinjaTrader.NinjaScript.Indicators.CumulativeDeltaType deltaType, NinjaTrader.NinjaScript.Indicators.CumulativeDeltaPeriod period, int sizeFilter)
		{
			return indicator.OrderFlowCumulativeDelta(input, deltaType, period, sizeFilter);
		}

		/// <summary>
		/// Provides standard NT depth of market inforation in a visual format.  See Help Guide for additional information.
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.OrderFlowMarketDepthMap OrderFlowMarketDepthMap(NinjaTrader.NinjaScript.Indicators.BaseVolumeRange baseRange, int maxRange, int minRange, NinjaTrader.NinjaScript.Indicators.OpacityDistribution opacityDistribution, int depthMargin, bool extendLastKnown, bool showBidAskLine)
		{
			// maxRange and minRange are forwarded as given. Their ordering is not checked here, so
			// any rule about valid ranges must be enforced inside OrderFlowMarketDepthMap.
			return indicator.OrderFlowMarketDepthMap(Input, baseRange, maxRange, minRange, opacityDistribution, depthMargin, extendLastKnown, showBidAskLine);
		}

		/// <summary>
		/// Provides standard NT depth of market inforation in a visual format.  See Help Guide for additional information.
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.OrderFlowMarketDepthMap OrderFlowMarketDepthMap(ISeries<double> input, NinjaTrader.NinjaScript.Indicators.BaseVolumeRange baseRange, int maxRange, int minRange, NinjaTrader.NinjaScript.Indicators.OpacityDistribution opacityDistribution, int depthMargin, bool extendLastKnown, bool showBidAskLine)
		{
			return indicator.OrderFlowMarketDepthMap(input, baseRange, maxRange, minRange, opacityDistribution, depthMargin, extendLastKnown, showBidAskLine);
		}

		/// <summary>
		/// See Help Guide for additional information.
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.OrderFlowVWAP OrderFlowVWAP(NinjaTrader.NinjaScript.Indicators.VWAPResolution resolution, NinjaTrader.Data.TradingHours tradingHoursInstance, NinjaTrader.NinjaScript.Indicators.VWAPStandardDeviations numStandardDeviations, double sD1Multiplier, double sD2Multiplier, double sD3Multiplier)
		{
			// tradingHoursInstance is passed by reference to the indicator. A null value is
			// forwarded unchanged, and how it is handled is up to OrderFlowVWAP.
			return indicator.OrderFlowVWAP(Input, resolution, tradingHoursInstance, numStandardDeviations, sD1Multiplier, sD2Multiplier, sD3Multiplier);
		}

		/// <summary>
		/// See Help Guide for additional information.
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.OrderFlowVWAP OrderFlowVWAP(ISeries<double> input, NinjaTrader.NinjaScript.Indicators.VWAPResolution resolution, NinjaTrader.Data.TradingHours tradingHoursInstance, NinjaTrader.NinjaScript.Indicators.VWAPStandardDeviations numStandardDeviations, double sD1Multiplier, double sD2Multiplier, double sD3Multiplier)
		{
			return indicator.OrderFlowVWAP(input, resolution, tradingHoursInstance, numStandardDeviations, sD1Multiplier, sD2Multiplier, sD3Multiplier);
		}

		/// <summary>
		/// Plot markers based on a chosen volume base (intrabar volumes based on ticks, contracts, volume, ranges). Ability to change marker colors and characteristics.
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.OrderFlowTradeDetector OrderFlowTradeDetector(NinjaTrader.NinjaScript.Indicators.TradeDetectorBaseLargeVolumeOn baseLargeVolumeOn, int minimumVolumeForMarker, int maximumMarkerSize, NinjaTrader.NinjaScript.Indicators.TradeDetectorSizeBase baseMarkerSizeOn, bool hoverValues)
		{
			// Marker-size and threshold parameters are forwarded without checks;
			// minimumVolumeForMarker and maximumMarkerSize keep the meaning OrderFlowTradeDetector
			// gives them.
			return indicator.OrderFlowTradeDetector(Input, baseLargeVolumeOn, minimumVolumeForMarker, maximumMarkerSize, baseMarkerSizeOn, hoverValues);
		}

		/// <summary>
		/// Plot markers based on a chosen volume base (intrabar volumes based on ticks, contracts, volume, ranges). Ability to change marker colors and characteristics.
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.OrderFlowTradeDetector OrderFlowTradeDetector(ISeries<double> input, NinjaTrader.NinjaScript.Indicators.TradeDetectorBaseLargeVolumeOn baseLargeVolumeOn, int minimumVolumeForMarker, int maximumMarkerSize, NinjaTrader.NinjaScript.Indicators.TradeDetectorSizeBase baseMarkerSizeOn, bool hoverValues)
		{
			return indicator.OrderFlowTradeDetector(input, baseLargeVolumeOn, minimumVolumeForMarker, maximumMarkerSize, baseMarkerSizeOn, hoverValues);
		}

		/// <summary>
		/// The Kaos Ratio is a proprietary leading indicator to measure risk and adjust for changing markets to allow the trader to see 'real' risk on both a market and individual trade basis. Risk is considered as the level of difficulty with trade success.
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.KaosRatio KaosRatio(int lookback, int smoothing, double std_Deviations, bool holdOvernightPositions)
		{
			// std_Deviations is a double and lookback and smoothing are ints. Any period
			// validation belongs to KaosRatio, since this wrapper does none.
			return indicator.KaosRatio(Input, lookback, smoothing, std_Deviations, holdOvernightPositions);
		}

		/// <summary>
		/// The Kaos Ratio is a proprietary leading indicator to measure risk and adjust for changing markets to allow the trader to see 'real' risk on both a market and individual trade basis. Risk is considered as the level of difficulty with trade success.
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.KaosRatio KaosRatio(ISeries<double> input, int lookback, int smoothing, double std_Deviations, bool holdOvernightPositions)
		{
			return indicator.KaosRatio(input, lookback, smoothing, std_Deviations, holdOvernightPositions);
		}

		/// <summary>
		/// Colors each Candle based on volume vs time &amp; price.
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.BrivovikCandles_V99 BrivovikCandles_V99(int tHold)
		{
			// tHold is the only setting this wrapper passes besides the series.
			return indicator.BrivovikCandles_V99(Input, tHold);
		}

		/// <summary>
		/// Colors each Candle based on volume vs time &amp; price.
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.BrivovikCandles_V99 BrivovikCandles_V99(ISeries<double> input, int tHold)
		{
			return indicator.BrivovikCandles_V99(input, tHold);
		}

		/// <summary>
		/// Brivovik CD is an individual, proprietary indicator that implements the powerful principles found only in The Brivovik Method. The indicator is designed to plot both Peak Divergences and Trough Divergences. These events plot as small circles at the bottom of the study window.
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.BrivovikCD BrivovikCD(bool showAllDivs, double slopeFilter, int tolerance, int numBars, double peakStdDev, double peakFixed, int shortCycle, int longCycle, int bridgeFilter, double peakFilter, bool signalsInRealTime)
		{
			// BrivovikCD and BrivovikPO take the same eleven settings in the same order. Callers
			// switching between them can keep the argument list, but each indicator interprets the
			// values itself.
			return indicator.BrivovikCD(Input, showAllDivs, slopeFilter, tolerance, numBars, peakStdDev, peakFixed, shortCycle, longCycle, bridgeFilter, peakFilter, signalsInRealTime);
		}

		/// <summary>
		/// Brivovik CD is an individual, proprietary indicator that implements the powerful principles found only in The Brivovik Method. The indicator is designed to plot both Peak Divergences and Trough Divergences. These events plot as small circles at the bottom of the study window.
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.BrivovikCD BrivovikCD(ISeries<double> input, bool showAllDivs, double slopeFilter, int tolerance, int numBars, double peakStdDev, double peakFixed, int shortCycle, int longCycle, int bridgeFilter, double peakFilter, bool signalsInRealTime)
		{
			return indicator.BrivovikCD(input, showAllDivs, slopeFilter, tolerance, numBars, peakStdDev, peakFixed, shortCycle, longCycle, bridgeFilter, peakFilter, signalsInRealTime);
		}

		/// <summary>
		/// BrivovikPO is a proprietary, enhanced version of Demarker.
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.BrivovikPO BrivovikPO(bool showAllDivs, double slopeFilter, int tolerance, int numBars, double peakStdDev, double peakFixed, int shortCycle, int longCycle, int bridgeFilter, double peakFilter, bool signalsInRealTime)
		{
			// Same parameter list as BrivovikCD; only the indicator that is built differs.
			return indicator.BrivovikPO(Input, showAllDivs, slopeFilter, tolerance, numBars, peakStdDev, peakFixed, shortCycle, longCycle, bridgeFilter, peakFilter, signalsInRealTime);
		}

		/// <summary>
		/// BrivovikPO is a proprietary, enhanced version of Demarker.
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.BrivovikPO BrivovikPO(ISeries<double> input, bool showAllDivs, double slopeFilter, int tolerance, int numBars, double peakStdDev, double peakFixed, int shortCycle, int longCycle, int bridgeFilter, double peakFilter, bool signalsInRealTime)
		{
			return indicator.BrivovikPO(input, showAllDivs, slopeFilter, tolerance, numBars, peakStdDev, peakFixed, shortCycle, longCycle, bridgeFilter, peakFilter, signalsInRealTime);
		}

		/// <summary>
		/// BrivovikSwing - Swing Plotting based on price vs Time. Plots Swings with Levels and Time.
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.BrivovikSwing_V99 BrivovikSwing_V99(int minSize, bool considerInsides)
		{
			// minSize and considerInsides go straight through to the swing indicator.
			return indicator.BrivovikSwing_V99(Input, minSize, considerInsides);
		}

		/// <summary>
		/// BrivovikSwing - Swing Plotting based on price vs Time. Plots Swings with Levels and Time.
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.BrivovikSwing_V99 BrivovikSwing_V99(ISeries<double> input, int minSize, bool considerInsides)
		{
			return indicator.BrivovikSwing_V99(input, minSize, considerInsides);
		}

		/// <summary>
		/// The Brivovik Trend indicator is color coded
		/// 	blue for a trend in the up direction,
		/// 	red for down trends,
		/// 	gray for neutral days.
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.BrivovikTrend BrivovikTrend(int lookback, double sensitivity, bool useClose)
		{
			// useClose is forwarded as a flag; which price the trend uses when it is false is
			// decided inside BrivovikTrend.
			return indicator.BrivovikTrend(Input, lookback, sensitivity, useClose);
		}

		/// <summary>
		/// The Brivovik Trend indicator is color coded
		/// 	blue for a trend in the up direction,
		/// 	red for down trends,
		/// 	gray for neutral days.
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.BrivovikTrend BrivovikTrend(ISeries<double> input, int lookback, double sensitivity, bool useClose)
		{
			return indicator.BrivovikTrend(input, lookback, sensitivity, useClose);
		}

		/// <summary>
		/// Brivovik® Dev Stops (Robust)
		/// Plots two or three simple, custom standard deviation levels away from a bands indicator (see options) in one of five bands style prices to allow the trader to get a predictive view of possible stops at that level of volatility.
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.BrivovikDevStops BrivovikDevStops(double dev1Val, double dev2Val, double dev3Val, int numBars, int barsInFMA, int barsInSMA)
		{
			// dev1Val, dev2Val and dev3Val are separate multipliers passed in order. Their
			// relative order is not enforced here.
			return indicator.BrivovikDevStops(Input, dev1Val, dev2Val, dev3Val, numBars, barsInFMA, barsInSMA);
		}

		/// <summary>
		/// Brivovik® Dev Stops (Robust)
		/// Plots two or three simple, custom standard deviation levels away from a bands indicator (see options) in one of five bands style prices to allow the trader to get a predictive view of possible stops at that level of volatility.
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.BrivovikDevStops BrivovikDevStops(ISeries<double> input, double dev1Val, double dev2Val, double dev3Val, int numBars, int barsInFMA, int barsInSMA)
		{
			return indicator.BrivovikDevStops(input, dev1Val, dev2Val, dev3Val, numBars, barsInFMA, barsInSMA);
		}

		/// <summary>
		/// Brivovik Engulfing Enhanced System (Brivovik EES) is a key strategic decision making tool for 'outside days'.
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.KEES KEES(bool dots, int length, int multiplier, bool outsideReversals, bool outsideSames, bool signalsInRealTime)
		{
			// multiplier is an int here, unlike the double deviation settings elsewhere, so
			// fractional values cannot be passed through this wrapper.
			return indicator.KEES(Input, dots, length, multiplier, outsideReversals, outsideSames, signalsInRealTime);
		}

		/// <summary>
		/// Brivovik Engulfing Enhanced System (Brivovik EES) is a key strategic decision making tool for 'outside days'.
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.KEES KEES(ISeries<double> input, bool dots, int length, int multiplier, bool outsideReversals, bool outsideSames, bool signalsInRealTime)
		{
			return indicator.KEES(input, dots, length, multiplier, outsideReversals, outsideSames, signalsInRealTime);
		}

		/// <summary>
		/// The PermFunc indicator is an adaptive stochastic that changes it's periods based on levels of momentum. It uses an adaption of the stochastic formula: 
		///  
		/// 	stochastic = (todaysClose - MIN(Low,periods)) / (MAX(High,periods) - MIN(Low,periods));
		///  
		/// where
		/// 	periods is adaptively changed according to the level of price momentum.
		/// 	When momentum is high, periods tend to be short
		/// 	When momentum is low, periods tend to be longer.
		/// 	Provides a clear line in the sand for determining overbought and oversold conditions. This is an additional condition and not an indication of a turn in price direction.
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.BrivovikPermFunc_V99 BrivovikPermFunc_V99(int multiplier, int length, int overBought, int overSold, int proximityFactor)
		{
			// overBought and overSold are ints forwarded without checks, so overBought may be
			// given below overSold and still reach the indicator.
			return indicator.BrivovikPermFunc_V99(Input, multiplier, length, overBought, overSold, proximityFactor);
		}

		/// <summary>
		/// The PermFunc indicator is an adaptive stochastic that changes it's periods based on levels of momentum. It uses an adaption of the stochastic formula: 
		///  
		/// 	stochastic = (todaysClose - MIN(Low,periods)) / (MAX(High,periods) - MIN(Low,periods));
		///  
		/// where
		/// 	periods is adaptively changed according to the level of price momentum.
		/// 	When momentum is high, periods tend to be short
		/// 	When momentum is low, periods tend to be longer.
		/// 	Provides a clear line in the sand for determining overbought and oversold conditions. This is an additional condition and not an indication of a turn in price direction.
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.BrivovikPermFunc_V99 BrivovikPermFunc_V99(ISeries<double> input, int multiplier, int length, int overBought, int overSold, int proximityFactor)
		{
			return indicator.BrivovikPermFunc_V99(input, multiplier, length, overBought, overSold, proximityFactor);
		}

		/// <summary>
		/// PermSto is an exclusive, proprietary indicator from Dr. Brivovik. Its formula uses the standard stochastic formula of:
		///  
		/// 	PermSto = (Close - Lowest Low) / (Highest High - Lowest Low)
		///  
		/// where close is either today's close or another that is specified. PermSto then adapts to current conditions by automatically adjusting the period(s) to a range of 1 to 3 periods. The other distinctive feature of this adaptation is that it differentially determined the K period from the D period to provide two distinct indicators: 
		/// 	1. The first window shows PermSto using standard stochastic plotting
		/// 	2. The second, lower window, shows the 'slow' or 'D' value, highlighting overbought and oversold conditions and a plot the difference between them.
		/// 	3. The PermSto Slow plot is designed for the Percent Change Model which maximizes accuracy on both up and down days in trending and non trending markets. setting the lower window to Slow or Both will plot the alternative Lines.
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.BrivovikPermSto BrivovikPermSto(int multiplier, int length, int overBought, int overSold)
		{
			// Same multiplier, length and threshold order as BrivovikPermFunc_V99, but without
			// proximityFactor.
			return indicator.BrivovikPermSto(Input, multiplier, length, overBought, overSold);
		}

		/// <summary>
		/// PermSto is an exclusive, proprietary indicator from Dr. Brivovik. Its formula uses the standard stochastic formula of:
		///  
		/// 	PermSto = (Close - Lowest Low) / (Highest High - Lowest Low)
		///  
		/// where close is either today's close or another that is specified. PermSto then adapts to current conditions by automatically adjusting the period(s) to a range of 1 to 3 periods. The other distinctive feature of this adaptation is that it differentially determined the K period from the D period to provide two distinct indicators: 
		/// 	1. The first window shows PermSto using standard stochastic plotting
		/// 	2. The second, lower window, shows the 'slow' or 'D' value, highlighting overbought and oversold conditions and a plot the difference between them.
		/// 	3. The PermSto Slow plot is designed for the Percent Change Model which maximizes accuracy on both up and down days in trending and non trending markets. setting the lower window to Slow or Both will plot the alternative Lines.
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.BrivovikPermSto BrivovikPermSto(ISeries<double> input, int multiplier, int length, int overBought, int overSold)
		{
			return indicator.BrivovikPermSto(input, multiplier, length, overBought, overSold);
		}

		/// <summary>
		/// Brivovik® RevAmounts
		/// 
		/// Plots three simple, custom standard deviation levels away from a bands indicator (see options) in one of five bands style prices plus a shortable moving average to allow the trader to get a predictive view of possible reversal points by expected std dev levels from a moving average.
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.BrivovikRevAmounts_V99 BrivovikRevAmounts_V99(double dev1, double dev2, double dev3, int numBars)
		{
			// Three deviation levels and a bar count are forwarded in order; dev1 through dev3 are
			// not sorted.
			return indicator.BrivovikRevAmounts_V99(Input, dev1, dev2, dev3, numBars);
		}

		/// <summary>
		/// Brivovik® RevAmounts
		/// 
		/// Plots three simple, custom standard deviation levels away from a bands indicator (see options) in one of five bands style prices plus a shortable moving average to allow the trader to get a predictive view of possible reversal points by expected std dev levels from a moving average.
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.BrivovikRevAmounts_V99 BrivovikRevAmounts_V99(ISeries<double> input, double dev1, double dev2, double dev3, int numBars)
		{
			return indicator.BrivovikRevAmounts_V99(input, dev1, dev2, dev3, numBars);
		}

		/// <summary>
		/// Exponential Moving Average
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.EMA EMA(int period)
		{
			// Standard moving averages and range helpers follow the same pattern: the plain
			// overload uses the strategy's Input, and period goes through unvalidated.
			return indicator.EMA(Input, period);
		}

		/// <summary>
		/// Exponential Moving Average
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.EMA EMA(ISeries<double> input, int period)
		{
			return indicator.EMA(input, period);
		}

		/// <summary>
		/// Simple Moving Average
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.SMA SMA(int period)
		{
			return indicator.SMA(Input, period);
		}

		/// <summary>
		/// Simple Moving Average
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.SMA SMA(ISeries<double> input, int period)
		{
			return indicator.SMA(input, period);
		}

		/// <summary>
		/// Calculates the chosen Moving Average periodType and computes the actual standard deviation from this, standardDeviation = Sqrt[(∑(x-m)²/n-1)] 
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.StdDev StdDev(int period)
		{
			// period is the only setting passed; the averaging type mentioned in the summary is
			// not chosen by this wrapper.
			return indicator.StdDev(Input, period);
		}

		/// <summary>
		/// Calculates the chosen Moving Average periodType and computes the actual standard deviation from this, standardDeviation = Sqrt[(∑(x-m)²/n-1)] 
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.StdDev StdDev(ISeries<double> input, int period)
		{
			return indicator.StdDev(input, period);
		}

		/// <summary>
		/// Average True Range
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.ATR ATR(int period)
		{
			// ATR is also built on Input like the others; which bar fields it reads is determined
			// by ATR itself.
			return indicator.ATR(Input, period);
		}

		/// <summary>
		/// Average True Range
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.ATR ATR(ISeries<double> input, int period)
		{
			return indicator.ATR(input, period);
		}

		/// <summary>
		/// The Stochastics plot shows the current relationship of the session close compared to the price range of recent trading periods. For both Slow or Fast, a upper range and lower range, when exceeded by the plot line, indicates a free market in that direction where the trend can be expected to continue. The slow version tends to emphasize longer term trends compared to the Fast moving version. Using a 3 period smoothing will result in a faster moving indicator while using a 11 period smoothing will result in what John Bollinger called a 'slow stochastic'.
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.Stochastics Stochastics(int periodD, int periodK, int smooth)
		{
			// Argument order is periodD, periodK, smooth. Passing K first would compile but swap
			// the two periods.
			return indicator.Stochastics(Input, periodD, periodK, smooth);
		}

		/// <summary>
		/// The Stochastics plot shows the current relationship of the session close compared to the price range of recent trading periods. For both Slow or Fast, a upper range and lower range, when exceeded by the plot line, indicates a free market in that direction where the trend can be expected to continue. The slow version tends to emphasize longer term trends compared to the Fast moving version. Using a 3 period smoothing will result in a faster moving indicator while using a 11 period smoothing will result in what John Bollinger called a 'slow stochastic'.
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.Stochastics Stochastics(ISeries<double> input, int periodD, int periodK, int smooth)
		{
			return indicator.Stochastics(input, periodD, periodK, smooth);
		}

		/// <summary>
		/// Returns lowest low for a specified period
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.MIN MIN(int period)
		{
			// MIN and MAX return the lowest or highest value of the given series over period bars.
			// On Input that is the input series value, not necessarily Low or High as the
			// summaries say.
			return indicator.MIN(Input, period);
		}

		/// <summary>
		/// Returns lowest low for a specified period
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.MIN MIN(ISeries<double> input, int period)
		{
			return indicator.MIN(input, period);
		}

		/// <summary>
		/// Returns highest high for a specified period
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.MAX MAX(int period)
		{
			return indicator.MAX(Input, period);
		}

		/// <summary>
		/// Returns highest high for a specified period
		/// </summary>
		/// <returns></returns>
		public NinjaTrader.NinjaScript.Indicators.MAX MAX(ISeries<double> input, int period)
		{
			return indicator.MAX(input, period);
		}

		#endregion

	}
}
