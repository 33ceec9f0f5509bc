/*
 * Holds the state shared by every metric pie: four bucket counts, the slice boundary angles and
 * the per-colour threshold settings. The expected order of calls is reset, then populate once per
 * item (in a subclass), then prepare to turn the counts into angles, then getPieList to build the
 * four slices. getPieList reads whatever angles are stored, so calling it before prepare draws
 * every slice with the default angles of 0.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using TelteRex.MetricsNS;

namespace PieMetricChart
{
    abstract class MetricsPie
    {
        /// <summary>
        /// Set by each subclass constructor and passed to every slice, so all four slices share one
        /// centre and radius.
        /// </summary>
        protected DrawingParams drawParams;

        /// <summary>
        /// Bucket counts, filled by a subclass's populate and cleared by reset.
        /// </summary>
        public int greenCount { get; set; }
        public int yellowCount { get; set; }
        public int orangeCount { get; set; }
        public int redCount { get; set; }

        /// <summary>
        /// Converts the counts into cumulative boundary angles. For example, counts 2, 1, 1, 0 give
        /// a total of 4: green/yellow at 180, yellow/orange at 270, orange/red at 360, so the red
        /// slice runs from 360 to 360 and is empty.
        /// </summary>
        public void prepare()
        {
            greenAngle = 0;
            redAngle = 360;

            // The sum is stored as a double, so the divisions below are floating-point even though
            // each count times 360 is first computed as an int.
            double totalCount = greenCount + yellowCount + orangeCount + redCount;
            // With no items, all inner boundaries become 0; green, yellow and orange then span 0
            // to 0, and red alone covers 0 to 360.
            if (totalCount == 0)
            {
                greenYellowAngle = 0;
                yellowOrangeAngle = 0;
                orangeRedAngle = 0;
                return;
            }

            // Each boundary adds the share of the next bucket to the previous boundary, so the
            // slices lie end to end in green, yellow, orange, red order.
            greenYellowAngle = greenCount * 360 / totalCount;
            yellowOrangeAngle = greenYellowAngle + (yellowCount * 360 / totalCount);
            orangeRedAngle = yellowOrangeAngle + (orangeCount * 360 / totalCount);
        }

        /// <summary>
        /// Returns four slices in a fixed order. Each slice's start angle is the previous slice's
        /// end angle, and each one gets a newly created fill brush and highlight brush.
        /// </summary>
        public List<PieShape> getPieList()
        {
            List<PieShape> pieList = new List<PieShape>();

            PieShape greenPie = getPie(PieType.GREEN, greenAngle, greenYellowAngle, MyBrushes.getGreenBrush(), MyBrushes.getGreenHighlightBrush());
            pieList.Add(greenPie);

            PieShape yellowPie = getPie(PieType.YELLOW, greenYellowAngle, yellowOrangeAngle, MyBrushes.getYellowBrush(), MyBrushes.getYellowHighlightBrush());
            pieList.Add(yellowPie);

            PieShape orangePie = getPie(PieType.ORANGE, yellowOrangeAngle, orangeRedAngle, MyBrushes.getOrangeBrush(), MyBrushes.getOrangeHighlightBrush());
            pieList.Add(orangePie);

            PieShape redPie = getPie(PieType.RED, orangeRedAngle, redAngle, MyBrushes.getRedBrush(), MyBrushes.getRedHighlightBrush());
            pieList.Add(redPie);

            return pieList;
        }

        /// <summary>
        /// Builds one slice that is given this pie and its bucket type, placed at the shared centre
        /// and radius and spanning startAngle to endAngle.
        /// </summary>
        private PieShape getPie(PieType pieType, double startAngle, double endAngle, LinearGradientBrush brush, LinearGradientBrush highlightBrush)
        {
            PieShape pie = new PieShape(this, pieType);
            pie.CentreX = this.drawParams.CenterX;
            pie.CentreY = this.drawParams.CenterY;
            pie.Radius = this.drawParams.Radius;
            pie.StartAngle = startAngle;
            pie.EndAngle = endAngle;
            pie.Fill = brush;
            pie.HighlightFill = highlightBrush;
            return pie;
        }

        /// <summary>
        /// Boundary angles in degrees. greenAngle and redAngle are fixed at 0 and 360 by prepare;
        /// the other three are derived from the counts.
        /// </summary>
        public double greenAngle { get; set; }
        public double greenYellowAngle { get; set; }
        public double yellowOrangeAngle { get; set; }
        public double orangeRedAngle { get; set; }
        public double redAngle { get; set; }

        /// <summary>
        /// Threshold settings assigned by each subclass constructor. The Current values are the
        /// inclusive upper bounds that populate tests against.
        /// </summary>
        public double greenMin { get; set; }
        public double greenMax { get; set; }
        public double greenCurrent { get; set; }
        public double tickFrequency { get; set; }
        public double yellowMin { get; set; }
        public double yellowMax { get; set; }
        public double yellowCurrent { get; set; }
        public double orangeMin { get; set; }
        public double orangeMax { get; set; }
        public double orangeCurrent { get; set; }

        /// <summary>
        /// Clears only the counts. The angles keep their last values until prepare runs again.
        /// </summary>
        internal void reset()
        {
            greenCount = 0;
            yellowCount = 0;
            orangeCount = 0;
            redCount = 0;
        }
    }
}
