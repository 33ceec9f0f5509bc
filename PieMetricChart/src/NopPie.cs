/*
 * Sorts classes into four buckets by their nop value, comparing it with three thresholds stored in
 * the shared MetricsPie properties. Each populate call adds the class to exactly one count, as
 * long as greenCurrent ≤ yellowCurrent ≤ orangeCurrent.
 */
using System.Windows;
using System.Windows.Controls;
using TelteRex.MetricsNS;

namespace PieMetricChart
{
    class NopPie : ClassMetricsPie
    {
        const int GREEN_THRESHOLD = 15;
        const int YELLOW_THRESHOLD = 20;
        const int ORANGE_THRESHOLD = 30;

        public NopPie(DrawingParams drawParams, PieChartControl pieChartControl)
        {
            this.drawParams = drawParams;
            this.pieChartControl = pieChartControl;
            this.metricType = MetricType.NOP;

            // Each Min/Max pair encloses its default Current, for example green 0 ≤ 15 ≤ 20.
            this.greenMin = 0;
            this.greenMax = 20;
            this.greenCurrent = GREEN_THRESHOLD;
            this.tickFrequency = 1;

            this.yellowMin = 15;
            this.yellowMax = 30;
            this.yellowCurrent = YELLOW_THRESHOLD;

            this.orangeMin = 20;
            this.orangeMax = 45;
            this.orangeCurrent = ORANGE_THRESHOLD;

        }

        public override void populate(ClassMetricsItem classMetricsItem)
        {

            // With the defaults, nop 15 or less counts green, over 15 up to 20 yellow, over 20 up
            // to 30 orange, and over 30 red.
            if (classMetricsItem.nop <= greenCurrent)
                greenCount++;
            if (classMetricsItem.nop > greenCurrent && classMetricsItem.nop <= yellowCurrent)
                yellowCount++;
            if (classMetricsItem.nop > yellowCurrent && classMetricsItem.nop <= orangeCurrent)
                orangeCount++;
            if (classMetricsItem.nop > orangeCurrent)
                redCount++;
        }
    }
}
