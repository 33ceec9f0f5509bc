using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace StackedColumn
{
    /// <summary>
    /// An axis or tick segment from one point to another, drawn on the chart's canvas.
    /// </summary>
    class MyLine : Shape
    {
        private Point start, end;

        public MyLine(Point start, Point end)
        {
            this.start = start;
            this.end = end;
            Stroke = Brushes.Black;
            StrokeThickness = 1;
        }

        protected override Geometry DefiningGeometry
        {
            get { return new LineGeometry(start, end); }
        }
    }
}
