/*
 * Defines a performance metric that adds nothing to PerformanceMetricBase and keeps all its
 * behavior.
 */
namespace NinjaTrader.NinjaScript.PerformanceMetrics
{
	public class PerformanceMetric : PerformanceMetricBase
	{
		public PerformanceMetric()
		{
		}
	}
}
