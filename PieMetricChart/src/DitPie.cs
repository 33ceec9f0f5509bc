/*
 * Sorts classes into four buckets by their dit value, comparing it with three thresholds stored in
 * the shared MetricsPie properties. Each populate call adds the class to exactly one count, as
 * long as greenCurrent ≤ yellowCurrent ≤ orangeCurrent.
 */
using System.Windows;
using System.Windows.Controls;
using TelteRex.MetricsNS;

namespace PieMetricChart
{
    class DitPie : ClassMetricsPie
    {
        const int GREEN_THRESHOLD = 5;
        const int YELLOW_THRESHOLD = 7;
        const int ORANGE_THRESHOLD = 9;

        /// <summary>
        /// The factory passes its own DrawingParams, so this pie is drawn at the same centre and
        /// radius as every other pie it builds.
        /// </summary>
        public DitPie(DrawingParams drawParams, PieChartControl pieChartControl)
        {
            this.drawParams = drawParams;
            this.pieChartControl = pieChartControl;
            this.metricType = MetricType.DIT;

            this.greenMin = 0;
            this.greenMax = 7;
            this.greenCurrent = GREEN_THRESHOLD;
            this.tickFrequency = 1;

            this.yellowMin = 5;
            this.yellowMax = 9;
            this.yellowCurrent = YELLOW_THRESHOLD;

            this.orangeMin = 7;
            this.orangeMax = 14;
            this.orangeCurrent = ORANGE_THRESHOLD;
        }

        public override void populate(ClassMetricsItem classMetricsItem)
        {
            // With the defaults, dit 5 or less counts green, over 5 up to 7 yellow, over 7 up to 9
            // orange, and over 9 red.
            if (classMetricsItem.dit <= greenCurrent)
                greenCount++;
            if (classMetricsItem.dit > greenCurrent && classMetricsItem.dit <= yellowCurrent)
                yellowCount++;
            if (classMetricsItem.dit > yellowCurrent && classMetricsItem.dit <= orangeCurrent)
                orangeCount++;
            if (classMetricsItem.dit > orangeCurrent)
                redCount++;
        }
    }
}
