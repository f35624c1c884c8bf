/*
 * Exposes a set of indicator factory methods on a market analyzer column by forwarding every call
 * to one private Indicator helper that the column creates and registers in its constructor. Each
 * indicator comes as a pair of overloads: one feeds the column's own Input series, the other takes
 * an explicit ISeries<double>, and both pass the remaining arguments through unchanged and in the
 * same order. The IsDataSeriesRequired property keeps the column's base setting and the helper's
 * setting in step. The forwarding methods depend on the helper already existing, which holds
 * because the constructor assigns the field before any of them can be called.
 */
namespace NinjaTrader.NinjaScript.MarketAnalyzerColumns
{
	public partial class MarketAnalyzerColumn : MarketAnalyzerColumnBase
	{
		/// <summary>
		/// The single helper through which every indicator method below is created; it is null only
		/// until the constructor assigns it, and nothing in this class reassigns it afterwards.
		/// </summary>
		private NinjaTrader.NinjaScript.Indicators.Indicator indicator;

		/// <summary>
		/// Builds the helper, copies the column's current IsDataSeriesRequired value into it, sets
		/// this column as its Parent, and then registers it in NinjaScripts.
		/// </summary>
		public MarketAnalyzerColumn()
		{
			// The field assignment sits inside the Add argument, so the field is already set when
			// the helper is added; the lock on NinjaScripts serializes this add with any other
			// code that locks the same collection object.
			lock (NinjaScripts)
				NinjaScripts.Add(indicator = new NinjaTrader.NinjaScript.Indicators.Indicator() { IsDataSeriesRequired = IsDataSeriesRequired, Parent = this });
		}

		/// <summary>
		/// Hidden from property grids by the Browsable attribute. Because it is declared with new
		/// rather than as an override, a set made through a MarketAnalyzerColumnBase reference
		/// reaches only the base property, and the helper keeps its old value.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public new bool IsDataSeriesRequired
		{
			// Reads the base value only and never consults the helper's copy, so the two agree
			// only while every set goes through this property.
			get { return base.IsDataSeriesRequired; }
			// Writes the base value first, then mirrors it to the helper; the null check skips the
			// mirror while the field is still unassigned.
			set { base.IsDataSeriesRequired = value; if (indicator != null) indicator.IsDataSeriesRequired = value; }
		}

		/// <summary>
		/// Input-less overload: substitutes the column's Input as the series and hands the nine int
		/// settings to the helper in the same order. All nine share one type, so a reordering here,
		/// for example swapping sideWinderLimit0 and sideWinderLimit1, would still compile but
		/// silently change the result.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.WoodiesCCI WoodiesCCI(int chopIndicatorWidth, int neutralBars, int period, int periodEma, int periodLinReg, int periodTurbo, int sideWinderLimit0, int sideWinderLimit1, int sideWinderWidth)
		{
			return indicator.WoodiesCCI(Input, chopIndicatorWidth, neutralBars, period, periodEma, periodLinReg, periodTurbo, sideWinderLimit0, sideWinderLimit1, sideWinderWidth);
		}

		/// <summary>
		/// Same forwarding as above, but the caller chooses the series; whatever the helper returns
		/// is handed back unchanged.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.WoodiesCCI WoodiesCCI(ISeries<double> input, int chopIndicatorWidth, int neutralBars, int period, int periodEma, int periodLinReg, int periodTurbo, int sideWinderLimit0, int sideWinderLimit1, int sideWinderWidth)
		{
			return indicator.WoodiesCCI(input, chopIndicatorWidth, neutralBars, period, periodEma, periodLinReg, periodTurbo, sideWinderLimit0, sideWinderLimit1, sideWinderWidth);
		}

		/// <summary>
		/// Forwards the column's Input together with the prior-day mode and width; the enum type is
		/// taken from the Indicators namespace as written.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.WoodiesPivots WoodiesPivots(NinjaTrader.NinjaScript.Indicators.HLCCalculationModeWoodie priorDayHlc, int width)
		{
			return indicator.WoodiesPivots(Input, priorDayHlc, width);
		}

