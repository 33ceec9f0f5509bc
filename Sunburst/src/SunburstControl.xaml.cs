/*
 * Shows a WPF control that sorts smell items into four principle pies, draws them as a sunburst,
 * and lets the user pick one of three sizes. Callers add items with addSmell, then call prepare to
 * compute angles and build the DonutPie list, then call show to put the shapes and counts on
 * sunburstGrid. The size labels change drawParams and redraw the same shapes without recomputing
 * angles. The show and hide rectangle methods fill a panel entry for each ring level, and
 * callInvokeQuery passes a Query on to whatever delegate the host has set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;

namespace Sunburst
{
    /// <summary>
    /// Interaction logic for SunburstControl.xaml
    /// </summary>
    public partial class SunburstControl : UserControl
    {
        /// <summary>
        /// This text is placed in the middle of the rings by showCenterText and is set once, in the
        /// constructor.
        /// </summary>
        private string centerText;
        /// <summary>
        /// These are the four top-level slices, and the order in which prepare handles them fixes
        /// their order of angles around the circle.
        /// </summary>
        private PrinciplePie abstractionPie, encapsulationPie, modularizationPie, hierarchyPie;

        /// <summary>
        /// Built by prepare and reused by show and redraw, so it holds nothing until prepare has
        /// run.
        /// </summary>
        private List<DonutPie> donutPieList;
        private LableSize selectedSize;
        /// <summary>
        /// Geometry handed to every pie, which reads it when building DonutPie shapes.
        /// </summary>
        private DrawingParams drawParams;
        public delegate void InvokeQuery(Query q); // these events are for addin to send queries when we select something
        /// <summary>
        /// Set by the host. callInvokeQuery does nothing while this is null.
        /// </summary>
        public InvokeQuery queryDelegate { get; set; }

        public SunburstControl()
        {
            InitializeComponent();

            drawParams = new DrawingParams(); // make some initialization

            // The size state must be set before setDrawingParams, which reads selectedSize to pick
            // the geometry.
            setInitialSizeState();
            setDrawingParams();

            /* init the piece for each principle, just as container for smells */
            centerText = "Design Smells";
            // Each text must contain the principle name so that PrinciplePie.getPieType yields
            // ABS, ENC, MOD or HIE.
            this.abstractionPie = new PrinciplePie("Abstraction Smells", drawParams, this);
            this.encapsulationPie = new PrinciplePie("Encapsulation Smells", drawParams, this);
            this.modularizationPie = new PrinciplePie("Modularization Smells", drawParams, this);
            this.hierarchyPie = new PrinciplePie("Hierarchy Smells", drawParams, this);

            //About the legend colours 
            abCountRectangle.Fill = Brushes.getAbstractionBrush(1);
            enCountRectangle.Fill = Brushes.getEncapsulationBrush(1);
            moCountRectangle.Fill = Brushes.getModularizationBrush(1);
            hiCountRectangle.Fill = Brushes.getHierarchyBrush(1);
        }

        /// <summary>
        /// In each of the three sizes the grid is twice the centre coordinate, so the rings sit in
        /// the middle of the grid.
        /// </summary>
        private void setDrawingParams()
        {
            if (this.selectedSize.Equals(LableSize.Small))
            {
                this.drawParams.CenterX = 150;
                this.drawParams.CenterY = 150;
                this.drawParams.Radius = 70;
                this.drawParams.DonutWidth = 20;
                this.sunburstGrid.Width = 300;
                this.sunburstGrid.Height = 300;
            }

            if (this.selectedSize.Equals(LableSize.Medium))
            {
                this.drawParams.CenterX = 180;
                this.drawParams.CenterY = 180;
                this.drawParams.Radius = 80;
                this.drawParams.DonutWidth = 25;
                this.sunburstGrid.Width = 360;
                this.sunburstGrid.Height = 360;
            }

            if (this.selectedSize.Equals(LableSize.Large))
            {
                this.drawParams.CenterX = 210;
                this.drawParams.CenterY = 210;
                this.drawParams.Radius = 90;
                this.drawParams.DonutWidth = 30;
                this.sunburstGrid.Width = 420;
                this.sunburstGrid.Height = 420;
            }
        }

        private void setInitialSizeState()
        {
            this.selectedSize = LableSize.Small;
            setLabelColors();
        }

        /// <summary>
        /// Also called on mouse leave and after each size click. It replaces the SkyBlue hover
        /// colour with black for the selected size and gray for the others.
        /// </summary>
        private void setLabelColors()
        {
            /* Highlight the label of the selected size */

            if (this.selectedSize.Equals(LableSize.Small))
                this.smallLabel.Foreground = new SolidColorBrush(Colors.Black);
            else
                this.smallLabel.Foreground = new SolidColorBrush(Colors.Gray);

            if (this.selectedSize.Equals(LableSize.Medium))
                this.MediumLabel.Foreground = new SolidColorBrush(Colors.Black);
            else
                this.MediumLabel.Foreground = new SolidColorBrush(Colors.Gray);

            if (this.selectedSize.Equals(LableSize.Large))
                this.LargeLabel.Foreground = new SolidColorBrush(Colors.Black);
            else
                this.LargeLabel.Foreground = new SolidColorBrush(Colors.Gray);
        }

        /// <summary>
        /// An item goes to every pie whose principle name appears in its smell name. If no name
        /// matches, the item is not counted anywhere.
        /// </summary>
        public void addSmell(SmellItem item)
        {
            /* called by other objects to add a smell to the matching principle pie */
            if (item.smellName.Contains("Abstraction"))
                abstractionPie.addSmell(item);
            if (item.smellName.Contains("Encapsulation"))
                encapsulationPie.addSmell(item);
            if (item.smellName.Contains("Modularization"))
                modularizationPie.addSmell(item);
            if (item.smellName.Contains("Hierarchy"))
                hierarchyPie.addSmell(item);
        }

        /// <summary>
        /// Must run after all addSmell calls and before show or redraw, because show walks
        /// donutPieList and every angle depends on the total.
        /// </summary>
        public void prepare()
        {
            /* after addSmell called, and data is stored then calculate angle and donutRadius */
            int totalCount = this.getTotalCount();
            double startAngle = 0, endAngle = 0;

            // Each pie starts where the previous one ended. Counts 2, 1, 0 and 1 of a total 4 give
            // 0–180, 180–270, an empty slice at 270, and 270–360.
            endAngle = this.abstractionPie.prepare(totalCount, startAngle);
            endAngle = this.encapsulationPie.prepare(totalCount, endAngle);
            endAngle = this.modularizationPie.prepare(totalCount, endAngle);
            endAngle = this.hierarchyPie.prepare(totalCount, endAngle);

            /* init list for donutPies */
            donutPieList = new List<DonutPie>();
            // Each call appends to the same list and returns it, so the shapes come out principle
            // by principle, each followed by its descendants.
            donutPieList = this.abstractionPie.getDonutPieList(donutPieList);
            donutPieList = this.encapsulationPie.getDonutPieList(donutPieList);
            donutPieList = this.modularizationPie.getDonutPieList(donutPieList);
            donutPieList = this.hierarchyPie.getDonutPieList(donutPieList);
        }

        /// <summary>
        /// This total is the denominator for the principle shares and is 0 when nothing was added.
        /// </summary>
        private int getTotalCount()
        {
            /* sum of all four pie's count*/
            return (this.abstractionPie.count +
                this.encapsulationPie.count +
                this.modularizationPie.count +
                this.hierarchyPie.count);
        }

        /// <summary>
        /// Adds to the grid without clearing it. redraw clears the grid first and then calls this.
        /// </summary>
        public void show()
        {
            /* add all the components to the sunburstGrid */
            showCenterText();

            foreach (DonutPie donutPie in donutPieList)
            {
                this.sunburstGrid.Children.Add(donutPie);
            }

            this.abCountTextBlock.Text = this.abstractionPie.count.ToString();
            this.enCountTextBlock.Text = this.encapsulationPie.count.ToString();
            this.moCountTextBlock.Text = this.modularizationPie.count.ToString();
            this.hiCountTextBlock.Text = this.hierarchyPie.count.ToString();
        }

        private void showCenterText()
        {
            /* show the center text inside the sunburst */
            TextBlock tb = new TextBlock();
            tb.Text = this.centerText;
            // Text size and position scale with the radius. At the small size (radius 70, centre
            // 150) the font is 20 and the margin is 90 and 140. At the large size (radius 90) the
            // font is 24.
            tb.FontSize = 20 + ((this.drawParams.Radius - 70) / 5);
            tb.Margin = new Thickness(drawParams.CenterX - 60 - ((this.drawParams.Radius - 70) / 3),
                drawParams.CenterY - 10 - ((this.drawParams.Radius - 70) / 3), 0, 0);
            this.sunburstGrid.Children.Add(tb);
        }

        /// <summary>
        /// All three size label handlers follow one pattern: set the size, restore the label
        /// colours, apply the geometry, then redraw.
        /// </summary>
        private void smallLabel_MouseUp(object sender, MouseButtonEventArgs e)
        {
            /* Handling mouse up event */
            this.selectedSize = LableSize.Small;
            setLabelColors();
            setDrawingParams();
            redraw();
        }

        /// <summary>
        /// Sets the hover colour. The matching MouseLeave handler restores the normal colour
        /// through setLabelColors.
        /// </summary>
        private void smallLabel_MouseMove(object sender, MouseEventArgs e)
        {
            /* Handling mouse event */
            this.smallLabel.Foreground = new SolidColorBrush(Colors.SkyBlue);
        }

        private void MediumLabel_MouseUp(object sender, MouseButtonEventArgs e)
        {
            /* Go medium */
            this.selectedSize = LableSize.Medium;
            setLabelColors();
            setDrawingParams();
            redraw();
        }

        /// <summary>
        /// Only geometry changes here. Angles, fills and ring levels stay as prepare set them, so
        /// prepare must have run first.
        /// </summary>
        private void redraw()
        {
            /* redraw to the set size */
            foreach (DonutPie donutPie in donutPieList)
            {
                donutPie.CentreX = drawParams.CenterX;
                donutPie.CentreY = drawParams.CenterY;
                // Uses the same radius rule as the pies, recomputed from the ring level stored on
                // each shape.
                donutPie.Radius = drawParams.Radius + (drawParams.DonutWidth * donutPie.RingLevel);
                donutPie.DonutWidth = drawParams.DonutWidth;
            }
            // Clearing first stops the old shapes and centre text from staying beside the new
            // ones. show then recreates the centre text at the new size.
            this.sunburstGrid.Children.Clear();
            this.show();
        }

        private void MediumLabel_MouseMove(object sender, MouseEventArgs e)
        {
            /* Medium Label */
            this.MediumLabel.Foreground = new SolidColorBrush(Colors.SkyBlue);
        }

        private void LargeLabel_MouseUp(object sender, MouseButtonEventArgs e)
        {
            /* Handling Large Label */
            this.selectedSize = LableSize.Large;
            setLabelColors();
            setDrawingParams();
            redraw();
        }

        private void LargeLabel_MouseMove(object sender, MouseEventArgs e)
        {
            /* Handling large event */
            this.LargeLabel.Foreground = new SolidColorBrush(Colors.SkyBlue);
        }

        private void smallLabel_MouseLeave(object sender, MouseEventArgs e)
        {
            /* Mouse Event */
            setLabelColors();
        }

        private void MediumLabel_MouseLeave(object sender, MouseEventArgs e)
        {
            /* handling mouse event */
            setLabelColors();
        }

        private void LargeLabel_MouseLeave(object sender, MouseEventArgs e)
        {
            /* Handling mouse for large */
            setLabelColors();
        }

        /// <summary>
        /// Shows the principle entry in the panel. The level passed to getBrush matches ring level
        /// 1.
        /// </summary>
        internal void showPrincipleRectangle(string text, PieType pieType)
        {
            this.principleRectangle.Visibility = Visibility.Visible;
            this.principleRectangle.Fill = getBrush(pieType, 1);
            this.principleText.Visibility = Visibility.Visible;
            this.principleText.Text = text;
        }

        /// <summary>
        /// Levels 1 to 4 follow the ring levels. Any type other than ABS, ENC or MOD, including the
        /// implementation smell types, gets the hierarchy brush.
        /// </summary>
        private Brush getBrush(PieType pieType, int level)
        {
             if (pieType.Equals(PieType.ABS))
                    return Brushes.getAbstractionBrush(level);
             else if(pieType.Equals(PieType.ENC))
                    return Brushes.getEncapsulationBrush(level);
             else if(pieType.Equals(PieType.MOD))
                    return Brushes.getModularizationBrush(level);
             else 
                    return Brushes.getHierarchyBrush(level);
        }

        internal void hidePrincipleRectangle()
        {
            this.principleRectangle.Visibility = Visibility.Collapsed;
            this.principleText.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Uses level 2, the brush shade of the smell ring.
        /// </summary>
        internal void showSmellRectangle(string text, PieType pieType)
        {
            /* handling event of selection */
            this.smellRectangle.Visibility = Visibility.Visible;
            this.smellRectangle.Fill = getBrush(pieType, 2);
            this.smellText.Visibility = Visibility.Visible;
            this.smellText.Text = text;
        }

        internal void hideSmellRectangle()
        {
            this.smellRectangle.Visibility = Visibility.Collapsed;
            this.smellText.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Uses level 3, the brush shade of the third ring.
        /// </summary>
        internal void showNamespaceRectangle(string text, PieType pieType)
        {
            /* handling event of namespace selection */
            this.nsRectangle.Visibility = Visibility.Visible;
            this.nsRectangle.Fill = getBrush(pieType, 3);
            this.nsText.Visibility = Visibility.Visible;
            this.nsText.Text = text;
        }

        internal void hideNamespaceRectangle()
        {
            /* hiding the namespace selection */
            this.nsRectangle.Visibility = Visibility.Collapsed;
            this.nsText.Visibility = Visibility.Collapsed;
        }

        internal void hideTypeRectangle()
        {
            this.typeRectangle.Visibility = Visibility.Collapsed;
            this.typeText.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Uses level 4, the brush shade of the fourth ring.
        /// </summary>
        internal void showTypeRectangle(string text, PieType pieType)
        {
            this.typeRectangle.Visibility = Visibility.Visible;
            this.typeRectangle.Fill = getBrush(pieType,4);
            this.typeText.Visibility = Visibility.Visible;
            this.typeText.Text = text;
        }

        /// <summary>
        /// Passes a query on to the host. Without a delegate the query is dropped.
        /// </summary>
        internal void callInvokeQuery(Query query)
        {
            if (this.queryDelegate != null)
                this.queryDelegate(query);
        }
    }
}
