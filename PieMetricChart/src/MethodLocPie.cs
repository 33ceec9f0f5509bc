/*
 * Sorts methods into four buckets by their loc value, comparing it with three thresholds stored in
 * the shared MetricsPie properties. Each populate call adds the method to exactly one count, as
 * long as greenCurrent ≤ yellowCurrent ≤ orangeCurrent.
 */
using System.Windows;
using System.Windows.Controls;
using TelteRex.MetricsNS;

namespace PieMetricChart
{
    class MethodLocPie : MethodMetricsPie
    {
        const int GREEN_THRESHOLD = 60;
        const int YELLOW_THRESHOLD = 100;
        const int ORANGE_THRESHOLD = 200;

        public MethodLocPie(DrawingParams drawParams, PieChartControlMethod pieChartControl)
        {
            this.drawParams = drawParams;
            this.pieChartControl = pieChartControl;
            this.metricType = MethodMetricType.LOC;

            this.greenMin = 10;
            this.greenMax = 100;
            this.greenCurrent = GREEN_THRESHOLD;
            // The tick step is 5, matching the thresholds, which are all multiples of 5 and 10.
            this.tickFrequency = 5;

            this.yellowMin = 60;
            this.yellowMax = 200;
            this.yellowCurrent = YELLOW_THRESHOLD;

            this.orangeMin = 100;
            this.orangeMax = 300;
            this.orangeCurrent = ORANGE_THRESHOLD;

        }

        public override void populate(MethodMetricsItem methodMetricsItem)
        {

            // Upper bounds are inclusive: loc 60 counts green, 61 through 100 yellow, 101 through
            // 200 orange, and anything over 200 red.
            if (methodMetricsItem.loc <= greenCurrent)
                greenCount++;
            if (methodMetricsItem.loc > greenCurrent && methodMetricsItem.loc <= yellowCurrent)
                yellowCount++;
            if (methodMetricsItem.loc > yellowCurrent && methodMetricsItem.loc <= orangeCurrent)
                orangeCount++;
            if (methodMetricsItem.loc > orangeCurrent)
                redCount++;
        }
    }
}
