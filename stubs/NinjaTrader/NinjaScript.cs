// Stand-in for NinjaTrader's API: NinjaTrader.NinjaScript (script states, series, the script base classes).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Media;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.NinjaScript.DrawingTools;

namespace NinjaTrader.NinjaScript
{
	public enum State { SetDefaults, Configure, DataLoaded, Historical, Realtime, Terminated }

	public enum Calculate { OnBarClose, OnEachTick, OnPriceChange }

	public enum MaximumBarsLookBack { TwoHundredFiftySix, Infinite }

	public enum Priority { Low, Medium, High }

	[AttributeUsage(AttributeTargets.Property)]
	public class NinjaScriptPropertyAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class SkipOnCopyToAttribute : Attribute
	{
		public SkipOnCopyToAttribute(bool value) { Value = value; }

		public bool Value { get; }
	}

	public interface ISeries<T>
	{
		T this[int barsAgo] { get; }
	}

	/// <summary>
	/// One value a bar of the owner's chart, indexed by bars ago from the bar being processed.
	/// Reading a child indicator's series first brings that indicator up to the bar.
	/// </summary>
	public class Series<T> : ISeries<T>
	{
		private readonly NinjaScriptBase owner;
		private readonly List<T> values = new List<T>();
		private readonly List<bool> isSet = new List<bool>();

		public Series(NinjaScriptBase owner) : this(owner, MaximumBarsLookBack.TwoHundredFiftySix) { }

		public Series(NinjaScriptBase owner, MaximumBarsLookBack maximumBarsLookBack)
		{
			this.owner = owner;
		}

		private int IndexOf(int barsAgo)
		{
			int index = owner.CurrentBar - barsAgo;
			if (barsAgo < 0 || index < 0)
				throw new ArgumentOutOfRangeException(nameof(barsAgo), "barsAgo " + barsAgo + " is out of range at bar " + owner.CurrentBar);
			return index;
		}

		public T this[int barsAgo]
		{
			get
			{
				owner.Update();
				return GetValueAt(IndexOf(barsAgo));
			}
			set
			{
				int index = IndexOf(barsAgo);
				while (values.Count <= index)
				{
					values.Add(default(T));
					isSet.Add(false);
				}
				values[index] = value;
				isSet[index] = true;
			}
		}

		/// <summary>The value at an absolute bar index (0 = first bar); default where unset.</summary>
		public T GetValueAt(int barIndex)
		{
			return barIndex >= 0 && barIndex < values.Count ? values[barIndex] : default(T);
		}

		/// <summary>Whether a value was set at an absolute bar index.</summary>
		public bool IsValidDataPointAt(int barIndex)
		{
			return barIndex >= 0 && barIndex < isSet.Count && isSet[barIndex];
		}

		public void Reset() { Reset(0); }

		public void Reset(int barsAgo)
		{
			int index = IndexOf(barsAgo);
			if (index < values.Count)
			{
				values[index] = default(T);
				isSet[index] = false;
			}
		}
	}

	public abstract class NinjaScript
	{
		/// <summary>Copies every public settable property that isn't marked [SkipOnCopyTo(true)].</summary>
		public virtual void CopyTo(NinjaScript ninjaScript)
		{
			foreach (PropertyInfo property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (!property.CanRead || !property.CanWrite || property.GetIndexParameters().Length > 0 || property.SetMethod == null || !property.SetMethod.IsPublic)
					continue;
				SkipOnCopyToAttribute skip = property.GetCustomAttribute<SkipOnCopyToAttribute>();
				if (skip != null && skip.Value)
					continue;
				PropertyInfo target = ninjaScript.GetType().GetProperty(property.Name, BindingFlags.Public | BindingFlags.Instance);
				if (target == null || !target.CanWrite || target.SetMethod == null || !target.SetMethod.IsPublic || !target.PropertyType.IsAssignableFrom(property.PropertyType))
					continue;
				target.SetValue(ninjaScript, property.GetValue(this));
			}
		}
	}

	/// <summary>Base of indicators, strategies and market analyzer columns.</summary>
	public abstract class NinjaScriptBase : NinjaScript
	{
		private Series<double>[] values = new Series<double>[0];
		private Plot[] plots = new Plot[0];
		private readonly List<DrawingTool> drawings = new List<DrawingTool>();
		private ISeries<double> input;
		internal int lastBar = -1;
		internal long lastTick = -1;
		private bool busy;

		protected NinjaScriptBase()
		{
			State = State.SetDefaults;
			OnStateChange();
		}

