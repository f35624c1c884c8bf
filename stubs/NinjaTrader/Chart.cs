// Stand-in for NinjaTrader's chart: it holds one instrument's bars and runs scripts on them, bar by
// bar (State.Historical) and then, for the last bars asked for, tick by tick (State.Realtime).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using NinjaTrader.Cbi;
using NinjaTrader.Data;

namespace NinjaTrader.NinjaScript
{
	/// <summary>One bar of the chart's data.</summary>
	public class Bar
	{
		public Bar(DateTime time, double open, double high, double low, double close)
		{
			Time = time;
			Open = open;
			High = high;
			Low = low;
			Close = close;
		}

		public DateTime Time { get; }
		public double Open { get; }
		public double High { get; }
		public double Low { get; }
		public double Close { get; }
	}

	public class Chart
	{
		private readonly IReadOnlyList<Bar> data;
		private readonly double[] open, high, low, close;
		private readonly DateTime[] time;
		private readonly int historicalBars;
		private readonly List<NinjaScriptBase> scripts = new List<NinjaScriptBase>();
		private readonly List<NinjaScriptBase> refused = new List<NinjaScriptBase>();
		private readonly List<AlertRecord> alerts = new List<AlertRecord>();
		private int nextBar;

		/// <param name="bars">the chart's bars, oldest first</param>
		/// <param name="realtimeBars">how many of the last bars are played as live ticks</param>
		public Chart(IReadOnlyList<Bar> bars, int realtimeBars = 0, BarsPeriod barsPeriod = null, string instrument = "SIM")
		{
			data = bars;
			int n = bars.Count;
			open = new double[n];
			high = new double[n];
			low = new double[n];
			close = new double[n];
			time = new DateTime[n];
			historicalBars = n - Math.Max(0, Math.Min(realtimeBars, n));
			for (int i = 0; i < historicalBars; i++)
				Show(i, bars[i].Open, bars[i].High, bars[i].Low, bars[i].Close);
			BarsPeriod = barsPeriod ?? GuessPeriod(bars);
			Instrument = new Instrument(instrument);
			Bars = new Bars(this);
			OpenSeries = new ArraySeries<double>(this, open);
			HighSeries = new ArraySeries<double>(this, high);
			LowSeries = new ArraySeries<double>(this, low);
			CloseSeries = new ArraySeries<double>(this, close);
			TimeSeries = new ArraySeries<DateTime>(this, time);
			Cursor = -1;
		}

		/// <summary>Reads bars from a CSV file with a header naming Date (or Time), Open, High, Low and Close.</summary>
		public static Chart FromCsv(string path, int realtimeBars = 0)
		{
			string[] lines = File.ReadAllLines(path).Where(l => l.Trim().Length > 0).ToArray();
			string[] header = lines[0].Split(',').Select(h => h.Trim().ToLowerInvariant()).ToArray();
			int Column(params string[] names)
			{
				int index = Array.FindIndex(header, h => names.Contains(h));
				if (index < 0)
					throw new FormatException(path + ": no column " + names[0]);
				return index;
			}
			int t = Column("date", "time", "datetime"), o = Column("open"), h = Column("high"), l = Column("low"), c = Column("close");
			List<Bar> bars = new List<Bar>();
			foreach (string line in lines.Skip(1))
			{
				string[] f = line.Split(',');
				bars.Add(new Bar(DateTime.Parse(f[t], CultureInfo.InvariantCulture),
					double.Parse(f[o], CultureInfo.InvariantCulture), double.Parse(f[h], CultureInfo.InvariantCulture),
					double.Parse(f[l], CultureInfo.InvariantCulture), double.Parse(f[c], CultureInfo.InvariantCulture)));
			}
			return new Chart(bars, realtimeBars);
		}

		private static BarsPeriod GuessPeriod(IReadOnlyList<Bar> bars)
		{
			TimeSpan step = bars.Count > 1 ? bars[1].Time - bars[0].Time : TimeSpan.FromDays(1);
			return step >= TimeSpan.FromDays(1) || step <= TimeSpan.Zero
				? new BarsPeriod(BarsPeriodType.Day, 1)
				: new BarsPeriod(BarsPeriodType.Minute, (int)step.TotalMinutes);
		}

		public BarsPeriod BarsPeriod { get; }
		public Instrument Instrument { get; }
		public Bars Bars { get; }
		internal ISeries<double> OpenSeries { get; }
		internal ISeries<double> HighSeries { get; }
		internal ISeries<double> LowSeries { get; }
		internal ISeries<double> CloseSeries { get; }
		internal ISeries<DateTime> TimeSeries { get; }

		/// <summary>The chart's bars as loaded.</summary>
		public IReadOnlyList<Bar> Data { get { return data; } }
		/// <summary>All bars of the data, including those not played yet.</summary>
		public int TotalBars { get { return data.Count; } }
		/// <summary>The bars the chart holds now (scripts' Count).</summary>
		public int Count { get; private set; }
		/// <summary>The bar being processed (scripts' CurrentBar).</summary>
		public int Cursor { get; internal set; }
		/// <summary>Counts market events: a historical bar or a live tick.</summary>
		internal long Tick { get; private set; }
		internal double PercentComplete { get; private set; }
		/// <summary>Set by Start: a script whose licence was refused runs no bar, alone or hosted.</summary>
		internal bool KeepsLicenceChecks { get; private set; }
		public IReadOnlyList<AlertRecord> Alerts { get { return alerts; } }

