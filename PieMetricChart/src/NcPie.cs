/*
 * Sorts classes into four buckets by their nc value, comparing it with three thresholds stored in
 * the shared MetricsPie properties. Each populate call adds the class to exactly one count, as
 * long as greenCurrent ≤ yellowCurrent ≤ orangeCurrent.
 */
using System.Windows;
using System.Windows.Controls;
using TelteRex.MetricsNS;

namespace PieMetricChart
{
    class NcPie : ClassMetricsPie
    {
        const int GREEN_THRESHOLD = 7;
        const int YELLOW_THRESHOLD = 10;
        const int ORANGE_THRESHOLD = 20;

        public NcPie(DrawingParams drawParams, PieChartControl pieChartControl)
        {
            this.drawParams = drawParams;
            this.pieChartControl = pieChartControl;
            this.metricType = MetricType.NC;

            // Each Min/Max pair encloses its default Current, for example green 0 ≤ 7 ≤ 10.
            this.greenMin = 0;
            this.greenMax = 10;
            this.greenCurrent = GREEN_THRESHOLD;
            this.tickFrequency = 1;

            this.yellowMin = 7;
            this.yellowMax = 20;
            this.yellowCurrent = YELLOW_THRESHOLD;

            this.orangeMin = 10;
            this.orangeMax = 30;
            this.orangeCurrent = ORANGE_THRESHOLD;

        }

        public override void populate(ClassMetricsItem classMetricsItem)
        {

            // With the defaults, nc 7 or less counts green, over 7 up to 10 yellow, over 10 up to
            // 20 orange, and over 20 red.
            if (classMetricsItem.nc <= greenCurrent)
                greenCount++;
            if (classMetricsItem.nc > greenCurrent && classMetricsItem.nc <= yellowCurrent)
                yellowCount++;
            if (classMetricsItem.nc > yellowCurrent && classMetricsItem.nc <= orangeCurrent)
                orangeCount++;
            if (classMetricsItem.nc > orangeCurrent)
                redCount++;
        }
    }
}