		/// <summary>
		/// Explicit-series form of WoodiesPivots; all three arguments reach the helper as given.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.WoodiesPivots WoodiesPivots(ISeries<double> input, NinjaTrader.NinjaScript.Indicators.HLCCalculationModeWoodie priorDayHlc, int width)
		{
			return indicator.WoodiesPivots(input, priorDayHlc, width);
		}

		/// <summary>
		/// Passes the column's Input plus the delta type, period and size filter straight through;
		/// nothing is validated here, so a sizeFilter of zero or less reaches the helper as it is.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.OrderFlowCumulativeDelta OrderFlowCumulativeDelta(NinjaTrader.NinjaScript.Indicators.CumulativeDeltaType deltaType, NinjaTrader.NinjaScript.Indicators.CumulativeDeltaPeriod period, int sizeFilter)
		{
			return indicator.OrderFlowCumulativeDelta(Input, deltaType, period, sizeFilter);
		}

		/// <summary>
		/// Explicit-series form; behaves exactly like the overload above except for the series
		/// used.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.OrderFlowCumulativeDelta OrderFlowCumulativeDelta(ISeries<double> input, NinjaTrader.NinjaScript.Indicators.CumulativeDeltaType deltaType, NinjaTrader.NinjaScript.Indicators.CumulativeDeltaPeriod period, int sizeFilter)
		{
			return indicator.OrderFlowCumulativeDelta(input, deltaType, period, sizeFilter);
		}

		/// <summary>
		/// maxRange comes before minRange and both are int, so callers must keep that order;
		/// passing, say, 10 and 50 where 50 and 10 were meant compiles but inverts the range the
		/// helper receives.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.OrderFlowMarketDepthMap OrderFlowMarketDepthMap(NinjaTrader.NinjaScript.Indicators.BaseVolumeRange baseRange, int maxRange, int minRange, NinjaTrader.NinjaScript.Indicators.OpacityDistribution opacityDistribution, int depthMargin, bool extendLastKnown, bool showBidAskLine)
		{
			return indicator.OrderFlowMarketDepthMap(Input, baseRange, maxRange, minRange, opacityDistribution, depthMargin, extendLastKnown, showBidAskLine);
		}

		/// <summary>
		/// Explicit-series form of the depth map; the two booleans are forwarded in the order
		/// extendLastKnown, showBidAskLine.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.OrderFlowMarketDepthMap OrderFlowMarketDepthMap(ISeries<double> input, NinjaTrader.NinjaScript.Indicators.BaseVolumeRange baseRange, int maxRange, int minRange, NinjaTrader.NinjaScript.Indicators.OpacityDistribution opacityDistribution, int depthMargin, bool extendLastKnown, bool showBidAskLine)
		{
			return indicator.OrderFlowMarketDepthMap(input, baseRange, maxRange, minRange, opacityDistribution, depthMargin, extendLastKnown, showBidAskLine);
		}

		/// <summary>
		/// The TradingHours object is passed by reference exactly as received, and the three
		/// multipliers follow the standard-deviation count in order SD1, SD2, SD3.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.OrderFlowVWAP OrderFlowVWAP(NinjaTrader.NinjaScript.Indicators.VWAPResolution resolution, NinjaTrader.Data.TradingHours tradingHoursInstance, NinjaTrader.NinjaScript.Indicators.VWAPStandardDeviations numStandardDeviations, double sD1Multiplier, double sD2Multiplier, double sD3Multiplier)
		{
			return indicator.OrderFlowVWAP(Input, resolution, tradingHoursInstance, numStandardDeviations, sD1Multiplier, sD2Multiplier, sD3Multiplier);
		}

		/// <summary>
		/// Explicit-series form of the VWAP factory with the same argument order as above.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.OrderFlowVWAP OrderFlowVWAP(ISeries<double> input, NinjaTrader.NinjaScript.Indicators.VWAPResolution resolution, NinjaTrader.Data.TradingHours tradingHoursInstance, NinjaTrader.NinjaScript.Indicators.VWAPStandardDeviations numStandardDeviations, double sD1Multiplier, double sD2Multiplier, double sD3Multiplier)
		{
			return indicator.OrderFlowVWAP(input, resolution, tradingHoursInstance, numStandardDeviations, sD1Multiplier, sD2Multiplier, sD3Multiplier);
		}

