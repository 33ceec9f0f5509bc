/*
 * Hosts a pie chart of per-method metrics, with one pie for each metric type, a size picker made
 * of three labels, four colour counts and three threshold sliders. Callers feed items through
 * populate, then call prepare and then show. show records the current metric, draws that pie's
 * shapes and sets the radio and sliders to match. The size labels and the reset button both go
 * through redraw, which reuses the stored shapes and metric. Queries go out through queryDelegate
 * when a radio changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelteRex.MetricsNS;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PieMetricChart
{
    /// <summary>
    /// Interaction logic for PieChartControlMethod.xaml
    /// </summary>
    public partial class PieChartControlMethod : UserControl
    {
        public PieChartControlMethod()
        {
            InitializeComponent();
            
            // drawParams must exist before setDrawingParams writes into it, and
            // setInitialSizeState must run first so selectedSize is Medium when setDrawingParams
            // reads it; the factory then receives those already-sized params.
            drawParams = new DrawingParams();
            setInitialSizeState();
            setDrawingParams();
            initializeMetricPies();
            greenRectangle.Fill = MyBrushes.getGreenBrush();
            yellowRectangle.Fill = MyBrushes.getYellowBrush();
            orangeRectangle.Fill = MyBrushes.getOrangeBrush();
            redRectangle.Fill = MyBrushes.getRedBrush();
        }
        
        private void initializeMetricPies()
        {
            metricsPies = new List<MethodMetricsPie>();
            MetricsPieFactory factory = new MetricsPieFactory(drawParams, this);
            // Builds one pie per value of the enum, in declaration order, so getMetricPie finds
            // any type that the factory returns a pie for.
            foreach (MethodMetricType type in Enum.GetValues<MethodMetricType>())
            {
                metricsPies.Add(factory.getMetricPie(type));
            }
        }

        #region Members
        private DrawingParams drawParams;
        private LableSize selectedSize;
        private List<MethodMetricsPie> metricsPies;
        /// <summary>
        /// Null until showPie runs, which is what makes redraw a no-op before the first show.
        /// </summary>
        private List<PieShape> currentPieList;
        private MethodMetricType currentMetricType;
        /// <summary>
        /// Holds the same list reference given to populate, so changes the caller makes to that
        /// list later are seen by resetButton_Click.
        /// </summary>
        private List<MethodMetricsItem> metricsItemList;
        private MethodMetricsPie currentMetricPie;
        public delegate void InvokeQuery(Query q);
        /// <summary>
        /// Left null means callInvokeQuery does nothing.
        /// </summary>
        public InvokeQuery queryDelegate { get; set; }
        #endregion

        #region Initialization

        /// <summary>
        /// Each size puts the centre 20 units past the radius, so the pie has a 20-unit margin on
        /// each side; for example, Medium gives radius 125 and centre 125 + 20 = 145. A value
        /// outside the three sizes leaves the previous params unchanged.
        /// </summary>
        private void setDrawingParams()
        {
            if (selectedSize.Equals(LableSize.Small))
            {
                drawParams.CenterX = 120;
                drawParams.CenterY = 120;
                drawParams.Radius = 100;
            }
            if (selectedSize.Equals(LableSize.Medium))
            {
                drawParams.CenterX = 145;
                drawParams.CenterY = 145;
                drawParams.Radius = 125;
            }
            if (selectedSize.Equals(LableSize.Large))
            {
                drawParams.CenterX = 170;
                drawParams.CenterY =170;
                drawParams.Radius = 150;
            }
        }

        private void setInitialSizeState()
        {
            selectedSize = LableSize.Medium;
            setLabelColors();
        }
        #endregion
       
        #region Actions
        private void setLabelColors()
        {
            // The selected size label is black and the other two are gray; the MouseLeave handlers
            // call this to undo the SkyBlue hover colour set by the MouseMove handlers.
            if (selectedSize.Equals(LableSize.Small))
            {
                smallLabel.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
            }
            else
            {
                smallLabel.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Gray);
            }
            if (selectedSize.Equals(LableSize.Medium))
            {
                MediumLabel.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
            }
            else
            {
                MediumLabel.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Gray);
            }
            if (selectedSize.Equals(LableSize.Large))
            {
                LargeLabel.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
            }
            else
            {
                LargeLabel.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Gray);
            }
        }

        private void smallLabel_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Order matters here: the colours and params read selectedSize, and redraw copies the
            // new params onto the shapes.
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
        /// The existing shapes are resized in place, and show, whose showPie clears the grid first,
        /// adds them again. This does nothing until show has run at least once, because
        /// currentPieList is null until it has.
        /// </summary>
        private void redraw()
        {
            if (currentPieList == null) return;
            foreach (PieShape p in currentPieList)
            {
                // Copies the values into every existing shape, so a size change does not have to
                // rebuild the slices.
                p.CentreX = drawParams.CenterX;
                p.CentreY = drawParams.CenterY;
                p.Radius = drawParams.Radius;
            }
            show(currentMetricType);
        }

        private void MediumLabel_MouseLeave(object sender, MouseEventArgs e)
        {
            setLabelColors();
        }

        private void smallLabel_MouseMove(object sender, MouseEventArgs e)
        {
            smallLabel.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.SkyBlue);
        }

        private void smallLabel_MouseLeave(object sender, MouseEventArgs e)
        {
            setLabelColors();
        }

        private void MediumLabel_MouseMove(object sender, MouseEventArgs e)
        {
            MediumLabel.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.SkyBlue);
        }

        private void LargeLabel_MouseMove(object sender, MouseEventArgs e)
        {
            LargeLabel.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.SkyBlue);
        }

        private void LargeLabel_MouseLeave(object sender, MouseEventArgs e)
        {
            setLabelColors();
        }
        #endregion

        public void populate(List<MethodMetricsItem> metricsList)
        {
            // Every item is fed to every pie, so each metric type tallies the same set of methods.
            this.metricsItemList = metricsList;
            foreach (MethodMetricsItem metricsItem in metricsList)
            {
                foreach (MethodMetricsPie mp in metricsPies)
                {
                    mp.populate(metricsItem);
                }
            }
        }

        public void prepare()
        {
            // resetButton_Click uses the same order, populate followed by prepare, before anything
            // is drawn.
            foreach (MethodMetricsPie mp in metricsPies)
            {
                mp.prepare();
            }
        }

        public void show(MethodMetricType metricType)
        {
            // Stored so redraw can show the same metric again after a size change or a reset.
            currentMetricType = metricType;
            switch (metricType)
            {
                  case MethodMetricType.LOC :
                      showPie("LOC - Lines of Code", metricType);
                      // Setting IsChecked to true on a radio that is not checked yet raises its
                      // Checked event, so Radio_Checked runs. It calls show again for the same
                      // type and then sends a show-all query. A radio that is already checked
                      // raises nothing.
                      locRadio.IsChecked = true;
                      break;
                  case MethodMetricType.CC:
                      showPie("CC - Cylomatic Complexity", metricType);
                      ccRadio.IsChecked = true;
                      break;
                  case MethodMetricType.PC:
                      showPie("PC - Parameter Count", metricType);
                      pcRadio.IsChecked = true;
                      break;
                  default :
                      break;
            }
        }

        private void showPie(string metricText, MethodMetricType metricType)
        {
            this.MetricNameText.Text = metricText;
            // Uses the first pie whose metricType equals the requested type.
            currentMetricPie = getMetricPie(metricType);
            this.currentPieList = currentMetricPie.getPieList();
            // The previous metric's slices, or these same ones when show runs again, are removed
            // first.
            this.MetricPieGrid.Children.Clear();
            foreach (PieShape p in currentPieList)
            {
                this.MetricPieGrid.Children.Add(p);
            }
            // The four legend counts come from the pie that is shown, so they change with the
            // selected metric.
            this.greenTextBlock.Text = currentMetricPie.greenCount.ToString();
            this.yellowTextBlock.Text = currentMetricPie.yellowCount.ToString();
            this.orangeTextBlock.Text = currentMetricPie.orangeCount.ToString();
            this.redTextBlock.Text = currentMetricPie.redCount.ToString();
            setSliders(currentMetricPie);
        }
        
        private void setSliders(MetricsPie metricPie)
        {
            // Each Value assignment can raise the ValueChanged handlers below, which keep green ≤
            // yellow ≤ orange. If a pie's stored values break that order, the sliders will show
            // adjusted positions and not the stored ones.
            this.greenSlider.Minimum = metricPie.greenMin;
            this.greenSlider.Maximum = metricPie.greenMax;
            this.greenSlider.Value = metricPie.greenCurrent;
            // All three sliders share the pie's single tickFrequency.
            this.greenSlider.TickFrequency = metricPie.tickFrequency;
            this.yellowSlider.Minimum = metricPie.yellowMin;
            this.yellowSlider.Maximum = metricPie.yellowMax;
            this.yellowSlider.Value = metricPie.yellowCurrent;
            this.yellowSlider.TickFrequency = metricPie.tickFrequency;
            this.orangeSlider.Minimum = metricPie.orangeMin;
            this.orangeSlider.Maximum = metricPie.orangeMax;
            this.orangeSlider.Value = metricPie.orangeCurrent;
            this.orangeSlider.TickFrequency = metricPie.tickFrequency;
        }

        private MethodMetricsPie getMetricPie(MethodMetricType metricType)
        {
            // Linear search over the pies built in the constructor; it returns null when no pie
            // has the requested type.
            foreach (MethodMetricsPie mp in metricsPies)
            {
                if (mp.metricType.Equals(metricType))
                {
                    return mp;
                }
            }
            return null;
        }

        /// <summary>
        /// Internal so other classes in this assembly can raise queries through this control; the
        /// factory is given this control when it builds the pies.
        /// </summary>
        internal void callInvokeQuery(Query query)
        {
            if (queryDelegate != null)
            {
                queryDelegate(query);
            }
        }

        private void greenSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            double newValue = e.NewValue;
            // Raising green above yellow pushes yellow up to the same value. For example, green 50
            // with yellow 40 sets yellow to 50, and yellow's own handler then pushes orange up if
            // it is below 50.
            if (newValue > yellowSlider.Value)
            {
                yellowSlider.Value = newValue;
            }
        }        
        
        private void yellowSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            double newValue = e.NewValue;
            // yellow is clamped from both sides. Going below green drags green down, and going
            // above orange drags orange up, so the cascade keeps all three ordered.
            if (newValue < greenSlider.Value)
            {
                greenSlider.Value = newValue;
            }
            if (newValue > orangeSlider.Value)
            {
                orangeSlider.Value = newValue;
            }
        }
        
        private void orangeSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            double newValue = e.NewValue;
            // Lowering orange below yellow drags yellow down, and that can in turn drag green down
            // through yellow's handler.
            if (newValue < yellowSlider.Value)
            {
                yellowSlider.Value = newValue;
            }
        }

        /// <summary>
        /// Only the metric shown is recounted, using the slider positions as its thresholds. These
        /// are assigned after reset so that the slider values are the ones kept. Items are then
        /// re-fed from the list stored by populate, so nothing happens before populate and show.
        /// </summary>
        private void resetButton_Click(object sender, RoutedEventArgs e)
        {
            if (currentMetricPie == null || metricsItemList == null) return;
            currentMetricPie.reset();
            // Reading the slider values here relies on the ValueChanged handlers having already
            // kept them in ascending order.
            currentMetricPie.greenCurrent = greenSlider.Value;
            currentMetricPie.yellowCurrent = yellowSlider.Value;
            currentMetricPie.orangeCurrent = orangeSlider.Value;
            foreach (MethodMetricsItem metricsItem in metricsItemList)
            {
                // Only the current pie is re-fed. The other metric types keep the counts from the
                // last populate and prepare.
                currentMetricPie.populate(metricsItem);
            }
            currentMetricPie.prepare();
            redraw();
        }

        private void Radio_Checked(object sender, RoutedEventArgs e)
        {
            // The three checks are separate ifs and not else-ifs, so every radio that reports
            // checked gets shown, and the last one shown stays on screen.
            if (locRadio.IsChecked == true)
            {
                show(MethodMetricType.LOC);
            }
            if (ccRadio.IsChecked == true)
            {
                show(MethodMetricType.CC);
            }
            if (pcRadio.IsChecked == true)
            {
                show(MethodMetricType.PC);
            }
            // Runs on every Checked event, including those raised when show is called from
            // outside, so changing the metric also sends a show-all query.
            showAllGridRows();
        }

        private void showAllGridRows()
        {
            // The query has only isShowAll set, and it reaches a caller only when queryDelegate
            // has been assigned.
            Query query = new Query();
            query.isShowAll = true;
            callInvokeQuery(query);
        }
    }
}
