/*
 * Counts classes into four bands by their wmc value and supplies the WMC sliders' ranges and
 * starting limits of 80, 100 and 150.
 */
using TelteRex.MetricsNS;

namespace PieMetricChart
{
    class WmcPie : ClassMetricsPie
    {
        private const int GREEN_THRESHOLD = 80;
        private const int YELLOW_THRESHOLD = 100;
        private const int ORANGE_THRESHOLD = 150;

        public WmcPie(DrawingParams drawParams, PieChartControl pieChartControl)
        {
            this.drawParams = drawParams;
            this.pieChartControl = pieChartControl;

            this.metricType = MetricType.WMC;

            // The ranges overlap (20–100, 80–150, 100–230), so neighbouring limits can be dragged
            // across each other, and the control's slider handlers then keep them in order.
            this.greenMin = 20;
            this.greenMax = 100;
            this.greenCurrent = 80;
            this.tickFrequency = 5;

            this.yellowMin = 80;
            this.yellowMax = 150;
            this.yellowCurrent = 100;

            this.orangeMin = 100;
            this.orangeMax = 230;
            this.orangeCurrent = 150;
        }

        /// <summary>
        /// The bands are ≤ green, (green, yellow], (yellow, orange] and &gt; orange, so each class
        /// adds to exactly one count while the limits ascend. With 80/100/150, a wmc of 120 is
        /// counted as orange.
        /// </summary>
        public override void populate(ClassMetricsItem classMetricsItem)
        {
            if(classMetricsItem.wmc <= this.greenCurrent)
            {
                this.greenCount++;
            }
            if (classMetricsItem.wmc > this.greenCurrent && classMetricsItem.wmc <= this.yellowCurrent)
            {
                this.yellowCount++;
            }
            if (classMetricsItem.wmc > this.yellowCurrent && classMetricsItem.wmc <= this.orangeCurrent)
            {
                this.orangeCount++;
            }
            if (classMetricsItem.wmc > this.orangeCurrent)
            {
                this.redCount++;
            }
        }
    }
}
