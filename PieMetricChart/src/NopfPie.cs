/*
 * Sorts classes into four buckets by their nopf value, comparing it with three thresholds stored
 * in the shared MetricsPie properties. Each populate call adds the class to exactly one count, as
 * long as greenCurrent ≤ yellowCurrent ≤ orangeCurrent.
 */
using System.Windows;
using System.Windows.Controls;
using TelteRex.MetricsNS;

namespace PieMetricChart
{
    class NopfPie : ClassMetricsPie
    {
        /// <summary>
        /// A green threshold of 0 means only a nopf of 0 or less counts green.
        /// </summary>
        const int GREEN_THRESHOLD = 0;
        const int YELLOW_THRESHOLD = 5;
        const int ORANGE_THRESHOLD = 10;

        public NopfPie(DrawingParams drawParams, PieChartControl pieChartControl)
        {
            this.drawParams = drawParams;
            this.pieChartControl = pieChartControl;
            this.metricType = MetricType.NOPF;

            this.greenMin = 0;
            this.greenMax = 5;
            this.greenCurrent = GREEN_THRESHOLD;
            this.tickFrequency = 1;

            // The yellow range starts at 0, the same as green, so the two ranges overlap from 0 up
            // to 5.
            this.yellowMin = 0;
            this.yellowMax = 10;
            this.yellowCurrent = YELLOW_THRESHOLD;

            this.orangeMin = 5;
            this.orangeMax = 20;
            this.orangeCurrent = ORANGE_THRESHOLD;

        }

        public override void populate(ClassMetricsItem classMetricsItem)
        {
            // With the defaults, nopf 0 counts green, 1 to 5 yellow, 6 to 10 orange, and over 10
            // red.
            if (classMetricsItem.nopf <= greenCurrent)
                greenCount++;
            if (classMetricsItem.nopf > greenCurrent && classMetricsItem.nopf <= yellowCurrent)
                yellowCount++;
            if (classMetricsItem.nopf > yellowCurrent && classMetricsItem.nopf <= orangeCurrent)
                orangeCount++;
            if (classMetricsItem.nopf > orangeCurrent)
                redCount++;
        }
    }
}