		/// <summary>
		/// Forwards the column's Input, then the volume base, the two int marker limits, the size
		/// base and hoverValues, in that order.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.OrderFlowTradeDetector OrderFlowTradeDetector(NinjaTrader.NinjaScript.Indicators.TradeDetectorBaseLargeVolumeOn baseLargeVolumeOn, int minimumVolumeForMarker, int maximumMarkerSize, NinjaTrader.NinjaScript.Indicators.TradeDetectorSizeBase baseMarkerSizeOn, bool hoverValues)
		{
			return indicator.OrderFlowTradeDetector(Input, baseLargeVolumeOn, minimumVolumeForMarker, maximumMarkerSize, baseMarkerSizeOn, hoverValues);
		}

		/// <summary>
		/// Explicit-series form of the trade detector.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.OrderFlowTradeDetector OrderFlowTradeDetector(ISeries<double> input, NinjaTrader.NinjaScript.Indicators.TradeDetectorBaseLargeVolumeOn baseLargeVolumeOn, int minimumVolumeForMarker, int maximumMarkerSize, NinjaTrader.NinjaScript.Indicators.TradeDetectorSizeBase baseMarkerSizeOn, bool hoverValues)
		{
			return indicator.OrderFlowTradeDetector(input, baseLargeVolumeOn, minimumVolumeForMarker, maximumMarkerSize, baseMarkerSizeOn, hoverValues);
		}

		/// <summary>
		/// Column-Input form; the double and the bool follow the two int settings, in the order the
		/// helper expects them.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.KaosRatio KaosRatio(int lookback, int smoothing, double std_Deviations, bool holdOvernightPositions)
		{
			return indicator.KaosRatio(Input, lookback, smoothing, std_Deviations, holdOvernightPositions);
		}

		/// <summary>
		/// Explicit-series form of KaosRatio.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.KaosRatio KaosRatio(ISeries<double> input, int lookback, int smoothing, double std_Deviations, bool holdOvernightPositions)
		{
			return indicator.KaosRatio(input, lookback, smoothing, std_Deviations, holdOvernightPositions);
		}

		/// <summary>
		/// Column-Input form with a single int setting.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.BrivovikCandles_V99 BrivovikCandles_V99(int tHold)
		{
			return indicator.BrivovikCandles_V99(Input, tHold);
		}

		/// <summary>
		/// Explicit-series form with the same single setting.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.BrivovikCandles_V99 BrivovikCandles_V99(ISeries<double> input, int tHold)
		{
			return indicator.BrivovikCandles_V99(input, tHold);
		}

		/// <summary>
		/// Eleven settings are forwarded after the column's Input; several neighbours share a type
		/// (tolerance and numBars, shortCycle and longCycle), so their order must match the
		/// helper's signature.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.BrivovikCD BrivovikCD(bool showAllDivs, double slopeFilter, int tolerance, int numBars, double peakStdDev, double peakFixed, int shortCycle, int longCycle, int bridgeFilter, double peakFilter, bool signalsInRealTime)
		{
			return indicator.BrivovikCD(Input, showAllDivs, slopeFilter, tolerance, numBars, peakStdDev, peakFixed, shortCycle, longCycle, bridgeFilter, peakFilter, signalsInRealTime);
		}

		/// <summary>
		/// Explicit-series form of BrivovikCD.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.BrivovikCD BrivovikCD(ISeries<double> input, bool showAllDivs, double slopeFilter, int tolerance, int numBars, double peakStdDev, double peakFixed, int shortCycle, int longCycle, int bridgeFilter, double peakFilter, bool signalsInRealTime)
		{
			return indicator.BrivovikCD(input, showAllDivs, slopeFilter, tolerance, numBars, peakStdDev, peakFixed, shortCycle, longCycle, bridgeFilter, peakFilter, signalsInRealTime);
		}

		/// <summary>
		/// Has the same parameter list as BrivovikCD, so a call that picks the wrong method name
		/// still compiles and returns a different indicator type.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.BrivovikPO BrivovikPO(bool showAllDivs, double slopeFilter, int tolerance, int numBars, double peakStdDev, double peakFixed, int shortCycle, int longCycle, int bridgeFilter, double peakFilter, bool signalsInRealTime)
		{
			return indicator.BrivovikPO(Input, showAllDivs, slopeFilter, tolerance, numBars, peakStdDev, peakFixed, shortCycle, longCycle, bridgeFilter, peakFilter, signalsInRealTime);
		}

