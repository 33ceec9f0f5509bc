/*
 * Draws a two-level treemap into treeMapGrid. process sorts the groups by their third-count total
 * and gives each a share of the control's Width by Height in proportion to that total, alternating
 * full-width strips and full-height columns. It then does the same for each group's leaves and
 * builds Rectangle shapes into shapeList, which show must then copy into the grid. Each leaf is
 * shaded by where its density falls among five stored limits, and hovering a leaf swaps in a
 * highlight and sends a Query through queryDelegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Resources;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;


namespace TreeMap
{
    /// <summary>
    /// Interaction logic for TreeMapControl.xaml
    /// </summary>
    /// 
    public partial class TreeMapControl : UserControl
    {


        /// <summary>
        /// The groups in the order process last sorted them; this is a new list, not the one passed
        /// in.
        /// </summary>
        List<CompositeEntity> compositeList;
        
        

        /// <summary>
        /// Each group's outline followed by its leaves, so the leaves are added after, and drawn
        /// over, their group; this stays null until process runs.
        /// </summary>
        List<Shape> shapeList;

        public delegate void InvokeQuery(Query q);

        /// <summary>
        /// Receives every hover Query; when it is null, hovering only changes the fill.
        /// </summary>
        public InvokeQuery queryDelegate { get; set; }

        /// <summary>
        /// One field serves all leaves: it holds the fill of the most recently entered leaf, which
        /// is put back when the mouse leaves.
        /// </summary>
        Brush oldBrush;
        Brush highlightBrush;

        /// <summary>
        /// Upper limits of color bands one to five, copied from a Thresholds; densities above
        /// threshold5 get the last brush.
        /// </summary>
        int threshold1;
        int threshold2;
        int threshold3;
        int threshold4;
        int threshold5;

        public List<CompositeEntity> CompositeListProperty
        {
            // Returns the sorted copy made by process, not the list object that was assigned.
            get { return compositeList; }
         
            // Every assignment resets the thresholds to the ALL defaults, then lays out and draws. A
            // binding in markup sets the dependency property, whose callback comes here.
            set {
                // had to do this to set a default value
                // when doing it the correct way (i.e. at
                // definition) didn't work, probably due to
                // the fact that visualizer expansion is
                // late compared to when the default value
                // was set... so that it was useless.
                Thresholds t = new Thresholds();
                t.Threshold1 = Constants.THRESHOLD_ALL_1_VALUE;
                t.Threshold2 = Constants.THRESHOLD_ALL_2_VALUE;
                t.Threshold3 = Constants.THRESHOLD_ALL_3_VALUE;
                t.Threshold4 = Constants.THRESHOLD_ALL_4_VALUE;
                t.Threshold5 = Constants.THRESHOLD_ALL_5_VALUE;
                setCompositeList(value, t);
                show();
            }
        }

        /// <summary>
        /// The default is null, and the callback forwards each new value to the CLR setter. Setting
        /// the CLR property in code does not call SetValue, so this property's stored value can
        /// differ from compositeList.
        /// </summary>
        public static readonly DependencyProperty CompositeListPropertyProperty =
            DependencyProperty.Register("CompositeListProperty", typeof(List<CompositeEntity>), typeof(TreeMapControl), new PropertyMetadata(null,
                (d, e) => ((TreeMapControl)d).CompositeListProperty = (List<CompositeEntity>)e.NewValue));


        public TreeMapControl()
        {
            InitializeComponent();
            compositeList = new List<CompositeEntity>();
            highlightBrush = getBrush("#FF884EA0", "#FFC39BD3");

        }

        /// <summary>
        /// Stores the list and the limits and lays everything out at once, but draws nothing;
        /// callers other than the CompositeListProperty setter must call show afterwards.
        /// </summary>
        public void setCompositeList(List<CompositeEntity> list, Thresholds thresholds)
        {
            compositeList = list;
            threshold1 = thresholds.Threshold1;
            threshold2 = thresholds.Threshold2;
            threshold3 = thresholds.Threshold3;
            threshold4 = thresholds.Threshold4;
            threshold5 = thresholds.Threshold5;
            process();
        }

        /// <summary>
        /// Example: a 100 by 100 control with group totals 50, 30 and 20 (LOC 100). The first group
        /// is a strip 100 wide and 5000/100 = 50 high at (0,0). The second fills the remaining 50
        /// of height and is 3000/50 = 60 wide at (0,50). The third is 2000/40 = 50 high and 40 wide
        /// at (60,50), which uses up the space.
        /// </summary>
        private void process() {
            //firstly, sort by property three count
            compositeList = compositeList.OrderByDescending(o => o.TotalPropertyThreeCount).ToList();
            // Each share is taken against the sum of all group totals, so together the groups
            // cover the whole control.
            int LOC = getTotalLOC();
            bool sizeDependsOnHeight = false;
            double localWidth = this.Width;
            double localHeight = this.Height;
            double localX = 0;
            double localY = 0;
            foreach (CompositeEntity entity in compositeList) {
                // Column step: the height is whatever remains, and the width is the group's area
                // divided by that height. With no total or no height left, the group gets zero
                // width.
                if (sizeDependsOnHeight) {
                    if (LOC > 0 && localHeight > 0)
                    {
                        double area = (entity.TotalPropertyThreeCount / (double)LOC) * (this.Width * this.Height);
                        entity.Width = area / localHeight;
                    }
                    else
                    {
                        entity.Width = 0;
                    }
                    entity.Height = localHeight;
                    entity.X = localX;
                    entity.Y = localY;
                    localX = localX + entity.Width;
                    localWidth = localWidth - entity.Width;

                } else {
                    // Strip step: the width is whatever remains, and the height is the area
                    // divided by it.
                    if (LOC > 0 && localWidth > 0)
                    {
                        double area = (entity.TotalPropertyThreeCount / (double)LOC) * (this.Width * this.Height);
                        entity.Height = area / localWidth;
                    }
                    else
                    {
                        entity.Height = 0;
                    }
                    entity.Width = localWidth;
                    entity.X = localX;
                    entity.Y = localY;
                    localY = localY + entity.Height;
                    localHeight = localHeight - entity.Height;
                    
                }
                // Leaves are placed right after their group, so processLeaves sees the group's
                // final rectangle.
                processLeaves(entity);
                sizeDependsOnHeight = !sizeDependsOnHeight;
            }
            printShapes(compositeList);
            //create system.windows.shapes
            shapeList = new List<Shape>();
            foreach (CompositeEntity composite in compositeList) {
                Shape rectangle = new Rectangle();
                // Math.Abs turns any negative computed size positive, since a WPF element rejects
                // a negative Width or Height.
                rectangle.Height = Math.Abs(composite.Height);
                rectangle.Width = Math.Abs(composite.Width);
                rectangle.Margin = new Thickness(composite.X, composite.Y, 0, 0);
                var converter = new System.Windows.Media.BrushConverter();
                rectangle.Stroke = converter.ConvertFromString(Constants.BRUSH5) as Brush;
                
                rectangle.StrokeThickness = 1;
                shapeList.Add(rectangle);
                foreach (LeafEntity leaf in composite.getLeafList()) {
                    Rectangle leafRect = new Rectangle();
                    leafRect.Height = Math.Abs(leaf.Height);
                    leafRect.Width = Math.Abs(leaf.Width);
                    leafRect.Margin = new Thickness(leaf.X, leaf.Y, 0, 0);
                    // Stroke and Fill share one new brush per leaf, so replacing Fill on hover
                    // leaves the stroke as it was.
                    leafRect.Stroke = getFillStroke(leaf);
                    leafRect.Fill = leafRect.Stroke;
                    
                    leafRect.StrokeThickness = 1;

                    leafRect.Tag = leaf;

                    leafRect.MouseEnter += new MouseEventHandler(rectangle_MouseEnter);
                    leafRect.MouseLeave += new MouseEventHandler(rectangle_MouseLeave);
                    
                    
                    shapeList.Add(leafRect);
                }
            }

        }

        /// <summary>
        /// Restores the saved fill and sends a RESET query for the leaf stored in the rectangle's
        /// Tag.
        /// </summary>
        private void rectangle_MouseLeave(object sender, MouseEventArgs e)
        {
            base.OnMouseLeave(e);

            Rectangle rect = null;
            
            try
            {
                rect = (Rectangle)sender;
            }
            catch (Exception) { oldBrush = null; return; }
            if (rect == null) { return; }

            if (oldBrush != null) { rect.Fill = oldBrush; }

            Query q = new Query();
            q.QueryType = QueryType.RESET;


            LeafEntity entity = null;
            
            try
            {
                entity = (LeafEntity)rect.Tag;
            }
            catch (Exception) { return; }
            q.LeafName = entity.Name;
            q.ParentName = entity.ParentName;
            // Unlike the SET query, PropertyTotal here is the raw third count, not the density.
            q.PropertyTotal = entity.PropertyThreeCount;
            if (queryDelegate != null) { queryDelegate(q); }
        
        }

        /// <summary>
        /// Saves the current fill, shows the highlight, and sends a SET query with the leaf's
        /// density.
        /// </summary>
        private void rectangle_MouseEnter(object sender, MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            Rectangle rect = null;
            try
            {
                rect = (Rectangle)sender;
            }
            catch (Exception) { oldBrush = null; return; }
            if (rect == null) { return; }
            oldBrush = rect.Fill;
         
            rect.Fill = highlightBrush;
            Query q = new Query();
            q.QueryType = QueryType.SET;
         
            LeafEntity entity = null;
            try
            {
                entity = (LeafEntity)rect.Tag;
            }
            catch (Exception) { return; }
            q.LeafName = entity.Name;
            q.ParentName = entity.ParentName;
            q.PropertyTotal = getSmellDensity(entity);
            if (queryDelegate != null) { queryDelegate(q); }
           
        }

        
        
        
        

        /// <summary>
        /// Lays out the group's leaves the same way process lays out groups, but starts with a
        /// column and works inside the group less a 1-unit border. Example: a 52 by 42 group with
        /// total 20 and leaves of 15 and 5 gives an inner 50 by 40 area of 2000. The first leaf is
        /// 1500/40 = 37.5 wide and 40 high, leaving a width of 12.5, so the second is 500/12.5 = 40
        /// high and 12.5 wide beside it.
        /// </summary>
        private void processLeaves(CompositeEntity entity)
        {
            entity.sortLeafList();

            bool sizeDependsOnHeight = true;
            double localHeight = adjust(entity.Height);
            double localWidth = adjust(entity.Width);
            double width = localWidth;
            double area = localHeight * localWidth;
            double localX = entity.X + 1;
            double localY = entity.Y + 1;

            foreach (LeafEntity leaf in entity.getLeafList()) {
                if (sizeDependsOnHeight) {
                    // Shares come from the group total computed by setLeafList; if the leaf counts
                    // no longer add up to it, the leaves do not fill the group exactly.
                    if (entity.TotalPropertyThreeCount > 0 && localHeight > 0)
                    {
                        double localArea = (leaf.PropertyThreeCount / (double)entity.TotalPropertyThreeCount) * area;
                        leaf.Width = localArea / localHeight;
                    }
                    else
                    {
                        leaf.Width = 0;
                    }
                    leaf.Height = localHeight;
                    leaf.X = localX;
                    leaf.Y = localY;
                    localX = localX + leaf.Width;
                    width = width - leaf.Width;
                   
                } else {
                    if (entity.TotalPropertyThreeCount > 0 && width > 0)
                    {
                        double localArea = (leaf.PropertyThreeCount / (double)entity.TotalPropertyThreeCount) * area;
                        leaf.Height = localArea / width;
                    }
                    else
                    {
                        leaf.Height = 0;
                    }
                    leaf.Width = width;
                    leaf.X = localX;
                    leaf.Y = localY;
                    localY = localY + leaf.Height;
                    localHeight = localHeight - leaf.Height;
                }
                sizeDependsOnHeight = !sizeDependsOnHeight;
            }

            
        }

        /// <summary>
        /// Shrinks a size by 2 to leave a 1-unit gap on each side, but keeps a size of 2 or less
        /// whole, e.g. 1.5 stays 1.5.
        /// </summary>
        private double adjust(double size)
        {
            if ((size - 2) > 0) { return size - 2; }
            return size;
        }

        /// <summary>
        /// Each band is open below and closed above, so a density equal to a limit takes the lower
        /// band: with the ALL defaults, 40 gets the BRUSH1 pair and 40.5 gets the BRUSH2 pair.
        /// </summary>
        private Brush getFillStroke(LeafEntity entity) {
            double density = getSmellDensity(entity);

            if (density <= threshold1) {
                return getBrush(Constants.BRUSH0, Constants.BRUSH0_1);
            }
            if (density > threshold1 && density <= threshold2) {
                return (getBrush(Constants.BRUSH1, Constants.BRUSH1_1));
            }
            if (density > threshold2 && density <= threshold3) {
                return (getBrush(Constants.BRUSH2, Constants.BRUSH2_1));
            }
            if (density > threshold3 && density <= threshold4) {
                return (getBrush(Constants.BRUSH3, Constants.BRUSH3_1));
            }
            if (density > threshold4 && density <= threshold5) {
                return (getBrush(Constants.BRUSH4, Constants.BRUSH4_1));
            }

            return (getBrush(Constants.BRUSH5, Constants.BRUSH4));
        }

        /// <summary>
        /// Returns the sum of the first two counts per thousand of the third, e.g. (3 + 2) * 1000 /
        /// 250 = 20; a third count of zero or less gives 0, which falls in the lowest band.
        /// </summary>
        public double getSmellDensity(LeafEntity entity) {
            int smellCount = entity.PropertyOneCount + entity.PropertyTwoCount;

            if (entity.PropertyThreeCount > 0)
            {
                return (smellCount * 1000.0 / entity.PropertyThreeCount);
            }
            else {
                return 0;
            }
        }


        /// <summary>
        /// Builds a diagonal gradient from the top-left to the bottom-right corner: the first color
        /// holds for the first quarter, then blends into the second. Each call makes a new brush.
        /// </summary>
        private System.Windows.Media.LinearGradientBrush getBrush(string firstColor, string secondColor) {
            
            System.Windows.Media.LinearGradientBrush brush = new System.Windows.Media.LinearGradientBrush();
            brush.StartPoint = new System.Windows.Point(0.0, 0);
            brush.EndPoint = new System.Windows.Point(1, 1);
            GradientStop firstStop = new GradientStop();
            firstStop.Color = (Color)ColorConverter.ConvertFromString(firstColor);
            firstStop.Offset = .25;
            GradientStop secondStop = new GradientStop();
            secondStop.Color = (Color)ColorConverter.ConvertFromString(secondColor);
            secondStop.Offset = 1.0;
            brush.GradientStops.Add(firstStop);
            brush.GradientStops.Add(secondStop);
            return brush;
        }




        /// <summary>
        /// Writes each group's position and size to standard output; the layout does not depend on
        /// it.
        /// </summary>
        private void printShapes(List<CompositeEntity> compositeList)
        {
            foreach (CompositeEntity entity in compositeList) {
                
                Console.Out.WriteLine("X:" + entity.X + " Y:" + entity.Y + " Height:" + entity.Height + " Width:" + entity.Width);
                
            }
        }

        /// <summary>
        /// Adds up each group's third-count total, as computed by setLeafList.
        /// </summary>
        private int getTotalLOC()
        {
            int LOC = 0;
            foreach (CompositeEntity entity in compositeList) {
                LOC = LOC + entity.TotalPropertyThreeCount;
            }
            return LOC;
        }


        /// <summary>
        /// Replaces what the canvas holds, and needs process to have built shapeList first.
        /// </summary>
        public void show()
        {
            //make sure that canvas size is not altered
            this.treeMapGrid.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            this.treeMapGrid.VerticalAlignment = System.Windows.VerticalAlignment.Top;
           
            
           
            // Clearing first keeps shapes from an earlier layout from staying under the new ones.
            treeMapGrid.Children.Clear();
            foreach (Shape shape in shapeList)
            {
                treeMapGrid.Children.Add(shape);
            }
        }

    }
}
