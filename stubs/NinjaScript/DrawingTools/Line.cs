// Stand-in for NinjaTrader's own Line drawing tool and its Draw.Line overloads: it keeps the line's two anchors
// (through the host's DrawingTool.Place) and what a reader can ask of it, its brush, dash style and width.
#region Using declarations
using System.Windows.Media;
using NinjaTrader.Gui;

using NinjaTrader.NinjaScript;
#endregion

// This namespace holds all drawing tool definitions and is required. Do not change it.
namespace NinjaTrader.NinjaScript.DrawingTools
{
	public class Line : DrawingTool
	{
		public Brush Brush
		{ get; set; }

		public DashStyleHelper DashStyle
		{ get; set; }

		public int Width
		{ get; set; }
	}

	public static partial class Draw
	{
		public static Line Line(NinjaScriptBase owner, string tag, bool isAutoScale, int startBarsAgo, double startY, int endBarsAgo, double endY, Brush brush, DashStyleHelper dashStyle, int width)
		{
			return DrawingTool.Place(owner, tag, new Line() { Brush = brush, DashStyle = dashStyle, Width = width }, (startBarsAgo, startY), (endBarsAgo, endY));
		}

		public static Line Line(NinjaScriptBase owner, string tag, int startBarsAgo, double startY, int endBarsAgo, double endY, Brush brush)
		{
			return Line(owner, tag, false, startBarsAgo, startY, endBarsAgo, endY, brush, DashStyleHelper.Solid, 1);
		}
	}
}