		/// <summary>
		/// Explicit-series form of BrivovikPO.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.BrivovikPO BrivovikPO(ISeries<double> input, bool showAllDivs, double slopeFilter, int tolerance, int numBars, double peakStdDev, double peakFixed, int shortCycle, int longCycle, int bridgeFilter, double peakFilter, bool signalsInRealTime)
		{
			return indicator.BrivovikPO(input, showAllDivs, slopeFilter, tolerance, numBars, peakStdDev, peakFixed, shortCycle, longCycle, bridgeFilter, peakFilter, signalsInRealTime);
		}

		/// <summary>
		/// Column-Input form; minSize and considerInsides are forwarded unchanged.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.BrivovikSwing_V99 BrivovikSwing_V99(int minSize, bool considerInsides)
		{
			return indicator.BrivovikSwing_V99(Input, minSize, considerInsides);
		}

		/// <summary>
		/// Explicit-series form of BrivovikSwing_V99.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.BrivovikSwing_V99 BrivovikSwing_V99(ISeries<double> input, int minSize, bool considerInsides)
		{
			return indicator.BrivovikSwing_V99(input, minSize, considerInsides);
		}

		/// <summary>
		/// Column-Input form; lookback, sensitivity and useClose keep their order.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.BrivovikTrend BrivovikTrend(int lookback, double sensitivity, bool useClose)
		{
			return indicator.BrivovikTrend(Input, lookback, sensitivity, useClose);
		}

		/// <summary>
		/// Explicit-series form of BrivovikTrend.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.BrivovikTrend BrivovikTrend(ISeries<double> input, int lookback, double sensitivity, bool useClose)
		{
			return indicator.BrivovikTrend(input, lookback, sensitivity, useClose);
		}

		/// <summary>
		/// The three double deviation values come first, then three ints for the bar counts; each
		/// group is forwarded in the order shown.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.BrivovikDevStops BrivovikDevStops(double dev1Val, double dev2Val, double dev3Val, int numBars, int barsInFMA, int barsInSMA)
		{
			return indicator.BrivovikDevStops(Input, dev1Val, dev2Val, dev3Val, numBars, barsInFMA, barsInSMA);
		}

		/// <summary>
		/// Explicit-series form of BrivovikDevStops.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.BrivovikDevStops BrivovikDevStops(ISeries<double> input, double dev1Val, double dev2Val, double dev3Val, int numBars, int barsInFMA, int barsInSMA)
		{
			return indicator.BrivovikDevStops(input, dev1Val, dev2Val, dev3Val, numBars, barsInFMA, barsInSMA);
		}

		/// <summary>
		/// Column-Input form; four of the six settings are bool, so their positions must match the
		/// helper's signature.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.KEES KEES(bool dots, int length, int multiplier, bool outsideReversals, bool outsideSames, bool signalsInRealTime)
		{
			return indicator.KEES(Input, dots, length, multiplier, outsideReversals, outsideSames, signalsInRealTime);
		}

		/// <summary>
		/// Explicit-series form of KEES.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.KEES KEES(ISeries<double> input, bool dots, int length, int multiplier, bool outsideReversals, bool outsideSames, bool signalsInRealTime)
		{
			return indicator.KEES(input, dots, length, multiplier, outsideReversals, outsideSames, signalsInRealTime);
		}

		/// <summary>
		/// Column-Input form with five int settings forwarded in order, overBought before overSold.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.BrivovikPermFunc_V99 BrivovikPermFunc_V99(int multiplier, int length, int overBought, int overSold, int proximityFactor)
		{
			return indicator.BrivovikPermFunc_V99(Input, multiplier, length, overBought, overSold, proximityFactor);
		}

		/// <summary>
		/// Explicit-series form of BrivovikPermFunc_V99.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.BrivovikPermFunc_V99 BrivovikPermFunc_V99(ISeries<double> input, int multiplier, int length, int overBought, int overSold, int proximityFactor)
		{
			return indicator.BrivovikPermFunc_V99(input, multiplier, length, overBought, overSold, proximityFactor);
		}

