/*
 * Shows one metric pie at a time in a WPF control, taken from a list holding one ClassMetricsPie
 * per MetricType value. A host calls populate with the class metrics, then prepare, then show, the
 * same order the reset button repeats for a single pie. The size labels rewrite drawParams and
 * redraw the shown slices. The three sliders keep the green, yellow and orange limits ascending,
 * and the reset button applies them. Radio buttons switch the metric, and both they and clicked
 * slices send a Query to the host through queryDelegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using TelteRex.MetricsNS;

namespace PieMetricChart
{
    /// <summary>
    /// Interaction logic for PieChartControl.xaml
    /// </summary>
    public partial class PieChartControl : UserControl
    {
        /// <summary>
        /// One instance for the control's lifetime: setDrawingParams changes its fields in place,
        /// so anything holding the reference sees the new size.
        /// </summary>
        DrawingParams drawParams;
        LableSize selectedSize;

        /// <summary>
        /// Filled once in the constructor, in MetricType declaration order; getMetricPie searches
        /// it.
        /// </summary>
        List<ClassMetricsPie> metricsPies;
        /// <summary>
        /// Slices of the shown pie; null until showPie first runs, which redraw tests.
        /// </summary>
        List<PieShape> currentPieList;
        MetricType currentMetricType;
        /// <summary>
        /// Last list given to populate, kept so the reset button can recount from it.
        /// </summary>
        List<ClassMetricsItem> metricsItemList;
        ClassMetricsPie currentMetricPie;

        /// <summary>
        /// Host callback; while it is null, callInvokeQuery drops every query.
        /// </summary>
        public InvokeQuery queryDelegate {get; set;}

        public delegate void InvokeQuery(Query q);

        public PieChartControl()
        {
            InitializeComponent();

            drawParams = new DrawingParams();
            // Writes label colours, so it must follow InitializeComponent, which creates the
            // labels.
            setInitialSizeState();
            // Runs before initializeMetricPies so drawParams already holds the Medium values
            // (centre 145, radius 125) when handed to the factory.
            setDrawingParams();

            initializeMetricPies();

            greenRectangle.Fill = MyBrushes.getGreenBrush();
            yellowRectangle.Fill = MyBrushes.getYellowBrush();
            orangeRectangle.Fill = MyBrushes.getOrangeBrush();
            redRectangle.Fill = MyBrushes.getRedBrush();
        }

        private void initializeMetricPies()
        {
            metricsPies = new List<ClassMetricsPie>();

            MetricsPieFactory metricsPieFactory = new MetricsPieFactory(drawParams, this);
            // One factory call per enum value, so each of the twelve values gets an entry, LCOM
            // first.
            foreach(MetricType metricType in Enum.GetValues<MetricType>())
            {
                metricsPies.Add(metricsPieFactory.getMetricPie(metricType));
            }
        }

        private void setDrawingParams()
        {
            // Exactly one of the three independent tests matches. Each size keeps the centre 20
            // more than the radius, so the circle stays 20 in from the top and left edges: for
            // Medium, 145 − 125 = 20, and the circle reaches 145 + 125 = 270.
            if(selectedSize.Equals(LableSize.Small))
            {
                drawParams.CenterX = 120;
                drawParams.CenterY = 120;
                drawParams.Radius = 100;
            }

            if(selectedSize.Equals(LableSize.Medium))
            {
                drawParams.CenterX = 145;
                drawParams.CenterY = 145;
                drawParams.Radius = 125;
            }

            if(selectedSize.Equals(LableSize.Large))
            {
                drawParams.CenterX = 170;
                drawParams.CenterY = 170;
                drawParams.Radius = 150;
            }
        }

        private void setInitialSizeState()
        {
            selectedSize = LableSize.Medium;
            setLabelColors();
        }

        /// <summary>
        /// The selected size label is black and the other two are gray. The mouse-leave handlers
        /// call this to undo the sky-blue hover colour set on mouse move.
        /// </summary>
        private void setLabelColors()
        {
            if (selectedSize.Equals(LableSize.Small))
            {
                smallLabel.Foreground = new SolidColorBrush(Colors.Black);
            }
            else
            {
                smallLabel.Foreground = new SolidColorBrush(Colors.Gray);
            }

            if (selectedSize.Equals(LableSize.Medium))
            {
                MediumLabel.Foreground = new SolidColorBrush(Colors.Black);
            }
            else
            {
                MediumLabel.Foreground = new SolidColorBrush(Colors.Gray);
            }

            if (selectedSize.Equals(LableSize.Large))
            {
                LargeLabel.Foreground = new SolidColorBrush(Colors.Black);
            }
            else
            {
                LargeLabel.Foreground = new SolidColorBrush(Colors.Gray);
            }
        }

        /// <summary>
        /// selectedSize is set first because setLabelColors and setDrawingParams both read it.
        /// redraw comes last so it copies the new centre and radius; the Medium and Large handlers
        /// keep the same order.
        /// </summary>
        private void smallLabel_MouseUp(object sender, MouseButtonEventArgs e)
        {
            selectedSize = LableSize.Small;
            setLabelColors();
            setDrawingParams();
            redraw();

        }

        private void MediumLabel_MouseUp(object sender, MouseButtonEventArgs e)
        {
            selectedSize = LableSize.Medium;
            setLabelColors();
            setDrawingParams();
            redraw();
        }

        private void LargeLabel_MouseUp(object sender, MouseButtonEventArgs e)
        {
            selectedSize = LableSize.Large;
            setLabelColors();
            setDrawingParams();
            redraw();
        }

        /// <summary>
        /// Does nothing until show has run at least once, because currentPieList is null until
        /// showPie sets it.
        /// </summary>
        private void redraw()
        {
            if (currentPieList == null) return;
            foreach(PieShape pie in currentPieList)
            {
                pie.CentreX = drawParams.CenterX;
                pie.CentreY = drawParams.CenterY;
                pie.Radius = drawParams.Radius;
            }

            // showPie clears the grid before adding the resized slices again.
            show(this.currentMetricType);
        }

        private void MediumLabel_MouseLeave(object sender, MouseEventArgs e)
        {
            setLabelColors();
        }

        private void smallLabel_MouseMove(object sender, MouseEventArgs e)
        {
            smallLabel.Foreground = new SolidColorBrush(Colors.SkyBlue);
        }

        private void smallLabel_MouseLeave(object sender, MouseEventArgs e)
        {
            setLabelColors();
        }

        private void MediumLabel_MouseMove(object sender, MouseEventArgs e)
        {
            MediumLabel.Foreground = new SolidColorBrush(Colors.SkyBlue);
        }

        private void LargeLabel_MouseMove(object sender, MouseEventArgs e)
        {
            LargeLabel.Foreground = new SolidColorBrush(Colors.SkyBlue);
        }

        private void LargeLabel_MouseLeave(object sender, MouseEventArgs e)
        {
            setLabelColors();
        }

        /// <summary>
        /// Every item goes to all twelve pies, so each pie counts the whole list. populate in
        /// WmcPie only adds to its counts, so the reset button calls reset on a pie before counting
        /// the list again.
        /// </summary>
        public void populate(List<ClassMetricsItem> metricsList)
        {
            this.metricsItemList = metricsList;

            foreach(ClassMetricsItem classMetrics in metricsList)
            {
                foreach(ClassMetricsPie metricPie in metricsPies)
                {
                    metricPie.populate(classMetrics);
                }
            }
        }

        /// <summary>
        /// Runs after populate has given the pies their counts; the reset button uses the same
        /// populate-then-prepare order for one pie.
        /// </summary>
        public void prepare()
        {
            foreach(MetricsPie metricPie in metricsPies)
            {
                metricPie.prepare();
            }
        }

        /// <summary>
        /// currentMetricType is stored first so redraw can show the same metric again. Each case
        /// also checks the matching radio button, keeping the selection in step when a host calls
        /// show directly. All twelve values have a case, so default is reached only by an integer
        /// cast outside the enum.
        /// </summary>
        public void show(MetricType metricType)
        {
            this.currentMetricType = metricType;

            switch (metricType)
            {
                case MetricType.DIT:
                    showPie("DIT - Depth of Inheritance Tree", MetricType.DIT);
                    ditRadio.IsChecked = true;
                    break;
                case MetricType.FANIN:
                    showPie("FANIN - Fan-in", MetricType.FANIN);
                    faninRadio.IsChecked = true;
                    break;
                case MetricType.FANOUT:
                    showPie("FANOUT - Fan-out", MetricType.FANOUT);
                    fanoutRadio.IsChecked = true;
                    break;
                case MetricType.LCOM:
                    showPie("LCOM - Lack of Cohesion of Methods", MetricType.LCOM);
                    lcomRadio.IsChecked = true;
                    break;
                case MetricType.LOC:
                    showPie("LOC - Lines of Code", MetricType.LOC);
                    locRadio.IsChecked = true;
                    break;
                case MetricType.NC:
                    showPie("NC - Number of Children", MetricType.NC);
                    ncRadio.IsChecked = true;
                    break;
                case MetricType.NOF:
                    showPie("NOF - Number of Fields", MetricType.NOF);
                    nofRadio.IsChecked = true;
                    break;
                case MetricType.NOM:
                    showPie("NOM - Number of Methods", MetricType.NOM);
                    nomRadio.IsChecked = true;
                    break;
                case MetricType.NOP:
                    showPie("NOP - Number of Properties", MetricType.NOP);
                    nopRadio.IsChecked = true;
                    break;
                case MetricType.NOPF:
                    showPie("NOPF - Number of Public Fields", MetricType.NOPF);
                    nopfRadio.IsChecked = true;
                    break;
                case MetricType.NOPM:
                    showPie("NOPM - Number of Public Methods", MetricType.NOPM);
                    nopmRadio.IsChecked = true;
                    break;
                case MetricType.WMC:
                    showPie("WMC - Weighted Method per Class", MetricType.WMC);
                    wmcRadio.IsChecked = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// getMetricPie returns null when no pie has this type, and the line after it then throws
        /// NullReferenceException.
        /// </summary>
        private void showPie(String metricText, MetricType metricType)
        {
            MetricNameText.Text = metricText;
            currentMetricPie = getMetricPie(metricType);
            currentPieList = currentMetricPie.getPieList();

            // The previous metric's slices, or these same ones when show runs again, are removed
            // first.
            MetricPieGrid.Children.Clear();
            foreach(PieShape pie in currentPieList)
            {
                MetricPieGrid.Children.Add(pie);
            }

            greenTextBlock.Text = currentMetricPie.greenCount.ToString();
            yellowTextBlock.Text = currentMetricPie.yellowCount.ToString();
            orangeTextBlock.Text = currentMetricPie.orangeCount.ToString();
            redTextBlock.Text = currentMetricPie.redCount.ToString();

            setSliders(currentMetricPie);
        }

        /// <summary>
        /// Value is set after Minimum and Maximum so the Slider coerces it against the new range.
        /// Each assignment can fire the ValueChanged handlers below, which may move the next slider
        /// before its own lines run; those lines then set its final value.
        /// </summary>
        private void setSliders(MetricsPie metricPie)
        {
            greenSlider.Minimum = metricPie.greenMin;
            greenSlider.Maximum = metricPie.greenMax;
            greenSlider.Value = metricPie.greenCurrent;
            greenSlider.TickFrequency = metricPie.tickFrequency;

            yellowSlider.Minimum = metricPie.yellowMin;
            yellowSlider.Maximum = metricPie.yellowMax;
            yellowSlider.Value = metricPie.yellowCurrent;
            yellowSlider.TickFrequency = metricPie.tickFrequency;

            orangeSlider.Minimum = metricPie.orangeMin;
            orangeSlider.Maximum = metricPie.orangeMax;
            orangeSlider.Value = metricPie.orangeCurrent;
            orangeSlider.TickFrequency = metricPie.tickFrequency;
        }

        /// <summary>
        /// Linear search returning the first pie whose metricType matches, or null.
        /// </summary>
        private ClassMetricsPie getMetricPie(MetricType metricType)
        {
            foreach(ClassMetricsPie metricPie in metricsPies)
            {
                if(metricPie.metricType.Equals(metricType))
                {
                    return metricPie;
                }
            }

            return null;
        }

        /// <summary>
        /// Also reached from PieShape.OnMouseUp through the pie's pieChartControl field; with no
        /// queryDelegate the query is discarded.
        /// </summary>
        internal void callInvokeQuery(Query query)
        {
            if(queryDelegate != null)
            {
                queryDelegate(query);
            }
        }

        /// <summary>
        /// The three handlers keep green ≤ yellow ≤ orange by moving a neighbour, and that move
        /// fires the neighbour's handler, so one drag can ripple through all three. With limits at
        /// 10, 20 and 30, dragging green to 35 sets yellow to 35, whose handler then sets orange to
        /// 35, as far as each Maximum allows.
        /// </summary>
        private void greenSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            double newValue = e.NewValue;

            if (newValue > yellowSlider.Value)
                yellowSlider.Value = newValue;
        }

        /// <summary>
        /// Yellow is the only slider with two neighbours: dropping below green pulls green down,
        /// and rising above orange pushes orange up.
        /// </summary>
        private void yellowSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            double newValue = e.NewValue;

            if (newValue < greenSlider.Value)
                greenSlider.Value = newValue;

            if (newValue > orangeSlider.Value)
                orangeSlider.Value = newValue;
        }

        private void orangeSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            double newValue = e.NewValue;

            if (newValue < yellowSlider.Value)
                yellowSlider.Value = newValue;
        }

        /// <summary>
        /// Recounts the current metric only, using the slider positions as the new band limits; it
        /// does nothing before populate and show have run, since metricsItemList and
        /// currentMetricPie are null until then.
        /// </summary>
        private void resetButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.currentMetricPie == null || metricsItemList == null) return;
            this.currentMetricPie.reset();
            // Thresholds are replaced after reset and before the recount, since populate compares
            // each item with greenCurrent, yellowCurrent and orangeCurrent. In WmcPie, moving
            // green from 80 to 60 moves a class with wmc 70 from green to yellow.
            this.currentMetricPie.greenCurrent = greenSlider.Value;
            this.currentMetricPie.yellowCurrent = yellowSlider.Value;
            this.currentMetricPie.orangeCurrent = orangeSlider.Value;

            foreach(ClassMetricsItem item in metricsItemList)
            {
                this.currentMetricPie.populate(item);
            }

            this.currentMetricPie.prepare();
            // redraw ends in show, which rereads the counts and sets the sliders from the pie's
            // current values, now equal to the positions just applied.
            this.redraw();
        }

        /// <summary>
        /// Tests every radio button instead of the sender, so the one handler works for any of
        /// them. IsChecked is bool?, and == true already rules out both false and null.
        /// </summary>
        private void ditRadio_Checked(object sender, RoutedEventArgs e)
        {
            if (this.ditRadio.IsChecked == true && this.ditRadio.IsChecked != null)
            {
                show(MetricType.DIT);
            }

            if (this.faninRadio.IsChecked == true && this.faninRadio.IsChecked != null)
            {
                show(MetricType.FANIN);
            }

            if (this.fanoutRadio.IsChecked == true && this.fanoutRadio.IsChecked != null)
            {
                show(MetricType.FANOUT);
            }

            if (this.lcomRadio.IsChecked == true && this.lcomRadio.IsChecked != null)
            {
                show(MetricType.LCOM);
            }

            if (this.locRadio.IsChecked == true && this.locRadio.IsChecked != null)
            {
                show(MetricType.LOC);
            }

            if (this.ncRadio.IsChecked == true && this.ncRadio.IsChecked != null)
            {
                show(MetricType.NC);
            }

            if (this.nofRadio.IsChecked == true && this.nofRadio.IsChecked != null)
            {
                show(MetricType.NOF);
            }

            if (this.nomRadio.IsChecked == true && this.nomRadio.IsChecked != null)
            {
                show(MetricType.NOM);
            }

            if (this.nopfRadio.IsChecked == true && this.nopfRadio.IsChecked != null)
            {
                show(MetricType.NOPF);
            }

            if (this.nopmRadio.IsChecked == true && this.nopmRadio.IsChecked != null)
            {
                show(MetricType.NOPM);
            }

            if (this.nopRadio.IsChecked == true && this.nopRadio.IsChecked != null)
            {
                show(MetricType.NOP);
            }

            if (this.wmcRadio.IsChecked == true && this.wmcRadio.IsChecked != null)
            {
                show(MetricType.WMC);
            }

            // After every metric switch the host also gets a show-all query.
            showAllGridRows();
        }

        /// <summary>
        /// Only isShowAll is set; metricType, pieType and the thresholds keep their defaults (LCOM,
        /// GREEN, 0), so isShowAll is the one field that carries meaning.
        /// </summary>
        private void showAllGridRows()
        {
            Query query = new Query();
            query.isShowAll = true;

            callInvokeQuery(query);
        }
    }
}
