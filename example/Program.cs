// The chart example: loads bars from a CSV file, creates one indicator by its class name, sets its
// [NinjaScriptProperty] values (refusing one outside its [Range]), runs it on the stand-in chart and
// prints its plots, drawings and alerts.
//
//   dotnet run --project example -- <IndicatorClassName> <bars.csv> [Name=Value ...] [--realtime N]
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using System.Reflection;
using NinjaTrader.NinjaScript;
using NinjaTrader.NinjaScript.DrawingTools;

/// <summary>
/// The command-line runner keeps this order: it pulls out the real-time option, finds the indicator
/// type, checks and assigns each Name=Value setting, starts the script on the chart, then prints
/// one CSV row per bar followed by drawings and alerts. Exit code 2 means bad arguments, 1 means
/// the chart refused to start the script, and 0 means success.
/// </summary>
static class Program
{
	static int Main(string[] args)
	{
		List<string> rest = args.ToList();
		int realtime = 0;
		// The --realtime option and its count are taken out wherever they appear, so the class
		// name and CSV path are always the first two arguments left.
		int at = rest.IndexOf("--realtime");
		if (at >= 0)
		{
			realtime = int.Parse(rest[at + 1], CultureInfo.InvariantCulture);
			rest.RemoveRange(at, 2);
		}
		if (rest.Count < 2)
		{
			Console.Error.WriteLine("usage: dotnet run --project example -- <IndicatorClassName> <bars.csv> [Name=Value ...] [--realtime N]");
			return 2;
		}

		// Only the assembly holding Indicator is searched, and only by simple class name, so if
		// two namespaces hold the same name, the first type GetTypes returns is used.
		Type type = typeof(NinjaTrader.NinjaScript.Indicators.Indicator).Assembly.GetTypes()
			.FirstOrDefault(t => t.Name == rest[0] && typeof(NinjaScriptBase).IsAssignableFrom(t) && !t.IsAbstract);
		if (type == null)
		{
			Console.Error.WriteLine("no indicator named " + rest[0]);
			return 2;
		}
		NinjaScriptBase script = (NinjaScriptBase)Activator.CreateInstance(type);
		foreach (string setting in rest.Skip(2))
		{
			// Splitting into at most 2 parts keeps any later '=' inside the value. A setting with
			// no '=' gives one part and is refused.
			string[] pair = setting.Split('=', 2);
			PropertyInfo property = type.GetProperty(pair[0]);
			if (pair.Length != 2 || property == null || property.GetCustomAttribute<NinjaScriptPropertyAttribute>() == null)
			{
				Console.Error.WriteLine("no parameter " + setting);
				return 2;
			}
			Type kind = property.PropertyType;
			// Enums are parsed by member name and other types with the invariant culture, so "1.5"
			// reads as a double whatever the machine's locale; malformed text throws.
			object value = kind.IsEnum ? Enum.Parse(kind, pair[1]) : Convert.ChangeType(pair[1], kind, CultureInfo.InvariantCulture);
			// As the host's property grid does, a value outside the property's [Range] is refused.
			RangeAttribute range = property.GetCustomAttribute<RangeAttribute>();
			if (range != null && !range.IsValid(value))
			{
				Console.Error.WriteLine(pair[0] + " must lie in [" + range.Minimum + ", " + range.Maximum + "], not " + pair[1]);
				return 2;
			}
			property.SetValue(script, value);
		}

		Chart chart = Chart.FromCsv(rest[1], realtime);
		// A false result stops the run before any table is printed; Start writes its reason to the
		// writer it is given.
		if (!chart.Start(script, Console.Out))
			return 1;

		Console.WriteLine("Time,Open,High,Low,Close," + string.Join(",", script.Plots.Select(p => p.Name)));
		for (int bar = 0; bar < chart.TotalBars; bar++)
		{
			Bar b = chart.Data[bar];
			string prices = string.Join(",", new[] { b.Open, b.High, b.Low, b.Close }.Select(Format));
			// A bar where a plot holds no value gets an empty cell, so every row keeps the same
			// columns as the header.
			string plots = string.Join(",", script.Values.Select(v => v.IsValidDataPointAt(bar) ? Format(v.GetValueAt(bar)) : ""));
			Console.WriteLine(Format(b.Time) + "," + prices + "," + plots);
		}

		Console.WriteLine();
		Console.WriteLine("Drawings:");
		foreach (DrawingTool drawing in script.DrawObjects.Cast<DrawingTool>())
			Console.WriteLine("  " + drawing.Tag + " " + drawing.GetType().Name + " "
				+ string.Join(" -> ", drawing.Anchors.Select(a => Format(a.Time) + " @ " + Format(a.Price)))
				+ (drawing is Text text ? " \"" + text.DisplayText + "\"" : ""));
		Console.WriteLine("Alerts:");
		foreach (AlertRecord alert in chart.Alerts)
			Console.WriteLine("  " + Format(alert.Time) + " " + alert.Id + ": " + alert.Message);
		return 0;
	}

	static string Format(double value)
	{
		// At most five decimals with trailing zeros dropped, so 2.50000 prints as 2.5.
		return value.ToString("0.#####", CultureInfo.InvariantCulture);
	}

	static string Format(DateTime time)
	{
		// Times are printed to the minute, so seconds are never shown.
		return time.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
	}
}
