/*
 * Metric kinds a method pie reports, carried in Query.methodMetricType.
 */
namespace PieMetricChart
{
    public enum MethodMetricType
    {
        LOC,
        CC,
        PC
    }
}
