#region Using declarations
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using NinjaTrader.Gui.Chart;

using NinjaTrader.Data;
using NinjaTrader.Gui.Tools;
using NinjaTrader.Gui.NinjaScript;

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

	/// <summary>
	/// Stand-in for the host's Text drawing tool and Draw.Text, which NinjaTrader itself ships: text
	/// drawn at a bar and price that keeps what a reader asks of it (the text, its brush and whether
	/// it auto-scales) and renders nothing.
	/// </summary>
	public class Text : DrawingTool, IChartObject
	{
		public string DisplayText
		{ get; set; }

		public Brush TextBrush
		{ get; set; }

		public bool IsAutoScale
		{ get; set; }
	}

	public static partial class Draw
	{
		public static Text Text(NinjaScriptBase owner, string tag, bool isAutoScale, string text, int barsAgo, double y, int yPixelOffset, Brush textBrush, SimpleFont font, TextAlignment alignment, Brush outlineBrush, Brush areaBrush, int areaOpacity)
		{
			return DrawingTool.Place(owner, tag, new Text() { DisplayText = text, TextBrush = textBrush, IsAutoScale = isAutoScale }, (barsAgo, y));
		}

		public static Text Text(NinjaScriptBase owner, string tag, string text, int barsAgo, double y, Brush textBrush)
		{
			return Text(owner, tag, false, text, barsAgo, y, 0, textBrush, null, TextAlignment.Center, null, null, 0);
		}
	}
}
