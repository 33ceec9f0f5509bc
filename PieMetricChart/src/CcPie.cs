/*
 * Sorts methods into four buckets by their cc value, comparing it with three thresholds stored in
 * the shared MetricsPie properties. Each populate call adds the method to exactly one count, as
 * long as greenCurrent ≤ yellowCurrent ≤ orangeCurrent.
 */
using System.Windows;
using System.Windows.Controls;
using TelteRex.MetricsNS;

namespace PieMetricChart
{
    class CcPie : MethodMetricsPie
    {
        const int GREEN_THRESHOLD = 5;
        const int YELLOW_THRESHOLD = 8;
        const int ORANGE_THRESHOLD = 15;

        public CcPie(DrawingParams drawParams, PieChartControlMethod pieChartControl)
        {
            this.drawParams = drawParams;
            this.pieChartControl = pieChartControl;
            this.metricType = MethodMetricType.CC;

            // Each Min/Max pair encloses its default Current, for example green 2 ≤ 5 ≤ 8.
            // populate reads only the Current values.
            this.greenMin = 2;
            this.greenMax = 8;
            this.greenCurrent = GREEN_THRESHOLD;
            this.tickFrequency = 1;

            this.yellowMin = 5;
            this.yellowMax = 15;
            this.yellowCurrent = YELLOW_THRESHOLD;

            this.orangeMin = 8;
            this.orangeMax = 20;
            this.orangeCurrent = ORANGE_THRESHOLD;
        }

        public override void populate(MethodMetricsItem methodMetricsItem)
        {
            // Upper bounds are inclusive. With the defaults, cc 5 or less counts green, over 5 up
            // to 8 yellow, over 8 up to 15 orange, and over 15 red.
            if (methodMetricsItem.cc <= greenCurrent)
                greenCount++;
            if (methodMetricsItem.cc > greenCurrent && methodMetricsItem.cc <= yellowCurrent)
                yellowCount++;
            if (methodMetricsItem.cc > yellowCurrent && methodMetricsItem.cc <= orangeCurrent)
                orangeCount++;
            if (methodMetricsItem.cc > orangeCurrent)
                redCount++;
        }
    }
}
