// Stand-in for the WPF types that NinjaTrader's API exposes (System.Windows, System.Windows.Media).
// WPF itself is not rebuilt: a brush is a named colour with no behaviour.
using System.Collections.Generic;

namespace System.Windows
{
	/// <summary>
	/// Only Center exists here; WPF's TextAlignment also has Left, Right and Justify.
	/// </summary>
	public enum TextAlignment { Center }
}

namespace System.Windows.Media
{
	public class Brush
	{
		internal Brush(string name) { Name = name; }

		internal string Name { get; }

		/// <summary>
		/// Gives the colour name, whereas a WPF SolidColorBrush prints its colour as a hex string.
		/// </summary>
		public override string ToString() { return Name; }
	}

	public static class Brushes
	{
		internal static readonly Dictionary<string, Brush> ByName = new Dictionary<string, Brush>();

		private static Brush Named(string name)
		{
			Brush brush = new Brush(name);
			ByName[name] = brush;
			return brush;
		}

		public static Brush Black { get; } = Named("Black");
		public static Brush Blue { get; } = Named("Blue");
		public static Brush CornflowerBlue { get; } = Named("CornflowerBlue");
		public static Brush Cyan { get; } = Named("Cyan");
		public static Brush DarkBlue { get; } = Named("DarkBlue");
		public static Brush DarkCyan { get; } = Named("DarkCyan");
		public static Brush DarkGray { get; } = Named("DarkGray");
		public static Brush DarkMagenta { get; } = Named("DarkMagenta");
		public static Brush DarkOliveGreen { get; } = Named("DarkOliveGreen");
		public static Brush DarkRed { get; } = Named("DarkRed");
		public static Brush Goldenrod { get; } = Named("Goldenrod");
		public static Brush Gray { get; } = Named("Gray");
		public static Brush Green { get; } = Named("Green");
		public static Brush LightBlue { get; } = Named("LightBlue");
		public static Brush Lime { get; } = Named("Lime");
		public static Brush Magenta { get; } = Named("Magenta");
		public static Brush Orange { get; } = Named("Orange");
		public static Brush OrangeRed { get; } = Named("OrangeRed");
		public static Brush Pink { get; } = Named("Pink");
		public static Brush Red { get; } = Named("Red");
		public static Brush RoyalBlue { get; } = Named("RoyalBlue");
		public static Brush Transparent { get; } = Named("Transparent");
		public static Brush White { get; } = Named("White");
	}

	public class Pen
	{
		internal Pen(Brush brush) { Brush = brush; }

		public Brush Brush { get; }
	}
}
