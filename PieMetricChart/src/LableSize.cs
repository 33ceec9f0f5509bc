/*
 * Three chart sizes, chosen by clicking the size labels in PieChartControl.
 */
namespace PieMetricChart
{
    enum LableSize
    {
        Small,
        Medium,
        Large
    }
}
