#region Using declarations
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using NinjaTrader.Gui.Chart;

using NinjaTrader.Data;
using NinjaTrader.Gui.Tools;

#endregion

// This namespace holds all drawing tool definitions and is required. Do not change it.
namespace NinjaTrader.NinjaScript.DrawingTools
{
	/// <summary>
	/// Internal, so only code in this assembly can use it.
	/// </summary>
	internal enum RegionHighlightMode
		{
			Time,
			Price
		}

	/// <summary>
	/// The converter is named by string, so it is resolved at run time rather than checked when
	/// compiling.
	/// </summary>
	[TypeConverter("NinjaTrader.Custom.ResourceEnumConverter")]
	public enum TextPosition
		{
			BottomLeft,
			BottomRight,
			Center,
			TopLeft,
			TopRight
		}

}
