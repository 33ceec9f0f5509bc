/*
 * Base for pies fed per method: a subclass's populate counts one MethodMetricsItem value into a
 * bucket.
 */
using TelteRex.MetricsNS;

namespace PieMetricChart
{
    abstract class MethodMetricsPie : MetricsPie
    {
        public PieChartControlMethod pieChartControl { get; set; }

        public MethodMetricType metricType { get; set; }

        public abstract void populate(MethodMetricsItem methodMetricsItem);
    }
}
