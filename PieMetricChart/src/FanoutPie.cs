/*
 * Sorts classes into four buckets by their fanOut value, comparing it with three thresholds stored
 * in the shared MetricsPie properties. Each populate call adds the class to exactly one count, as
 * long as greenCurrent ≤ yellowCurrent ≤ orangeCurrent.
 */
using System.Windows;
using System.Windows.Controls;
using TelteRex.MetricsNS;

namespace PieMetricChart
{
    class FanoutPie : ClassMetricsPie
    {
        const int GREEN_THRESHOLD = 8;
        const int YELLOW_THRESHOLD = 15;
        const int ORANGE_THRESHOLD = 25;

        public FanoutPie(DrawingParams drawParams, PieChartControl pieChartControl)
        {
            this.drawParams = drawParams;
            this.pieChartControl = pieChartControl;
            this.metricType = MetricType.FANOUT;

            // Each Min/Max pair encloses its default Current, for example orange 15 ≤ 25 ≤ 33.
            this.greenMin = 2;
            this.greenMax = 15;
            this.greenCurrent = GREEN_THRESHOLD;
            this.tickFrequency = 1;

            this.yellowMin = 8;
            this.yellowMax = 25;
            this.yellowCurrent = YELLOW_THRESHOLD;

            this.orangeMin = 15;
            this.orangeMax = 33;
            this.orangeCurrent = ORANGE_THRESHOLD;
        }

        public override void populate(ClassMetricsItem classMetricsItem)
        {
            // Upper bounds are inclusive. fanOut 8 counts green, 9 through 15 yellow, 16 through
            // 25 orange, and anything over 25 red.
            if (classMetricsItem.fanOut <= greenCurrent)
                greenCount++;
            if (classMetricsItem.fanOut > greenCurrent && classMetricsItem.fanOut <= yellowCurrent)
                yellowCount++;
            if (classMetricsItem.fanOut > yellowCurrent && classMetricsItem.fanOut <= orangeCurrent)
                orangeCount++;
            if (classMetricsItem.fanOut > orangeCurrent)
                redCount++;
        }
    }
}
