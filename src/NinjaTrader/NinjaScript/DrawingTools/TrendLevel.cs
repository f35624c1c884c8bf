/*
 * Declares a drawing tool that inherits everything from PriceLevel, adding nothing.
 */
using NinjaTrader.Cbi;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Gui.Tools;

namespace NinjaTrader.NinjaScript.DrawingTools
{
    public class TrendLevel : PriceLevel
    {
        /// <summary>
        /// The empty body leaves all setup to PriceLevel's parameterless constructor.
        /// </summary>
        public TrendLevel() { }
    }
}
