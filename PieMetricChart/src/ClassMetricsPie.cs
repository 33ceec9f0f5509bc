/*
 * Base for pies fed per class: a subclass's populate counts one ClassMetricsItem value into a
 * bucket.
 */
using TelteRex.MetricsNS;

namespace PieMetricChart
{
    abstract class ClassMetricsPie : MetricsPie
    {
        public PieChartControl pieChartControl { get; set; }
        public MetricType metricType { get; set; }

        public abstract void populate(ClassMetricsItem classMetricsItem);
    }
}
