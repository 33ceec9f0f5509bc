/*
 * Sorts classes into four buckets by their fractional lcom value, comparing it with three float
 * thresholds stored in the shared double properties of MetricsPie. Each populate call adds the
 * class to one count, as long as greenCurrent ≤ yellowCurrent ≤ orangeCurrent.
 */
using System.Windows;
using System.Windows.Controls;
using TelteRex.MetricsNS;

namespace PieMetricChart
{
    class LcomPie : ClassMetricsPie
    {
        const float GREEN_THRESHOLD = 0.7f;
        const float YELLOW_THRESHOLD = 0.8f;
        const float ORANGE_THRESHOLD = 0.9f;

        public LcomPie(DrawingParams drawParams, PieChartControl pieChartControl)
        {
            this.drawParams = drawParams;
            this.pieChartControl = pieChartControl;
            this.metricType = MetricType.LCOM;

            this.greenMin = 0.5;
            this.greenMax = 0.8f;
            // The float constant is widened to double, so greenCurrent holds 0.699999988…; a
            // double lcom of exactly 0.7 therefore compares greater and counts yellow.
            this.greenCurrent = GREEN_THRESHOLD;
            // The tick step is fractional because this metric's thresholds lie between 0.5 and 1.
            this.tickFrequency = 0.05f;

            this.yellowMin = 0.7f;
            this.yellowMax = 0.9f;
            this.yellowCurrent = YELLOW_THRESHOLD;

            this.orangeMin = 0.8f;
            this.orangeMax = 1;
            this.orangeCurrent = ORANGE_THRESHOLD;
        }

        public override void populate(ClassMetricsItem classMetricsItem)
        {
            // With the defaults, lcom up to 0.7 counts green, up to 0.8 yellow, up to 0.9 orange,
            // and anything above that red.
            if (classMetricsItem.lcom <= greenCurrent)
                greenCount++;
            if (classMetricsItem.lcom > greenCurrent && classMetricsItem.lcom <= yellowCurrent)
                yellowCount++;
            if (classMetricsItem.lcom > yellowCurrent && classMetricsItem.lcom <= orangeCurrent)
                orangeCount++;
            if (classMetricsItem.lcom > orangeCurrent)
                redCount++;
        }
    }
}