		/// <summary>The stand-in chart this script runs on (null until it is added to one).</summary>
		public Chart Chart { get; internal set; }

		public State State { get; internal set; }
		public Calculate Calculate { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }

		protected virtual void OnStateChange() { }
		protected virtual void OnBarUpdate() { }

		/// <summary>Goes through each state up to the given one in turn; Terminated is reached from any state.</summary>
		internal void ChangeState(State state)
		{
			while (State < state)
			{
				State = state == State.Terminated ? state : State + 1;
				OnStateChange();
			}
		}

		public int CurrentBar { get { return Chart == null ? -1 : Chart.Cursor; } }
		public int Count { get { return Chart == null ? 0 : Chart.Count; } }
		public int[] CurrentBars { get { return new[] { CurrentBar }; } }
		public bool IsFirstTickOfBar { get; private set; }

		public ISeries<double> Input
		{
			get { return input ?? Chart?.CloseSeries; }
			internal set { input = value; }
		}
		public ISeries<double> Open { get { return Chart?.OpenSeries; } }
		public ISeries<double> High { get { return Chart?.HighSeries; } }
		public ISeries<double> Low { get { return Chart?.LowSeries; } }
		public ISeries<double> Close { get { return Chart?.CloseSeries; } }
		public ISeries<DateTime> Time { get { return Chart?.TimeSeries; } }
		public ISeries<DateTime>[] Times { get { return new[] { Time }; } }
		public Bars Bars { get { return Chart?.Bars; } }
		public Bars[] BarsArray { get { return new[] { Bars }; } }
		public BarsPeriod BarsPeriod { get { return Chart?.BarsPeriod; } }
		public Instrument Instrument { get { return Chart?.Instrument; } }

		/// <summary>The scripts this one hosts (child indicators, a wrapper's hidden indicator).</summary>
		public List<NinjaScriptBase> NinjaScripts { get; } = new List<NinjaScriptBase>();
		public NinjaScriptBase Parent { get; set; }
		public bool IsDataSeriesRequired { get; set; }

		public bool IsOverlay { get; set; }
		public bool DisplayInDataBox { get; set; }
		public bool DrawOnPricePanel { get; set; }
		public bool DrawHorizontalGridLines { get; set; }
		public bool DrawVerticalGridLines { get; set; }
		public bool PaintPriceMarkers { get; set; }
		public bool IsSuspendedWhileInactive { get; set; }
		public ScaleJustification ScaleJustification { get; set; }

		public Series<double>[] Values { get { return values; } }
		public Series<double> Value { get { return values.Length > 0 ? values[0] : null; } }
		public Plot[] Plots { get { return plots; } }
		/// <summary>One brush a bar for each plot, indexed as the script writes it.</summary>
		public Brush[][] PlotBrushes { get; private set; } = new Brush[0][];

		/// <summary>The background of the bar being processed.</summary>
		public Brush BackBrush
		{
			get { return BackBrushes.GetValueAt(CurrentBar); }
			set { BackBrushes[0] = value; }
		}
		/// <summary>The background of every bar, as BackBrush set it.</summary>
		public Series<Brush> BackBrushes { get; private set; }

		public IEnumerable<IDrawingTool> DrawObjects { get { return drawings.ToArray(); } }

		public void AddPlot(Brush brush, string name)
		{
			AddPlot(new Stroke(brush), PlotStyle.Line, name);
		}

		public void AddPlot(Stroke stroke, PlotStyle plotStyle, string name)
		{
			Array.Resize(ref plots, plots.Length + 1);
			plots[plots.Length - 1] = new Plot(stroke, plotStyle, name);
			Array.Resize(ref values, values.Length + 1);
			values[values.Length - 1] = new Series<double>(this);
		}

		/// <summary>Raises an alert unless one with the same id was raised less than rearmSeconds ago (bar time).</summary>
		public void Alert(string id, Priority priority, string message, string soundLocation, int rearmSeconds, Brush backBrush, Brush foreBrush)
		{
			Chart.RaiseAlert(new AlertRecord(this, id, priority, message, soundLocation, rearmSeconds, backBrush, foreBrush, CurrentBar, Time[0]));
		}

		internal void AddDrawing(DrawingTool tool)
		{
			RemoveDrawObject(tool.Tag);
			drawings.Add(tool);
		}

		public void RemoveDrawObject(string tag)
		{
			drawings.RemoveAll(d => d.Tag == tag);
		}

