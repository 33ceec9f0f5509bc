/*
 * Draws a stacked column chart that shows, for each version, counts of smells introduced, remained
 * and removed. setChartData stores the list and runs prepareToDraw. That fills the label and
 * coordinate arrays and collects axis lines, tick marks and up to three rectangles per version in
 * objToDraw. show then clears chartGrid and adds the labels and every collected shape, so it shows
 * nothing new until setChartData has run. Hovering a band swaps its brushes through shared fields,
 * and clicking it hands a Query with the version and band index to queryDelegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace StackedColumn
{
    /// <summary>
    /// Interaction logic for StackedColumn.xaml
    /// </summary>
    public partial class StackedColumn : UserControl
    {

        /// <summary>
        /// prepareXaxisArray throws on the eleventh record, because the per-record arrays below
        /// hold exactly this many entries.
        /// </summary>
        const int MAX_ALLOWED_RECORDS = 10;
        const int MAX_INTERVALS = 4;
        const int HEIGHT = 300;
        const int WIDTH = 400;
        /// <summary>
        /// The x axis runs along y = 290 from x = 5 to x = 350. The y axis runs at x = 10 from y =
        /// 295 up to y = 20. YBASE (290) is the baseline every band grows upward from.
        /// </summary>
        const double XX1 = 5, XY1 = HEIGHT - 10;
        const double XX2 = WIDTH - 50, XY2 = HEIGHT - 10;
        const double YX1 = 10, YY1 = HEIGHT - 5;
        const double YX2 = 10, YY2 = 20;
        const double XBASE = 35;
        const double YBASE = HEIGHT - 10;
        const int COLWIDTH = 26;
        const int STROKE_THICKNESS = 2;

        const string RED_BORDER = "#FFcb4335";
        const string ORANGE_BORDER = "#FFF39c12";
        const string GREEN_BORDER = "#FF28B463";

        public delegate void InvokeQuery (Query q);

        /// <summary>
        /// Called on mouse-up with the Query of the clicked band. While it is null, clicks are
        /// ignored.
        /// </summary>
        public InvokeQuery queryDelegate { get; set; }

        public string yLabel
        {
            get { return (string)GetValue(yLabelProperty); }
            set { SetValue(yLabelProperty, value); }
        }

        public string xLabel
        {
            get { return (string)GetValue(xLabelProperty); }
            set { SetValue(xLabelProperty, value); }
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// These are dependency properties, so bindings and styles can set the labels. The
        /// constructor points DataContext at the control itself for them.
        /// </summary>
        public static readonly DependencyProperty yLabelProperty =
             DependencyProperty.Register("yLabel", typeof(string), typeof(StackedColumn),
             new PropertyMetadata("Y-Axis"));
        public static readonly DependencyProperty xLabelProperty =
             DependencyProperty.Register("xLabel", typeof(string), typeof(StackedColumn),
             new PropertyMetadata("X-Axis"));
        public static readonly DependencyProperty TitleProperty =
             DependencyProperty.Register("Title", typeof(string), typeof(StackedColumn),
             new PropertyMetadata("Title"));

        double[] yAxisData = new double[MAX_INTERVALS];
        /// <summary>
        /// The arrays are indexed by record position, and yAxisIntervals holds one label string per
        /// y tick.
        /// </summary>
        string[] xAxisData = new string[MAX_ALLOWED_RECORDS];
        double[] xAxisCoordinates = new double[MAX_ALLOWED_RECORDS];
        double[] yAxisCoordinates = new double[MAX_ALLOWED_RECORDS];
        string[] yAxisIntervals = new string[MAX_INTERVALS];

        List<StackColumnSeries> chartData;

        List<Shape> objToDraw = new List<Shape>();

        double yAxisMax, yAxisMin;
        int yPtInterval, xPtInterval;


        /// <summary>
        /// One pair shared by all rectangles. It holds the brushes of the band under the mouse,
        /// saved on enter and put back on leave.
        /// </summary>
        Brush oldStrokeBrush, oldFillBrush;
        Brush highlightFill, highlightStroke;

        public StackedColumn()
        {
            this.InitializeComponent();
            // Bindings in the control's markup resolve against this instance.
            this.DataContext = this;
        }

        public void setChartData(List<StackColumnSeries> chartData)
        {
            this.chartData = chartData;
            // Shapes of earlier data are dropped, so only this data is drawn.
            objToDraw.Clear();
            prepareToDraw();
        }

        private void prepareToDraw()
        {
            highlightFill = getBrush(0xFF, 195, 155, 211, 155, 89, 182);
            highlightStroke = (SolidColorBrush)new BrushConverter().ConvertFrom("#9B59B6");
            // Order matters: prepareXaxis fills xAxisCoordinates and prepareYaxis sets yPtInterval
            // and yAxisMax, and prepareColumns reads all three.
            prepareAxis();
            prepareXaxis();
            prepareYaxis();
            prepareColumns();
        }

        private void prepareXaxis()
        {
            // Throws before any tick is created when there are more than ten records. The two axis
            // lines already added stay in objToDraw.
            prepareXaxisArray();

            //Before this function call, axis data should be updated
            xPtInterval = (int)(315.0 / chartData.Count);

            //Vertical points
            for (int i = 0; i < chartData.Count; i++)
            {
                // xPtInterval is 315 divided by the record count, truncated to an int. With 5
                // records it is 63, so ticks sit at x = 35, 98, 161, 224 and 287.
                xAxisCoordinates[i] = XBASE + xPtInterval * i;

                //  Create a line segment class
                MyLine line = new MyLine(new Point(XBASE + xPtInterval * i, XY1 - 2), new Point(XBASE + xPtInterval * i, XY1 + 2));
                objToDraw.Add(line);
            }
        }

        private void prepareColumns()
        {
            int counter = 0;
            // Pixels per smell, mapping the largest stacked total onto the top tick. With
            // yPtInterval 67 and a largest total of 50, this is 201 / 50 = 4.02 px. With no
            // smells at all it is 0, and every band is empty.
            double yPtMul = (yAxisMax == yAxisMin) ? 0 : yPtInterval * (MAX_INTERVALS - 1) / (yAxisMax - yAxisMin);
            double thisHeight, greenHeight, redHeight;
            SolidColorBrush strokeBrush;
            LinearGradientBrush fillBrush;
            foreach (StackColumnSeries data in chartData)
            {
                // These are the top edges, in canvas coordinates, of the three bands, stacked from
                // the bottom. With a multiplier of 4.02 and counts 10 introduced, 20 remained and
                // 20 removed, the tops are 249.8, 169.4 and 89.
                thisHeight = Math.Abs(YBASE - data.smellsIntroduced * yPtMul);
                greenHeight = Math.Abs(YBASE - (data.smellsRemained + data.smellsIntroduced) * yPtMul);
                redHeight = Math.Abs(YBASE - (data.smellsRemoved + data.smellsRemained + data.smellsIntroduced) * yPtMul);

                strokeBrush = (SolidColorBrush)new BrushConverter().ConvertFrom(RED_BORDER);
                fillBrush = getBrush(0xFF, 241, 148, 138, 203, 67, 53);

                // The second argument is the band's height and the third its top edge. Here the
                // height is 290 − 249.8 = 40.2 (10 smells) and the top is 249.8. Band index 0
                // marks smells introduced.
                prepareAColumn(xAxisCoordinates[counter], YBASE - thisHeight, thisHeight, strokeBrush, fillBrush, data.version, 0);

                strokeBrush = (SolidColorBrush)new BrushConverter().ConvertFrom(ORANGE_BORDER);
                fillBrush = getBrush(0xFF, 250, 215, 160, 243, 156, 18);

                // The remained band sits on top of the introduced band: height 249.8 − 169.4 =
                // 80.4, top 169.4, index 1.
                prepareAColumn(xAxisCoordinates[counter], thisHeight - greenHeight, greenHeight, strokeBrush, fillBrush, data.version, 1);

                strokeBrush = (SolidColorBrush)new BrushConverter().ConvertFrom(GREEN_BORDER);
                fillBrush = getBrush(0xFF, 171, 235, 198, 40, 180, 99);

                // The removed band is the topmost: height 169.4 − 89 = 80.4, top 89, index 2.
                prepareAColumn(xAxisCoordinates[counter], greenHeight - redHeight, redHeight, strokeBrush, fillBrush, data.version, 2);

                counter++;
            }
        }

        private void prepareAColumn(double x, double height, double y, SolidColorBrush strokeBrush, LinearGradientBrush fillBrush, string version, int smellStatus)
        {
            // A count of zero gives a height of zero, so that band adds no rectangle and cannot be
            // hovered or clicked.
            if (height <= 0) return;
            Rectangle column = new Rectangle();
            column.Height = Math.Abs(height);
            column.Width = COLWIDTH;
            // Subtracting half of the 26 px width centres the column on its tick.
            column.Margin = new Thickness(x - column.Width / 2, y, 0, 0);
            column.Fill = fillBrush;
            column.Stroke = strokeBrush;
            column.StrokeThickness = STROKE_THICKNESS;
            // Every band gets the same three handlers, and each handler finds its band through
            // sender.
            column.MouseEnter += rectangle_MouseEnter;
            column.MouseLeave += rectangle_MouseLeave;
            column.MouseUp += rectangle_MouseUp;
            Query q = new Query();
            q.version = version;
            q.smellStatus = smellStatus;
            // The Tag carries the version and band index that rectangle_MouseUp passes to
            // queryDelegate.
            column.Tag = q;
            objToDraw.Add(column);
        }

        void rectangle_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (queryDelegate != null)
                queryDelegate((Query)((Rectangle)sender).Tag);
        }

        void rectangle_MouseLeave(object sender, MouseEventArgs e)
        {
            // Restores the brushes saved by rectangle_MouseEnter. This relies on each leave
            // following the enter of the same rectangle.
            Rectangle rect = (Rectangle)sender;
            rect.Stroke = oldStrokeBrush;
            rect.Fill = oldFillBrush;
        }

        void rectangle_MouseEnter(object sender, MouseEventArgs e)
        {
            Rectangle rect = (Rectangle)sender;
            // Saves the band's own gradient and border before they are replaced with the purple
            // highlight.
            oldStrokeBrush = rect.Stroke;
            oldFillBrush = rect.Fill;
            rect.Fill = highlightFill;
            rect.Stroke = highlightStroke;
        }

        private void prepareXaxisArray()
        {
            int counter = 0;
            foreach (StackColumnSeries data in chartData)
            {
                // counter equals 10 only when an eleventh record arrives. Writing it would run
                // past the arrays.
                if (counter == MAX_ALLOWED_RECORDS)
                    throw new ArgumentOutOfRangeException();

                xAxisData[counter] = data.version;
                counter++;
            }
        }

        private void prepareYaxis()
        {
            prepareYaxisArray();
            setYaxisMax();
            setYaxisMin();
            // Splits the range into three steps for four labels. With a maximum of 50 the step is
            // 16.67, and rounding away from zero gives labels 0, 17, 33 and 50.
            double interval = (yAxisMax - yAxisMin) / (MAX_INTERVALS - 1);
            int i;
            for (i = 0; i < MAX_INTERVALS; i++)
            {
                yAxisIntervals[i] = Math.Round(yAxisMin + (interval * i), MidpointRounding.AwayFromZero).ToString();
            }

            // A fixed 67 px between ticks puts them at y = 290, 223, 156 and 89. prepareColumns
            // maps the largest total onto the top tick at 201 px.
            yPtInterval = 67;

            //Vertical points
            for (i = 0; i < MAX_INTERVALS; i++)
            {
                //  Create a line segment class
                MyLine line = new MyLine(new Point(YX1 - 2, YBASE - yPtInterval * i), new Point(YX1 + 2, YBASE - yPtInterval * i));
                objToDraw.Add(line);
            }
        }

        private void setYaxisMin()
        {
            // The minimum is fixed at zero, so the multiplier in prepareColumns depends only on
            // the maximum.
            yAxisMin = 0;
        }

        private void setYaxisMax()
        {
            // Starting at zero means an empty list, or all-zero counts, leaves yAxisMax at 0.
            // prepareColumns then uses a multiplier of 0.
            double max = 0;
            int total;
            foreach (StackColumnSeries data in chartData)
            {
                // The stacked total of a column is the sum of all three counts, because the bands
                // are drawn on top of each other.
                total = data.smellsIntroduced + data.smellsRemained + data.smellsRemoved;
                if (total > max)
                {
                    max = total;
                }
            }
            yAxisMax = max;
        }

        private void prepareAxis()
        {
            MyLine x = new MyLine(new Point(XX1, XY1), new Point(XX2, XY2));
            MyLine y = new MyLine(new Point(YX1, YY1), new Point(YX2, YY2));

            objToDraw.Add(x);
            objToDraw.Add(y);
        }



        /// <summary>
        /// The gradient runs diagonally from the top-left to the bottom-right corner of the filled
        /// shape, from the first colour to the second, with the same alpha at both stops.
        /// </summary>
        static private LinearGradientBrush getBrush(byte alpha, byte r1, byte g1, byte b1, byte r2, byte g2, byte b2)
        {
            LinearGradientBrush myLinearGradientBrush = new LinearGradientBrush();
            myLinearGradientBrush.StartPoint = new Point(0, 0);
            myLinearGradientBrush.EndPoint = new Point(1, 1);
            GradientStop gStop1 = new GradientStop();
            gStop1.Color = Color.FromArgb(alpha, r1, g1, b1);
            gStop1.Offset = 0.0;
            GradientStop gStop2 = new GradientStop();
            gStop2.Color = Color.FromArgb(alpha, r2, g2, b2);
            gStop2.Offset = 1.0;
            // Define the stop-colors.
            myLinearGradientBrush.GradientStops.Add(gStop1);
            myLinearGradientBrush.GradientStops.Add(gStop2);
            return myLinearGradientBrush;
        }

        private void prepareYaxisArray()
        {
            int counter = 0;
            foreach (StackColumnSeries data in chartData)
            {
                counter++;
            }
        }

        /// <summary>
        /// Reads the arrays and coordinates prepared by setChartData, so it must be called after
        /// it. It can be called again to redraw the same data.
        /// </summary>
        public void show()
        {
            int segID;
            TextBlock textBlock;
            // A repeated show replaces what the canvas holds.
            chartGrid.Children.Clear();
            for (segID = 0; segID < MAX_INTERVALS; segID++)
            {
                textBlock = new TextBlock();
                textBlock.Text = yAxisIntervals[segID];
                textBlock.FontSize = 14;
                // The label is placed 40 px left of the canvas origin and 10 px above its tick, so
                // the 14 pt text lines up roughly with the tick.
                textBlock.Margin = new Thickness(-40, YBASE - yPtInterval * segID - 10, 0, 0);

                chartGrid.Children.Add(textBlock);
            }

            for (int i = 0; i < chartData.Count; i++)
            {
                textBlock = new TextBlock();
                textBlock.Text = xAxisData[i];
                textBlock.FontSize = 14;
                // The label moves left by 3 px per character to centre it roughly under its tick.
                // For example, "v1.0" shifts 12 px. Its top at 292 is just below the x axis at
                // 290.
                textBlock.Margin = new Thickness(XBASE + xPtInterval * i - (textBlock.Text.Length * 3), 292, 0, 0);

                chartGrid.Children.Add(textBlock);
            }

            //  Draw the objects on the screen
            foreach (Shape shape in objToDraw)
            {
                // The shapes are added after the text blocks, so they render above any label they
                // overlap.
                chartGrid.Children.Add(shape);
            }
        }
    }

}
