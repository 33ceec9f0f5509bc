/*
 * Draws one pie slice as a WPF Shape: a wedge from the centre out to an arc between StartAngle and
 * EndAngle, in degrees clockwise from the top. The geometry is rebuilt from the centre, radius and
 * angles each time WPF reads DefiningGeometry. Hovering swaps Fill for HighlightFill and back.
 * Releasing the mouse sends the owning PieChartControl a Query naming the slice's band and its
 * pie's thresholds.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System;

namespace PieMetricChart
{
    class PieShape :Shape
    {
        public double CentreX { get; set; }
        public double CentreY { get; set; }
        public double Radius { get; set; }
        public double StartAngle { get; set; }
        public double EndAngle { get; set; }
        private Brush originalFill;
        private PieType pieType;
        /// <summary>
        /// The pie that created this slice; OnMouseUp reads its metric type and current thresholds.
        /// </summary>
        private MetricsPie metricsPieObj;

        public Brush HighlightFill { get; set; }
        public Brush BorderStroke 
        {
            get { return Stroke; }
            set { Stroke = value; } 
        }


        public PieShape(MetricsPie metricsPie, PieType pieType)
        {
            metricsPieObj = metricsPie;
            this.pieType = pieType;
            Fill = (SolidColorBrush)(new BrushConverter().ConvertFrom("#4386D8"));
            Stroke = Brushes.White;
            StrokeThickness = 1;
        }

        /// <summary>
        /// Returns a point relative to the origin, which callers offset by the centre. Subtracting
        /// 90 puts 0° at the top, and because WPF's y axis points down, larger angles run
        /// clockwise: 0 gives (0, −r) and 90 gives (r, 0).
        /// </summary>
        Point ComputeCartesianCoordinate(double angle, double radius)
        {
            // convert to radians
            double angleRad = (Math.PI / 180.0 ) * (angle - 90);

            double x = radius * Math.Cos(angleRad);
            double y = radius * Math.Sin(angleRad);

            return new Point(x, y);
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                StreamGeometry geometry = new StreamGeometry();
                geometry.FillRule = FillRule.EvenOdd;

                using (StreamGeometryContext context = geometry.Open())
                {
                    DrawGeometry(context);
                }

                // Freeze the geometry for performance benefits
                geometry.Freeze();

                return geometry;
            }
        }

        void DrawGeometry(StreamGeometryContext context)
        {

            Point centrePoint = new Point(CentreX, CentreY);
            Point startPoint = ComputeCartesianCoordinate(StartAngle, Radius);
            startPoint.Offset(CentreX, CentreY);
            Point endPoint = ComputeCartesianCoordinate(EndAngle, Radius);
            endPoint.Offset(CentreX, CentreY);
            // Above 180° the arc must go the long way round; a 90° slice takes the short arc.
            bool isLargeArc = (EndAngle - StartAngle) > 180.0;

            Size outerArcSize = new Size(Radius, Radius);

            // The path runs from the centre to the start point, then along the arc to the end
            // point, and closing it draws the second straight edge back to the centre.
            context.BeginFigure(centrePoint, true /* is filled */, true /* is closed */);
            context.LineTo(startPoint, true /* is stroked */, true /* is smooth join */);

            // Draw clockwise when EndAngle exactly 360
            if ((EndAngle - StartAngle) > 359.9)
            {
                // For a full circle the start and end points coincide, so a single ArcTo would
                // draw nothing; the arc is split at 200°. From 0 to 360 that gives a 200° large
                // arc followed by a 160° small one.
                Point middlePoint = ComputeCartesianCoordinate(200, Radius);
                middlePoint.Offset(CentreX, CentreY);

                context.ArcTo(middlePoint, outerArcSize, 0, true, SweepDirection.Clockwise, true, true);
                context.ArcTo(endPoint, outerArcSize, 0, false, SweepDirection.Clockwise, true, true);
                return;
            }
            context.ArcTo(endPoint, outerArcSize, 0, isLargeArc, SweepDirection.Clockwise, true, true);
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            // Fill is saved on every enter, so leaving restores whatever colour the slice had at
            // that moment.
            originalFill = Fill;
            Fill = HighlightFill;
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            Fill = originalFill;
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            Query query = new Query();
            query.pieType = this.pieType;
            
            query.isShowAll = false;
            
            // Any pie that is not a ClassMetricsPie is cast to MethodMetricsPie, which throws
            // InvalidCastException for other types. The thresholds sent are the pie's current
            // ones, the values its counts were computed from.
            if(metricsPieObj is ClassMetricsPie)
            {
                ClassMetricsPie pieObj = (ClassMetricsPie)metricsPieObj;
                query.metricType = pieObj.metricType;
                query.greenThreshold = pieObj.greenCurrent;
                query.yellowThreshold = pieObj.yellowCurrent;
                query.orangeThreshold = pieObj.orangeCurrent;

                pieObj.pieChartControl.callInvokeQuery(query);
            }
            else
            {
                MethodMetricsPie methodPieObj = (MethodMetricsPie)metricsPieObj;
                query.methodMetricType = methodPieObj.metricType;
                query.greenThreshold = methodPieObj.greenCurrent;
                query.yellowThreshold = methodPieObj.yellowCurrent;
                query.orangeThreshold = methodPieObj.orangeCurrent;

                methodPieObj.pieChartControl.callInvokeQuery(query);
            }
        }
    }
}
