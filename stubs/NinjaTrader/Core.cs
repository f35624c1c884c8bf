// Stand-in for NinjaTrader's API: NinjaTrader.Core, NinjaTrader.Custom and NinjaTrader.Cbi members that the scripts call.
using System;

namespace NinjaTrader.Core
{
	public static class Globals
	{
		/// <summary>Folder of the running program (NinjaTrader's install folder on a real host).</summary>
		public static string InstallDir { get; } = AppContext.BaseDirectory;
	}
}

namespace NinjaTrader.Custom
{
	/// <summary>The localized names and descriptions of the system indicators.</summary>
	public class Resource
	{
		public static string NinjaScriptIndicatorDescriptionATR { get { return "The Average True Range (ATR) is a measure of volatility."; } }
		public static string NinjaScriptIndicatorNameATR { get { return "ATR"; } }
		public static string NinjaScriptIndicatorDescriptionEMA { get { return "The Exponential Moving Average weights recent prices more heavily."; } }
		public static string NinjaScriptIndicatorNameEMA { get { return "EMA"; } }
		public static string NinjaScriptIndicatorDescriptionMIN { get { return "The Minimum shows the lowest value over the period."; } }
		public static string NinjaScriptIndicatorNameMIN { get { return "MIN"; } }
		public static string NinjaScriptIndicatorDescriptionSMA { get { return "The Simple Moving Average is the mean over the period."; } }
		public static string NinjaScriptIndicatorNameSMA { get { return "SMA"; } }
		public static string NinjaScriptIndicatorDescriptionStdDev { get { return "The Standard Deviation measures how widely values spread from their mean."; } }
		public static string NinjaScriptIndicatorNameStdDev { get { return "StdDev"; } }
	}
}

namespace NinjaTrader.Cbi
{
	public class Instrument
	{
		internal Instrument(string fullName) { FullName = fullName; }

		public string FullName { get; }
	}
}
