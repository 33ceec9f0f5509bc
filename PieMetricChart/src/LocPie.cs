/*
 * Sorts classes into four buckets by their loc value, comparing it with three thresholds stored in
 * the shared MetricsPie properties. Each populate call adds the class to exactly one count, as
 * long as greenCurrent ≤ yellowCurrent ≤ orangeCurrent.
 */
using System.Windows;
using System.Windows.Controls;
using TelteRex.MetricsNS;

namespace PieMetricChart
{
    class LocPie : ClassMetricsPie
    {
        const int GREEN_THRESHOLD = 500;
        const int YELLOW_THRESHOLD = 1000;
        const int ORANGE_THRESHOLD = 2000;

        public LocPie(DrawingParams drawParams, PieChartControl pieChartControl)
        {
            this.drawParams = drawParams;
            this.pieChartControl = pieChartControl;
            this.metricType = MetricType.LOC;

            this.greenMin = 100;
            this.greenMax = 1000;
            this.greenCurrent = GREEN_THRESHOLD;
            // The tick step is 25 because the ranges here span hundreds, unlike the step of 1 in
            // most other pies.
            this.tickFrequency = 25;

            this.yellowMin = 500;
            this.yellowMax = 2000;
            this.yellowCurrent = YELLOW_THRESHOLD;

            this.orangeMin = 1000;
            this.orangeMax = 3000;
            this.orangeCurrent = ORANGE_THRESHOLD;

        }

        public override void populate(ClassMetricsItem classMetricsItem)
        {

            // Upper bounds are inclusive: loc 500 counts green, 501 yellow, 1000 yellow, 2000
            // orange, and 2001 red.
            if (classMetricsItem.loc <= greenCurrent)
                greenCount++;
            if (classMetricsItem.loc > greenCurrent && classMetricsItem.loc <= yellowCurrent)
                yellowCount++;
            if (classMetricsItem.loc > yellowCurrent && classMetricsItem.loc <= orangeCurrent)
                orangeCount++;
            if (classMetricsItem.loc > orangeCurrent)
                redCount++;
        }
    }
}
