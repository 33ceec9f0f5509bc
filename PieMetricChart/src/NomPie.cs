/*
 * Sorts classes into four buckets by their nom value, comparing it with three thresholds stored in
 * the shared MetricsPie properties. Each populate call adds the class to exactly one count, as
 * long as greenCurrent ≤ yellowCurrent ≤ orangeCurrent.
 */
using System.Windows;
using System.Windows.Controls;
using TelteRex.MetricsNS;

namespace PieMetricChart
{
    class NomPie : ClassMetricsPie
    {
        const int GREEN_THRESHOLD = 20;
        const int YELLOW_THRESHOLD = 30;
        const int ORANGE_THRESHOLD = 50;

        public NomPie(DrawingParams drawParams, PieChartControl pieChartControl)
        {
            this.drawParams = drawParams;
            this.pieChartControl = pieChartControl;
            this.metricType = MetricType.NOM;

            // Each Min/Max pair encloses its default Current, for example orange 30 ≤ 50 ≤ 70.
            this.greenMin = 5;
            this.greenMax = 30;
            this.greenCurrent = GREEN_THRESHOLD;
            this.tickFrequency = 1;

            this.yellowMin = 20;
            this.yellowMax = 50;
            this.yellowCurrent = YELLOW_THRESHOLD;

            this.orangeMin = 30;
            this.orangeMax = 70;
            this.orangeCurrent = ORANGE_THRESHOLD;
        }

        public override void populate(ClassMetricsItem classMetricsItem)
        {

            // With the defaults, nom 20 or less counts green, over 20 up to 30 yellow, over 30 up
            // to 50 orange, and over 50 red.
            if (classMetricsItem.nom <= greenCurrent)
                greenCount++;
            if (classMetricsItem.nom > greenCurrent && classMetricsItem.nom <= yellowCurrent)
                yellowCount++;
            if (classMetricsItem.nom > yellowCurrent && classMetricsItem.nom <= orangeCurrent)
                orangeCount++;
            if (classMetricsItem.nom > orangeCurrent)
                redCount++;
        }
    }
}
