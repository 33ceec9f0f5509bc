/*
 * Message that a slice click or metric switch sends to the host; when isShowAll is true, the other
 * fields select nothing.
 */
namespace PieMetricChart
{
    public class Query
    {
        public MetricType metricType { get; set; }
        public PieType pieType { get; set; }
        public MethodMetricType methodMetricType { get; set; }
        public double greenThreshold { get; set; }
        public double yellowThreshold { get; set; }
        public double orangeThreshold { get; set; }
        public bool isShowAll { get; set; }
    }
}
