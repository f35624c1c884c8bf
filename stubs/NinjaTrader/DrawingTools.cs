// Stand-in for NinjaTrader's API: NinjaTrader.NinjaScript.DrawingTools (drawing tool bases, price levels).
using System;
using System.Collections.Generic;
using NinjaTrader.Gui;
using RenderTarget = SharpDX.Direct2D1.RenderTarget;

namespace NinjaTrader.NinjaScript.DrawingTools
{
	public interface IDrawingTool
	{
		bool IsLocked { set; }
	}

	/// <summary>A point of a drawing: the absolute bar, its time, and a price.</summary>
	public class DrawingAnchor
	{
		internal DrawingAnchor(int bar, DateTime time, double price)
		{
			Bar = bar;
			Time = time;
			Price = price;
		}

		public int Bar { get; }
		public DateTime Time { get; }
		public double Price { get; }
	}

	public abstract class DrawingTool : NinjaScript, IDrawingTool
	{
		private readonly List<DrawingAnchor> anchors = new List<DrawingAnchor>();

		public string Tag { get; private set; }
		public bool IsLocked { get; set; }
		public RenderTarget RenderTarget { get; set; }
		public IReadOnlyList<DrawingAnchor> Anchors { get { return anchors; } }

		/// <summary>
		/// Places a tool on the owner's chart under a tag, replacing a drawing of the same tag; each
		/// anchor's bars ago is kept as the absolute bar (and its time) of the owner's current bar.
		/// </summary>
		public static T Place<T>(NinjaScriptBase owner, string tag, T tool, params (int BarsAgo, double Price)[] anchors) where T : DrawingTool
		{
			tool.Tag = tag;
			tool.anchors.Clear();
			foreach ((int barsAgo, double price) in anchors)
			{
				int bar = owner.CurrentBar - barsAgo;
				tool.anchors.Add(new DrawingAnchor(bar, owner.Chart.TimeAt(bar), price));
			}
			owner.AddDrawing(tool);
			return tool;
		}
	}

	public class PriceLevel : IStrokeProvider
	{
		public PriceLevel() { }

		public Stroke Stroke { get; set; }

		public virtual object Clone()
		{
			return MemberwiseClone();
		}
	}
}
