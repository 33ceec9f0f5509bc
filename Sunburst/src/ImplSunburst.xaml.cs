/*
 * Hosts the implementation-smell sunburst: eleven PrinciplePie segments, one per smell name,
 * collect SmellItems, receive angle ranges, and become DonutPie shapes drawn in sunburstGrid
 * around a centre caption. The expected order is addSmell for every item, then prepare to compute
 * angles and build donutPieList, then show. Picking a size label afterwards rewrites the shared
 * DrawingParams and redraws the existing pies. The show/hide rectangle methods fill the detail
 * boxes beside the chart, and callInvokeQuery passes a Query to whatever delegate the host has
 * set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Diagnostics;


namespace Sunburst
{
    /// <summary>
    /// Interaction logic for ImplSunburst.xaml
    /// </summary>
    public partial class ImplSunburst : UserControl
    {
        /// <summary>
        /// Callback the host assigns to receive Query objects raised from the chart; while it is
        /// null, queries are dropped.
        /// </summary>
        public delegate void InvokeQuery(Query q);
        public InvokeQuery queryDelegate { get; set; }

        /// <summary>
        /// The call order in prepare, not this declaration order, fixes the sequence of segments
        /// around the ring.
        /// </summary>
        PrinciplePie lmPie;
        PrinciplePie cmPie;
        PrinciplePie lplPie;
        PrinciplePie liPie;
        PrinciplePie lsPie;
        PrinciplePie ccPie;
        PrinciplePie vmcPie;
        PrinciplePie ecbPie;
        PrinciplePie mnPie;
        PrinciplePie dcPie;
        PrinciplePie mdPie;

        /// <summary>
        /// Current size preset; setDrawingParams reads it, and setLabelColors uses it to decide
        /// which label is black.
        /// </summary>
        LableSize selectedSize;

        /// <summary>
        /// A single geometry object, handed to every segment and rewritten in place by
        /// setDrawingParams.
        /// </summary>
        DrawingParams drawParams;
        /// <summary>
        /// Null until prepare runs, so redraw and show must not be called before it.
        /// </summary>
        List<DonutPie> donutPieList;

        String centerText;

        public ImplSunburst()
        {
            // InitializeComponent must come first because the next calls touch the three size
            // labels and sunburstGrid.
            InitializeComponent();
            // Created before the pies so that they all receive this same instance, then filled
            // with the Small preset by setDrawingParams.
            drawParams = new DrawingParams();
            setInitialSizeState();
            setDrawingParams();
            centerText = "Impl. Smells";

            lmPie = new PrinciplePie("Long Method", drawParams, this);
            cmPie = new PrinciplePie("Complex Method", drawParams, this);
            lplPie = new PrinciplePie("Long Parameter List", drawParams, this);
            liPie = new PrinciplePie("Long Identifier", drawParams, this);
            lsPie = new PrinciplePie("Long Statement", drawParams, this);
            ccPie = new PrinciplePie("Complex Conditional", drawParams, this);
            vmcPie = new PrinciplePie("Virtual Method Call from Constructor", drawParams, this);
            ecbPie = new PrinciplePie("Empty Catch Block", drawParams, this);
            mnPie = new PrinciplePie("Magic Number", drawParams, this);
            dcPie = new PrinciplePie("Duplicate Code", drawParams, this);
            mdPie = new PrinciplePie("Missing Default", drawParams, this);


            // Legend swatches use the same grouping as getBrush: LM, LS and MN are abstraction;
            // CM, CC and DC are encapsulation; LPL, VMC and MD are modularization. LI and ECB,
            // which are in no group, get the hierarchy colours.
            lmCountRectangle.Fill = Brushes.getAbstractionBrush(1);
            cmCountRectangle.Fill = Brushes.getEncapsulationBrush(1);
            lplCountRectangle.Fill = Brushes.getModularizationBrush(1);
            liCountRectangle.Fill = Brushes.getHierarchyBrush(1);
            lsCountRectangle.Fill = Brushes.getAbstractionBrush(1);
            ccCountRectangle.Fill = Brushes.getEncapsulationBrush(1);
            vmcCountRectangle.Fill = Brushes.getModularizationBrush(1);
            ecbCountRectangle.Fill = Brushes.getHierarchyBrush(1);
            mnCountRectangle.Fill = Brushes.getAbstractionBrush(1);
            dcCountRectangle.Fill = Brushes.getEncapsulationBrush(1);
            mdCountRectangle.Fill = Brushes.getModularizationBrush(1);
        }

        private void setInitialSizeState()
        {
            selectedSize = LableSize.Small;
            setLabelColors();
        }
 
        /// <summary>
        /// Routes by exact, case-sensitive match on smellName; a name matching none of the eleven
        /// strings is ignored, and a null smellName throws. The strings repeat the values in
        /// SmellConstants. Items added after prepare are not drawn until prepare runs again.
        /// </summary>
        public void addSmell(SmellItem item)
        {
            if (item.smellName.Equals("Complex Conditional"))
            {
                ccPie.addSmell(item);
            }
            if (item.smellName.Equals("Complex Method"))
            {
                cmPie.addSmell(item);
            }
            if (item.smellName.Equals("Duplicate Code"))
            {
                dcPie.addSmell(item);
            }
            if (item.smellName.Equals("Empty Catch Block"))
            {
                ecbPie.addSmell(item);
            }
            if (item.smellName.Equals("Long Identifier"))
            {
                liPie.addSmell(item);
            }
            if (item.smellName.Equals("Long Method"))
            {
                lmPie.addSmell(item);
            }
            if (item.smellName.Equals("Long Parameter List"))
            {
                lplPie.addSmell(item);
            }
            if (item.smellName.Equals("Long Statement"))
            {
                lsPie.addSmell(item);
            }
            if (item.smellName.Equals("Missing Default"))
            {
                mdPie.addSmell(item);
            }
            if (item.smellName.Equals("Magic Number"))
            {
                mnPie.addSmell(item);
            }
            if (item.smellName.Equals("Virtual Method Call from Constructor"))
            {
                vmcPie.addSmell(item);
            }
        }

        /// <summary>
        /// Leaving any label undoes the SkyBlue hover colour by reapplying the selected and
        /// unselected colours.
        /// </summary>
        private void smallLabel_MouseLeave(object sender, MouseEventArgs e)
        {
            setLabelColors();
        }

        private void MediumLabel_MouseLeave(object sender, MouseEventArgs e)
        {
            setLabelColors();
        }

        private void LargeLabel_MouseLeave(object sender, MouseEventArgs e)
        {
            setLabelColors();
        }

        /// <summary>
        /// The selected preset's label is black and the other two are gray; this is reapplied after
        /// every selection change and on mouse leave.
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
        /// selectedSize must be set first because setLabelColors and setDrawingParams both read it;
        /// redraw then applies the new geometry.
        /// </summary>
        private void smallLabel_MouseUp(object sender, MouseButtonEventArgs e)
        {
            selectedSize = LableSize.Small;
            setLabelColors();
            setDrawingParams();
            redraw();
        }

        private void smallLabel_MouseMove(object sender, MouseEventArgs e)
        {
            smallLabel.Foreground = new SolidColorBrush(Colors.SkyBlue);
        }

        private void MediumLabel_MouseUp(object sender, MouseButtonEventArgs e)
        {
            selectedSize = LableSize.Medium;
            setLabelColors();
            setDrawingParams();
            redraw();
        }

        /// <summary>
        /// Only centre, radius and width are recomputed from the new preset; angles, fills and ring
        /// levels stay as prepare set them. The grid is cleared first because show adds the same
        /// DonutPie elements again, and WPF will not add an element that already has a parent.
        /// </summary>
        private void redraw()
        {
            foreach (DonutPie pie in donutPieList)
            {
                pie.CentreX = drawParams.CenterX;
                pie.CentreY = drawParams.CenterY;
                pie.Radius = drawParams.Radius + drawParams.DonutWidth * pie.RingLevel;
                pie.DonutWidth = drawParams.DonutWidth;
            }

            sunburstGrid.Children.Clear();
            show();
        }

        /// <summary>
        /// Adds a new centre caption and every DonutPie to the grid, then writes each segment's
        /// count into its legend text block.
        /// </summary>
        public void show()
        {
            showCenterText();

            foreach (DonutPie pie in donutPieList)
            {
                sunburstGrid.Children.Add(pie);
            }
            lmCountTextBlock.Text = lmPie.count.ToString();
            cmCountTextBlock.Text = cmPie.count.ToString();
            lplCountTextBlock.Text = lplPie.count.ToString();
            liCountTextBlock.Text = liPie.count.ToString();
            lsCountTextBlock.Text = lsPie.count.ToString();
            ccCountTextBlock.Text = ccPie.count.ToString();
            vmcCountTextBlock.Text = vmcPie.count.ToString();
            ecbCountTextBlock.Text = ecbPie.count.ToString();
            mnCountTextBlock.Text = mnPie.count.ToString();
            dcCountTextBlock.Text = dcPie.count.ToString();
            mdCountTextBlock.Text = mdPie.count.ToString();
        }

        /// <summary>
        /// The caption scales with the preset: font size is 20 + (Radius - 70) / 5, which gives 20
        /// for Small and 24 for Large (20 / 5 = 4). The margins shift up and left by (Radius - 70)
        /// / 3, so for Small the caption starts at 150 - 60 = 90 across and 150 - 10 = 140 down.
        /// </summary>
        private void showCenterText()
        {
            TextBlock centerTextBlock = new TextBlock();
            centerTextBlock.Text = centerText;
            centerTextBlock.FontSize = 20 + (drawParams.Radius - 70) / 5;
            centerTextBlock.Margin = new Thickness(drawParams.CenterX - 60 - (drawParams.Radius - 70) / 3, drawParams.CenterY - 10 - (drawParams.Radius - 70) / 3, 0, 0);
            sunburstGrid.Children.Add(centerTextBlock);
        }

        private void MediumLabel_MouseMove(object sender, MouseEventArgs e)
        {
            MediumLabel.Foreground = new SolidColorBrush(Colors.SkyBlue);
        }

        private void LargeLabel_MouseUp(object sender, MouseButtonEventArgs e)
        {
            selectedSize = LableSize.Large;
            setLabelColors();
            setDrawingParams();
            redraw();
        }

        private void LargeLabel_MouseMove(object sender, MouseEventArgs e)
        {
            LargeLabel.Foreground = new SolidColorBrush(Colors.SkyBlue);
        }


        /// <summary>
        /// There are three fixed presets. In each one, the grid side is twice the centre
        /// coordinate, and Radius + 4 * DonutWidth (the ring-4 value) equals the centre coordinate:
        /// 70 + 80 = 150, 80 + 100 = 180, 90 + 120 = 210. Any other size leaves the previous values
        /// in place.
        /// </summary>
        private void setDrawingParams()
        {
            if (selectedSize.Equals(LableSize.Small))
            {
                drawParams.CenterX = 150;
                drawParams.CenterY = 150;
                drawParams.Radius = 70;
                drawParams.DonutWidth = 20;
                sunburstGrid.Width = 300;
                sunburstGrid.Height = 300;
            }
            if (selectedSize.Equals(LableSize.Medium))
            {
                drawParams.CenterX = 180;
                drawParams.CenterY = 180;
                drawParams.Radius = 80;
                drawParams.DonutWidth = 25;
                sunburstGrid.Width = 360;
                sunburstGrid.Height = 360;
            }
            if (selectedSize.Equals(LableSize.Large))
            {
                drawParams.CenterX = 210;
                drawParams.CenterY = 210;
                drawParams.Radius = 90;
                drawParams.DonutWidth = 30;
                sunburstGrid.Width = 420;
                sunburstGrid.Height = 420;
            }
        }

        public void prepare()
        {
            // The total is taken once so that every segment scales its share against the same
            // figure.
            int totalSmell = getTotalCount();
            // Each PrinciplePie.prepare gets the total and a start angle, and returns the value
            // passed as the next segment's start; startAngle and endAngle simply alternate as
            // holders. The order LM, CM, LPL, LI, LS, CC, VMC, ECB, MN, DC, MD fixes the sequence
            // around the ring.
            double startAngle = lmPie.prepare(totalSmell, 0);
            double endAngle = cmPie.prepare(totalSmell, startAngle);
            startAngle = lplPie.prepare(totalSmell, endAngle);
            endAngle = liPie.prepare(totalSmell, startAngle);
            startAngle = lsPie.prepare(totalSmell, endAngle);
            endAngle = ccPie.prepare(totalSmell, startAngle);
            startAngle = vmcPie.prepare(totalSmell, endAngle);
            endAngle = ecbPie.prepare(totalSmell, startAngle);
            startAngle = mnPie.prepare(totalSmell, endAngle);
            endAngle = dcPie.prepare(totalSmell, startAngle);
            startAngle = mdPie.prepare(totalSmell, endAngle);

            // A fresh list is built each time, so a repeated prepare replaces the old shapes
            // instead of adding to them. The append order becomes the order in which pies are
            // added to the grid.
            donutPieList = new List<DonutPie>();
            donutPieList = lmPie.getDonutPieList(donutPieList);
            donutPieList = cmPie.getDonutPieList(donutPieList);
            donutPieList = lplPie.getDonutPieList(donutPieList);
            donutPieList = liPie.getDonutPieList(donutPieList);
            donutPieList = lsPie.getDonutPieList(donutPieList);
            donutPieList = ccPie.getDonutPieList(donutPieList);
            donutPieList = vmcPie.getDonutPieList(donutPieList);
            donutPieList = ecbPie.getDonutPieList(donutPieList);
            donutPieList = mnPie.getDonutPieList(donutPieList);
            donutPieList = dcPie.getDonutPieList(donutPieList);
            donutPieList = mdPie.getDonutPieList(donutPieList);
        }

        private int getTotalCount()
        {
            // Sum of the eleven segment counts, which serves as the denominator for every angle
            // share.
            return lmPie.count + cmPie.count + lplPie.count + liPie.count + lsPie.count + ccPie.count + vmcPie.count + ecbPie.count + mnPie.count + dcPie.count + mdPie.count;
        }

        /// <summary>
        /// The show/hide pairs drive the detail boxes. Each show call makes a box visible, fills it
        /// with the family brush at one ring level (1 here, then 2, 3 and 4), and sets its text.
        /// Each hide call sets the box to Hidden, which keeps its layout space.
        /// </summary>
        internal void showPrincipleRectangle(String text, PieType pieType)
        {
            smellRectangle.Visibility = Visibility.Visible;
            smellRectangle.Fill = getBrush(pieType, 1);
            smellText.Visibility = Visibility.Visible;
            smellText.Text = text;
        }

        /// <summary>
        /// Uses the same PieType-to-family grouping as IPie.getBrush, but the caller supplies the
        /// shade level instead of a ring level.
        /// </summary>
        private Brush getBrush(PieType pieType, int level)
        {
            if (pieType.Equals(PieType.ABS) | pieType.Equals(PieType.LM) | pieType.Equals(PieType.LS) | pieType.Equals(PieType.MN))
            {
                return Brushes.getAbstractionBrush(level);
            }
            if (pieType.Equals(PieType.ENC) | pieType.Equals(PieType.CM) | pieType.Equals(PieType.CC) | pieType.Equals(PieType.DC))
            {
                return Brushes.getEncapsulationBrush(level);
            }
            if (pieType.Equals(PieType.MOD) | pieType.Equals(PieType.LPL) | pieType.Equals(PieType.VMC) | pieType.Equals(PieType.MD))
            {
                return Brushes.getModularizationBrush(level);
            }
            return Brushes.getHierarchyBrush(level);
        }

        internal void hidePrincipleRectangle()
        {
            smellRectangle.Visibility = Visibility.Hidden;
            smellText.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Uses the level-2 brush and the nsRectangle/nsText pair.
        /// </summary>
        internal void showSmellRectangle(String text, PieType pieType)
        {
            nsRectangle.Visibility = Visibility.Visible;
            nsRectangle.Fill = getBrush(pieType, 2);
            nsText.Visibility = Visibility.Visible;
            nsText.Text = text;
        }

        internal void hideSmellRectangle()
        {
            nsRectangle.Visibility = Visibility.Hidden;
            nsText.Visibility = Visibility.Hidden;
        }


        /// <summary>
        /// Uses the level-3 brush and the typeRectangle/typeText pair.
        /// </summary>
        internal void showNamespaceRectangle(String text, PieType pieType)
        {
            typeRectangle.Visibility = Visibility.Visible;
            typeRectangle.Fill = getBrush(pieType, 3);
            typeText.Visibility = Visibility.Visible;
            typeText.Text = text;
        }

        internal void hideNamespaceRectangle()
        {
            typeRectangle.Visibility = Visibility.Hidden;
            typeText.Visibility = Visibility.Hidden;
        }

        internal void hideTypeRectangle()
        {
            methodRectangle.Visibility = Visibility.Hidden;
            methodText.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Uses the level-4 brush and the methodRectangle/methodText pair.
        /// </summary>
        internal void showTypeRectangle(string text, PieType pieType)
        {
            methodRectangle.Visibility = Visibility.Visible;
            methodRectangle.Fill = getBrush(pieType, 4);
            methodText.Visibility = Visibility.Visible;
            methodText.Text = text;
        }

        internal void callInvokeQuery(Query query)
        {
            // Does nothing when no host has assigned queryDelegate.
            if (queryDelegate != null)
            {
                queryDelegate(query);
            }
        }
    }

    /// <summary>
    /// Plain carrier passed to queryDelegate; which fields are filled depends on the code that
    /// builds it.
    /// </summary>
    public class Query
    {
        public QueryType queryType
        {
            get;
            set;
        }

        public PieType pieType
        {
            get;
            set;
        }

        public String smellName
        {
            get;
            set;
        }
        public String nsName
        {
            get;
            set;
        }

        public String typeName
        {
            get;
            set;
        }

        public String methodName
        {
            get;
            set;
        }
    }
}