		internal DateTime TimeAt(int bar) { return bar >= 0 && bar < time.Length ? time[bar] : default(DateTime); }

		private void Show(int bar, double o, double h, double l, double c)
		{
			open[bar] = o;
			high[bar] = h;
			low[bar] = l;
			close[bar] = c;
			time[bar] = data[bar].Time;
		}

		/// <summary>Adds a script to the chart and takes it (and the scripts it hosts) through Configure and DataLoaded.</summary>
		public void Load(NinjaScriptBase script)
		{
			scripts.Add(script);
			script.Attach(this);
			script.SetState(State.Configure);
			script.SetState(State.DataLoaded);
		}

		internal void AttachChild(NinjaScriptBase child, NinjaScriptBase parent)
		{
			child.Attach(this);
			child.SetState(parent.State);
		}

		internal void Refuse(NinjaScriptBase script)
		{
			if (!refused.Contains(script))
				refused.Add(script);
		}

		internal void RaiseAlert(AlertRecord alert)
		{
			if (alerts.Any(a => a.Id == alert.Id && a.Owner == alert.Owner && (alert.Time - a.Time).TotalSeconds < alert.RearmSeconds))
				return;
			alerts.Add(alert);
		}

		/// <summary>
		/// Plays the next bar to the loaded scripts: a historical bar once, a real-time bar as its
		/// ticks (open, the nearer extreme, the other extreme, close). Returns false when no bar is left.
		/// </summary>
		public bool Step()
		{
			if (nextBar >= data.Count)
				return false;
			int bar = nextBar++;
			if (bar < historicalBars)
			{
				SetState(State.Historical);
				Count = historicalBars;
				PercentComplete = 0;
				Tick++;
				Cursor = bar;
				foreach (NinjaScriptBase script in scripts)
					script.Update();
				return true;
			}
			SetState(State.Realtime);
			Bar b = data[bar];
			bool highFirst = b.High - b.Open < b.Open - b.Low;
			double[] ticks = { b.Open, highFirst ? b.High : b.Low, highFirst ? b.Low : b.High, b.Close };
			Count = bar + 1;
			for (int i = 0; i < ticks.Length; i++)
			{
				Show(bar, b.Open, i == 0 ? b.Open : Math.Max(high[bar], ticks[i]), i == 0 ? b.Open : Math.Min(low[bar], ticks[i]), ticks[i]);
				PercentComplete = (i + 1.0) / ticks.Length;
				Tick++;
				foreach (NinjaScriptBase script in scripts)
				{
					if (script.Calculate == Calculate.OnBarClose)
					{
						// The bar before closed with this bar's first tick.
						if (i == 0 && script.lastBar < bar - 1)
						{
							Cursor = bar - 1;
							script.Update();
						}
						// The data's last bar closes with its last tick.
						if (i == ticks.Length - 1 && bar == data.Count - 1)
						{
							Cursor = bar;
							script.Update();
						}
					}
					else if (script.Calculate == Calculate.OnEachTick || i == 0 || ticks[i] != ticks[i - 1])
					{
						Cursor = bar;
						script.Update();
					}
				}
				Cursor = bar;
			}
			return true;
		}

		private void SetState(State state)
		{
			foreach (NinjaScriptBase script in scripts)
				script.SetState(state);
		}

		/// <summary>Closes the chart: every script goes to State.Terminated.</summary>
		public void Close()
		{
			SetState(State.Terminated);
		}

		/// <summary>The chart's per-bar stepping: loads a script, plays every bar to it, then closes.</summary>
		public void Run(NinjaScriptBase script)
		{
			Load(script);
			while (Step())
			{
			}
			Close();
		}

		/// <summary>
		/// What the chart does when a script is put on it: the script is loaded, and each bar is
		/// played only while no licence check of the script or of a script it hosts was refused.
		/// Returns false, after writing the licence server's answer, when one was refused.
		/// </summary>
		public bool Start(NinjaScriptBase script, TextWriter log)
		{
			KeepsLicenceChecks = true;
			Load(script);
			// A licence checked on entering Historical is refused before the first bar is played.
			SetState(State.Historical);
			while (refused.Count == 0 && Step())
			{
			}
			foreach (string refusal in refused.Select(s => s.LicenceRefusal).Distinct())
				log.WriteLine(refusal);
			Close();
			return refused.Count == 0;
		}

		/// <summary>One of the chart's price or time columns, read by bars ago from the bar being processed.</summary>
		private class ArraySeries<T> : ISeries<T>
		{
			private readonly Chart chart;
			private readonly T[] values;

			internal ArraySeries(Chart chart, T[] values)
			{
				this.chart = chart;
				this.values = values;
			}

			public T this[int barsAgo] { get { return values[chart.Index(barsAgo)]; } }
		}

		private int Index(int barsAgo)
		{
			int index = Cursor - barsAgo;
			if (barsAgo < 0 || index < 0 || index >= Count)
				throw new ArgumentOutOfRangeException(nameof(barsAgo), "barsAgo " + barsAgo + " is out of range at bar " + Cursor);
			return index;
		}
	}
}
