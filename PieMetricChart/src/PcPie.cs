/*
 * Sorts methods into four buckets by their pc value, comparing it with three thresholds stored in
 * the shared MetricsPie properties. Each populate call adds the method to exactly one count, as
 * long as greenCurrent ≤ yellowCurrent ≤ orangeCurrent.
 */
using System.Windows;
using System.Windows.Controls;
using TelteRex.MetricsNS;

namespace PieMetricChart
{
    class PcPie : MethodMetricsPie
    {
        /// <summary>
        /// The orange threshold sits only 1 above yellow, so the default orange band holds values
        /// over 7 up to 8.
        /// </summary>
        const int GREEN_THRESHOLD = 5;
        const int YELLOW_THRESHOLD = 7;
        const int ORANGE_THRESHOLD = 8;

        public PcPie(DrawingParams drawParams, PieChartControlMethod pieChartControl)
        {
            this.drawParams = drawParams;
            this.pieChartControl = pieChartControl;
            this.metricType = MethodMetricType.PC;

            this.greenMin = 2;
            this.greenMax = 7;
            this.greenCurrent = GREEN_THRESHOLD;
            this.tickFrequency = 1;

            this.yellowMin = 5;
            this.yellowMax = 8;
            this.yellowCurrent = YELLOW_THRESHOLD;

            this.orangeMin = 7;
            this.orangeMax = 13;
            this.orangeCurrent = ORANGE_THRESHOLD;

        }

        public override void populate(MethodMetricsItem methodMetricsItem)
        {
            // With the defaults, pc 5 or less counts green, over 5 up to 7 yellow, over 7 up to 8
            // orange, and over 8 red.
            if (methodMetricsItem.pc <= greenCurrent)
                greenCount++;
            if (methodMetricsItem.pc > greenCurrent && methodMetricsItem.pc <= yellowCurrent)
                yellowCount++;
            if (methodMetricsItem.pc > yellowCurrent && methodMetricsItem.pc <= orangeCurrent)
                orangeCount++;
            if (methodMetricsItem.pc > orangeCurrent)
                redCount++;
        }
    }
}
