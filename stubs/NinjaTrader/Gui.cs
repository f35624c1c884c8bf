// Stand-in for NinjaTrader's API: NinjaTrader.Gui (strokes, plots, property attributes, fonts, render bases).
using System;
using System.Windows.Media;
using RenderTarget = SharpDX.Direct2D1.RenderTarget;

namespace NinjaTrader.Gui
{
	public class Stroke
	{
		private Brush brush;
		private float width;

		public Stroke() : this(Brushes.Black) { }

		public Stroke(Brush brush) : this(brush, 1f) { }

		public Stroke(Brush brush, float width)
		{
			this.brush = brush;
			this.width = width;
		}

		public Pen Pen { get { return new Pen(brush); } }

		public RenderTarget RenderTarget { get; set; }

		public void CopyTo(Stroke stroke)
		{
			stroke.brush = brush;
			stroke.width = width;
			stroke.RenderTarget = RenderTarget;
		}
	}

	public class Plot : Stroke
	{
		internal Plot(Stroke stroke, PlotStyle plotStyle, string name)
		{
			stroke.CopyTo(this);
			Name = name;
		}

		public string Name { get; }
	}

	public interface IStrokeProvider
	{
		Stroke Stroke { get; set; }
	}

	public enum PlotStyle { Bar, Cross, Dot, Hash, Line, TriangleRight }

	public enum DashStyleHelper { Dash, Dot, Solid }

	/// <summary>Brushes are saved in templates by name.</summary>
	public static class Serialize
	{
		public static string BrushToString(Brush brush) { return brush == null ? string.Empty : brush.ToString(); }

		public static Brush StringToBrush(string value)
		{
			Brush brush;
			return value != null && Brushes.ByName.TryGetValue(value, out brush) ? brush : null;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class CategoryOrderAttribute : Attribute
	{
		public CategoryOrderAttribute(string category, int order) { }
	}

	public class PropertyEditorAttribute : Attribute
	{
		public PropertyEditorAttribute(string editor) { }
	}
}

namespace NinjaTrader.Gui.Chart
{
	public enum ScaleJustification { Left, Right }
}

namespace NinjaTrader.Gui.Tools
{
	public class SimpleFont
	{
		public SimpleFont(string family, double size)
		{
		}
	}
}

namespace NinjaTrader.Gui.SuperDom
{
	// The namespace is imported by scripts; nothing in it is used.
	internal static class NamespaceAnchor { }
}

namespace NinjaTrader.Gui.NinjaScript
{
	public interface IChartObject
	{
		bool IsAutoScale { set; }
	}

	/// <summary>Base of every indicator: an indicator is the series of its first plot.</summary>
	public abstract class IndicatorRenderBase : NinjaTrader.NinjaScript.NinjaScriptBase, NinjaTrader.NinjaScript.ISeries<double>
	{
		public double this[int barsAgo] { get { return Value[barsAgo]; } }

		public bool EqualsInput(NinjaTrader.NinjaScript.ISeries<double> input)
		{
			return ReferenceEquals(Input, input);
		}

		/// <summary>
		/// Registers a child made by a factory: it takes this script as parent, the given input and
		/// this script's bars, and is computed from bar 0 whenever it is read.
		/// </summary>
		public T CacheIndicator<T>(T indicator, NinjaTrader.NinjaScript.ISeries<double> input, ref T[] cache) where T : NinjaTrader.NinjaScript.NinjaScriptBase
		{
			indicator.Parent = this;
			indicator.Input = input;
			Array.Resize(ref cache, (cache == null ? 0 : cache.Length) + 1);
			cache[cache.Length - 1] = indicator;
			lock (NinjaScripts)
				NinjaScripts.Add(indicator);
			if (Chart != null)
				Chart.AttachChild(indicator, this);
			return indicator;
		}
	}

	public abstract class StrategyRenderBase : NinjaTrader.NinjaScript.NinjaScriptBase
	{
	}
}