		/// <summary>Bars ago of the highest value over the last period bars; the most recent on a tie.</summary>
		public int HighestBar(ISeries<double> series, int period)
		{
			return ExtremeBar(series, period, 1);
		}

		/// <summary>Bars ago of the lowest value over the last period bars; the most recent on a tie.</summary>
		public int LowestBar(ISeries<double> series, int period)
		{
			return ExtremeBar(series, period, -1);
		}

		// sign 1 finds the highest value, -1 the lowest.
		private int ExtremeBar(ISeries<double> series, int period, int sign)
		{
			int best = 0;
			for (int barsAgo = 1; barsAgo < Math.Min(period, CurrentBar + 1); barsAgo++)
				if (sign * series[barsAgo] > sign * series[best])
					best = barsAgo;
			return best;
		}

		/// <summary>
		/// Asks the vendor's licence server for this product. The stand-in's server refuses every
		/// request, whatever the arguments; the chart then runs no bar of this script.
		/// </summary>
		public void VendorLicense(string vendor, string product, string url, string email)
		{
			VendorLicense(vendor, product, url, email, null);
		}

		public void VendorLicense(string vendor, string product, string url, string email, Func<bool> callback)
		{
			LicenceRefusal = "Licence refused: vendor '" + vendor + "', product '" + product + "' is not licensed on this machine.";
			Chart?.Refuse(this);
		}

		/// <summary>The licence server's answer when it refused this script, else null.</summary>
		public string LicenceRefusal { get; private set; }

		/// <summary>Joins the chart: this script and the scripts it hosts.</summary>
		internal void Attach(Chart chart)
		{
			Chart = chart;
			PlotBrushes = new Brush[plots.Length][];
			for (int i = 0; i < plots.Length; i++)
				PlotBrushes[i] = new Brush[chart.TotalBars];
			BackBrushes = new Series<Brush>(this);
			if (LicenceRefusal != null)
				chart.Refuse(this);
			lock (NinjaScripts)
				foreach (NinjaScriptBase child in NinjaScripts)
					if (child.Chart == null)
						child.Attach(chart);
		}

		/// <summary>Moves this script and the scripts it hosts to a later state.</summary>
		internal void SetState(State state)
		{
			ChangeState(state);
			lock (NinjaScripts)
				foreach (NinjaScriptBase child in NinjaScripts.ToArray())
					child.SetState(state);
		}

		/// <summary>
		/// Brings the script up to the chart's bar: any bars it hasn't seen yet (each as a first
		/// tick), then the current bar again if a new tick arrived since it last ran.
		/// </summary>
		internal void Update()
		{
			if (Chart == null || busy || State < State.DataLoaded || State == State.Terminated || (LicenceRefusal != null && Chart.KeepsLicenceChecks))
				return;
			int target = Chart.Cursor;
			if (target < lastBar || target < 0 || (target == lastBar && lastTick == Chart.Tick))
				return;
			busy = true;
			try
			{
				for (int bar = lastBar + 1; bar < target; bar++)
					Process(bar, true);
				Process(target, lastBar != target);
			}
			finally
			{
				Chart.Cursor = target;
				busy = false;
			}
		}

		private void Process(int bar, bool firstTick)
		{
			Chart.Cursor = bar;
			lastBar = bar;
			lastTick = Chart.Tick;
			IsFirstTickOfBar = firstTick;
			OnBarUpdate();
		}
	}

	public abstract class MarketAnalyzerColumnBase : NinjaScriptBase
	{
	}

	public class PerformanceMetricBase
	{
	}

	/// <summary>An alert as the host's alert window keeps it.</summary>
	public class AlertRecord
	{
		internal AlertRecord(NinjaScriptBase owner, string id, Priority priority, string message, string soundLocation, int rearmSeconds, Brush backBrush, Brush foreBrush, int bar, DateTime time)
		{
			Owner = owner;
			Id = id;
			Priority = priority;
			Message = message;
			SoundLocation = soundLocation;
			RearmSeconds = rearmSeconds;
			BackBrush = backBrush;
			ForeBrush = foreBrush;
			Bar = bar;
			Time = time;
		}

		public NinjaScriptBase Owner { get; }
		public string Id { get; }
		public Priority Priority { get; }
		public string Message { get; }
		public string SoundLocation { get; }
		public int RearmSeconds { get; }
		public Brush BackBrush { get; }
		public Brush ForeBrush { get; }
		public int Bar { get; }
		public DateTime Time { get; }
	}
}