		/// <summary>
		/// Column-Input form; takes the same first four settings as BrivovikPermFunc_V99 but no
		/// proximityFactor.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.BrivovikPermSto BrivovikPermSto(int multiplier, int length, int overBought, int overSold)
		{
			return indicator.BrivovikPermSto(Input, multiplier, length, overBought, overSold);
		}

		/// <summary>
		/// Explicit-series form of BrivovikPermSto.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.BrivovikPermSto BrivovikPermSto(ISeries<double> input, int multiplier, int length, int overBought, int overSold)
		{
			return indicator.BrivovikPermSto(input, multiplier, length, overBought, overSold);
		}

		/// <summary>
		/// Column-Input form; three doubles followed by numBars.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.BrivovikRevAmounts_V99 BrivovikRevAmounts_V99(double dev1, double dev2, double dev3, int numBars)
		{
			return indicator.BrivovikRevAmounts_V99(Input, dev1, dev2, dev3, numBars);
		}

		/// <summary>
		/// Explicit-series form of BrivovikRevAmounts_V99.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.BrivovikStatware.BrivovikRevAmounts_V99 BrivovikRevAmounts_V99(ISeries<double> input, double dev1, double dev2, double dev3, int numBars)
		{
			return indicator.BrivovikRevAmounts_V99(input, dev1, dev2, dev3, numBars);
		}

		/// <summary>
		/// Single-period factories from here to the end follow one pattern: this overload
		/// substitutes the column's Input, and its twin forwards the caller's series.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.EMA EMA(int period)
		{
			return indicator.EMA(Input, period);
		}

		/// <summary>
		/// The period reaches the helper unchecked, so zero or a negative value is not rejected
		/// here.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.EMA EMA(ISeries<double> input, int period)
		{
			return indicator.EMA(input, period);
		}

		/// <summary>
		/// Column-Input form with one period.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.SMA SMA(int period)
		{
			return indicator.SMA(Input, period);
		}

		/// <summary>
		/// Explicit-series form with one period.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.SMA SMA(ISeries<double> input, int period)
		{
			return indicator.SMA(input, period);
		}

		/// <summary>
		/// Column-Input form with one period.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.StdDev StdDev(int period)
		{
			return indicator.StdDev(Input, period);
		}

		/// <summary>
		/// Explicit-series form with one period.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.StdDev StdDev(ISeries<double> input, int period)
		{
			return indicator.StdDev(input, period);
		}

		/// <summary>
		/// Column-Input form with one period.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.ATR ATR(int period)
		{
			return indicator.ATR(Input, period);
		}

		/// <summary>
		/// Explicit-series form with one period.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.ATR ATR(ISeries<double> input, int period)
		{
			return indicator.ATR(input, period);
		}

		/// <summary>
		/// periodD precedes periodK and both are int; a call such as Stochastics(3, 14, 7) sends 3
		/// as periodD and 14 as periodK, and swapping them would compile without complaint.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.Stochastics Stochastics(int periodD, int periodK, int smooth)
		{
			return indicator.Stochastics(Input, periodD, periodK, smooth);
		}

		/// <summary>
		/// Explicit-series form of Stochastics with the same argument order.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.Stochastics Stochastics(ISeries<double> input, int periodD, int periodK, int smooth)
		{
			return indicator.Stochastics(input, periodD, periodK, smooth);
		}

		/// <summary>
		/// Column-Input form with one period.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.MIN MIN(int period)
		{
			return indicator.MIN(Input, period);
		}

		/// <summary>
		/// Explicit-series form with one period.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.MIN MIN(ISeries<double> input, int period)
		{
			return indicator.MIN(input, period);
		}

		/// <summary>
		/// Column-Input form with one period.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.MAX MAX(int period)
		{
			return indicator.MAX(Input, period);
		}

		/// <summary>
		/// Explicit-series form with one period; like every method in this class, it returns the
		/// helper's result unchanged.
		/// </summary>
		public NinjaTrader.NinjaScript.Indicators.MAX MAX(ISeries<double> input, int period)
		{
			return indicator.MAX(input, period);
		}
	}
}
