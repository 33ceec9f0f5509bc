/*
 * A WPF control that turns the analyzed projects into a treemap: one composite entity per
 * namespace and one leaf per type, sized by the type's lines of code and counting the smells found
 * in that type. The smellScope field decides which smell lists are counted, which radio button is
 * checked and which slider ranges apply. populate rebuilds the entity list and hands it, with five
 * threshold values read from the sliders, to treeMapCtrl; show then installs the query callback
 * and draws. The handlers that change scope, project or thresholds call populate and then show in
 * that order, and the slider handlers keep the five values in non-decreasing order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using SourceModel;
using TelteRex;
using TelteRex.DesignSmellsNS;
using TelteRex.ImplSmellsNS;


namespace Wellarex
{
    /// <summary>
    /// Interaction logic for Treemap.xaml
    /// </summary>
    public partial class Treemap : UserControl
    {
        /// <summary>
        /// Current smell scope; changed only by smellScope_Click and read by setScope,
        /// initializeSlider and populateSmellInfo.
        /// </summary>
        TreeMap.SmellScope smellScope;
        /// <summary>
        /// Supplies AnalyzedPrjList, the projects shown in the combo and walked by populate.
        /// </summary>
        AppManager appManager;
        public Treemap(TreeMap.SmellScope smellScope, AppManager appManager)
        {
            // Controls must exist before setScope and initializeSlider touch them, and the scope
            // field must be set before either reads it.
            InitializeComponent();
            this.smellScope = smellScope;
            this.appManager = appManager;
            setScope();
            initializeSlider();
            initializeProjectCombo();
        }
        /// <summary>
        /// Index 0 is the "All projects" entry that IsProjectNeedToBeAnalyzed treats as no filter,
        /// so project names start at index 1.
        /// </summary>
        private void initializeProjectCombo()
        {
            projectCombo.Items.Clear();
            projectCombo.Items.Add("All projects");
            projectCombo.SelectedIndex = 0;
            foreach (AnalyzedProject project in appManager.AnalyzedPrjList)
            {
                projectCombo.Items.Add(project.projectName);
            }

        }
        /// <summary>
        /// Checks the radio button matching the scope; any value other than DESIGN or IMPL selects
        /// the "all" radio.
        /// </summary>
        private void setScope()
        {
            if (smellScope.Equals(TreeMap.SmellScope.DESIGN))
            {
                designRadio.IsChecked = true;
            }
            else if (smellScope.Equals(TreeMap.SmellScope.IMPL))
            {
                implRadio.IsChecked = true;
            }
            else
            {
                allRadio.IsChecked = true;
            }
        }
        /// <summary>
        /// Sets five threshold sliders per scope. In each scope a slider's minimum equals the
        /// previous slider's default (design 5, 10, 15, 20, 25), so the defaults start in ascending
        /// order. Setting these values can fire the ValueChanged handlers below, which may move
        /// neighbouring sliders.
        /// </summary>
        private void initializeSlider()
        {
            slider5.TickFrequency = 1;
            slider4.TickFrequency = 1;
            slider3.TickFrequency = 1;
            slider2.TickFrequency = 1;
            slider1.TickFrequency = 1;

            if (smellScope.Equals(TreeMap.SmellScope.DESIGN))
            {
                slider1.Minimum = 0;
                slider1.Maximum = 10;
                slider1.Value = 5;

                slider2.Minimum = 5;
                slider2.Maximum = 15;
                slider2.Value = 10;

                slider3.Minimum = 10;
                slider3.Maximum = 20;
                slider3.Value = 15;

                slider4.Minimum = 15;
                slider4.Maximum = 25;
                slider4.Value = 20;

                slider5.Minimum = 20;
                slider5.Maximum = 40;
                slider5.Value = 25;
            }
            else if (smellScope.Equals(TreeMap.SmellScope.IMPL))
            {
                slider1.Minimum = 0;
                slider1.Maximum = 30;
                slider1.Value = 15;

                slider2.Minimum = 15;
                slider2.Maximum = 45;
                slider2.Value = 30;

                slider3.Minimum = 30;
                slider3.Maximum = 60;
                slider3.Value = 45;

                slider4.Minimum = 45;
                slider4.Maximum = 75;
                slider4.Value = 60;

                slider5.Minimum = 60;
                slider5.Maximum = 120;
                slider5.Value = 75;

            }
            else
            {
                slider1.Minimum = 0;
                slider1.Maximum = 40;
                slider1.Value = 20;

                slider2.Minimum = 20;
                slider2.Maximum = 60;
                slider2.Value = 40;

                slider3.Minimum = 40;
                slider3.Maximum = 80;
                slider3.Value = 60;

                slider4.Minimum = 60;
                slider4.Maximum = 100;
                slider4.Value = 80;

                slider5.Minimum = 80;
                slider5.Maximum = 160;
                slider5.Value = 100;

            }
        }

        /// <summary>
        /// Builds a diagonal gradient from top-left to bottom-right: solid firstColor up to 25% of
        /// the way, then blending into secondColor at the far corner. Both strings go through
        /// ColorConverter, so they must be named colors or hex values, or the conversion throws.
        /// </summary>
        private LinearGradientBrush getBrush(string firstColor, string secondColor)
        {
            LinearGradientBrush linearBrush = new LinearGradientBrush();
            linearBrush.StartPoint = new Point(0, 0);
            linearBrush.EndPoint = new Point(1, 1);
            GradientStop stop = new GradientStop();
            stop.Color = (Color)ColorConverter.ConvertFromString(firstColor);
            stop.Offset = 0.25;
            GradientStop stop2 = new GradientStop();
            stop2.Color = (Color)ColorConverter.ConvertFromString(secondColor);
            stop2.Offset = 1;

            linearBrush.GradientStops.Add(stop);
            linearBrush.GradientStops.Add(stop2);
            return linearBrush;
        }

        /// <summary>
        /// Of the three checks, the last radio that is checked wins. The map is rebuilt only when
        /// the scope really changed. initializeSlider runs before populate so the thresholds read
        /// there belong to the new scope.
        /// </summary>
        private void smellScope_Click(object sender, RoutedEventArgs e)
        {
            TreeMap.SmellScope oldSmellScope = smellScope;
            if (designRadio.IsChecked == true)
            {
                smellScope = TreeMap.SmellScope.DESIGN;
            }

            if (implRadio.IsChecked == true)
            {
                smellScope = TreeMap.SmellScope.IMPL;
            }

            if (allRadio.IsChecked == true)
            {
                smellScope = TreeMap.SmellScope.ALL;
            }
            if (!oldSmellScope.Equals(smellScope))
            {
                initializeSlider();
                populate();
                show();
            }

        }
        /// <summary>
        /// Each project gets its own temporary list, so searchClass only matches smells against
        /// that project's namespaces even when several projects share namespace names.
        /// </summary>
        internal void populate()
        {
            List<TreeMap.CompositeEntity> list = new List<TreeMap.CompositeEntity>();
            List<TreeMap.CompositeEntity> tempList;
            foreach (AnalyzedProject project in appManager.AnalyzedPrjList)
            {
                if (IsProjectNeedToBeAnalyzed(project))
                {
                    tempList = new List<TreeMap.CompositeEntity>();
                    createCompositeStructure(tempList, project);
                    populateSmellInfo(tempList, project);
                    list.AddRange(tempList);
                }
            }
            {
                TreeMap.Thresholds thresholds = new TreeMap.Thresholds();
                // The (int) cast truncates, so a slider at 12.7 gives a threshold of 12.
                thresholds.Threshold1 = (int)slider1.Value;
                thresholds.Threshold2 = (int)slider2.Value;
                thresholds.Threshold3 = (int)slider3.Value;
                thresholds.Threshold4 = (int)slider4.Value;
                thresholds.Threshold5 = (int)slider5.Value;
                treeMapCtrl.setCompositeList(list, thresholds);
            }
        }

        /// <summary>
        /// Index 0 ("All projects") or no selection at all keeps every project. Otherwise projects
        /// are matched by name, so two projects with the same name are both kept.
        /// </summary>
        private bool IsProjectNeedToBeAnalyzed(AnalyzedProject project)
        {
            if (projectCombo.SelectedIndex == 0)
            {
                return true;
            }

            string selectedProject = (string)projectCombo.SelectedItem;
            if (selectedProject == null)
            {
                return true;
            }
            if (selectedProject.Equals(project.projectName))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each smell item adds one to its class: design smells go to PropertyOneCount,
        /// implementation smells to PropertyTwoCount, and the ALL scope counts both. A class with
        /// two abstraction smells and one hierarchy smell ends with PropertyOneCount 3. Smells
        /// whose namespace and class are not found in tempList are dropped.
        /// </summary>
        private void populateSmellInfo(List<TreeMap.CompositeEntity> tempList, AnalyzedProject project)
        {

            if (smellScope.Equals(TreeMap.SmellScope.DESIGN) || smellScope.Equals(TreeMap.SmellScope.ALL))
            {

                List<DesignSmellItem> list = new List<DesignSmellItem>();
                list.AddRange(project.getAbstractionSmellList());
                list.AddRange(project.getEncapsulationSmellList());
                list.AddRange(project.getModularizationSmellList());
                list.AddRange(project.getHierarchySmellList());

                foreach (DesignSmellItem item in list)
                {
                    TreeMap.LeafEntity leafEntity = searchClass(item.namespaceName, item.className, tempList);
                    if (leafEntity != null)
                    {
                        leafEntity.PropertyOneCount += 1;
                    }
                }
            }

            if (smellScope.Equals(TreeMap.SmellScope.IMPL) || smellScope.Equals(TreeMap.SmellScope.ALL))
            {
                foreach (ImplSmellItem item in project.getImplSmellList())
                {
                    TreeMap.LeafEntity leafEntity = searchClass(item.namespaceName, item.className, tempList);
                    if (leafEntity != null)
                    {
                        leafEntity.PropertyTwoCount += 1;
                    }
                }
            }
        }

        /// <summary>
        /// Linear scan by exact, case-sensitive name. It returns the first matching type in the
        /// first matching namespace, or null when none matches.
        /// </summary>
        private TreeMap.LeafEntity searchClass(string ns, string cl, List<TreeMap.CompositeEntity> list)
        {
            foreach (TreeMap.CompositeEntity entity in list)
            {
                if (entity.Name.Equals(ns))
                {
                    foreach (TreeMap.LeafEntity leafEntity in entity.getLeafList())
                    {
                        if (leafEntity.Name.Equals(cl))
                        {
                            return leafEntity;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// One composite per namespace returned by the project's model, in that order.
        /// </summary>
        private void createCompositeStructure(List<TreeMap.CompositeEntity> list, AnalyzedProject project)
        {
            TreeMap.CompositeEntity entity;
            foreach (SM_Namespace ns in project.getProject().getAllNamespaces())
            {
                entity = new TreeMap.CompositeEntity();
                entity.Name = ns.getName();

                populateCompositeEntity(entity, ns);
                list.Add(entity);
            }

        }
        /// <summary>
        /// Smell counts start at zero and are filled later by populateSmellInfo. The type's LOC
        /// goes into PropertyThreeCount, and ParentName lets a query report the namespace.
        /// </summary>
        private void populateCompositeEntity(TreeMap.CompositeEntity entity, SM_Namespace ns)
        {
            List<TreeMap.LeafEntity> leafList = new List<TreeMap.LeafEntity>();
            TreeMap.LeafEntity leadEntity;
            foreach (SM_Type type in ns.getAllTypes())
            {
                leadEntity = new TreeMap.LeafEntity();
                leadEntity.Name = type.getName();
                leadEntity.ParentName = entity.Name;
                leadEntity.PropertyOneCount = 0;
                leadEntity.PropertyTwoCount = 0;
                leadEntity.TotalCount = leadEntity.PropertyOneCount + leadEntity.PropertyTwoCount;
                leadEntity.PropertyThreeCount = type.getLOC();
                leafList.Add(leadEntity);
            }
            entity.setLeafList(leafList);
        }

        /// <summary>
        /// The delegate is set before drawing, so queries raised by the treemap reach queryExecute.
        /// </summary>
        internal void show()
        {
            treeMapCtrl.queryDelegate = new TreeMap.TreeMapControl.InvokeQuery(queryExecute);
            treeMapCtrl.show();
        }

        /// <summary>
        /// A SET query fills the three labels. Any other query type clears them. The "0.##" format
        /// prints at most two decimals, so 2.345 shows as "2.35" and 3.0 as "3".
        /// </summary>
        private void queryExecute(TreeMap.Query query)
        {
            if (query.QueryType.Equals(TreeMap.QueryType.SET))
            {
                nsTextBlock.Text = "Namespace name: "+query.ParentName;
                typeTextBlock.Text = "Class name: "+query.LeafName;
                smellDensityTextBlock.Text = "Smell density: "+query.PropertyTotal.ToString("0.##");
            }
            else
            {
                nsTextBlock.Text = "";
                typeTextBlock.Text = "";
                smellDensityTextBlock.Text = "";
            }
        }
        /// <summary>
        /// A positive Delta (wheel rolled away from the user) scrolls up: Delta 120 at offset 300
        /// gives 180. Marking the event handled keeps inner controls from scrolling as well.
        /// </summary>
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer scrollViewer = (ScrollViewer)sender;
            scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
            e.Handled = true;
        }

        /// <summary>
        /// The null check covers the handler firing before slider2 is assigned, as can happen while
        /// InitializeComponent is still creating the sliders. Raising slider1 above slider2 pushes
        /// slider2 up, and slider2's own handler then carries the push onward.
        /// </summary>
        private void slider1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (slider2 == null)
                return;
            double temp = (double)e.NewValue;
            if (temp > slider2.Value)
            {
                slider2.Value = temp;
            }

        }

        /// <summary>
        /// Keeps slider1 &lt;= slider2 &lt;= slider3. In the ALL scope, with slider3 at 45, moving
        /// slider2 to 55 raises slider3 to 55, whose handler then checks slider4.
        /// </summary>
        private void slider2_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (slider3 == null)
                return;

            double temp = (double)e.NewValue;
            if (temp < slider1.Value)
            {
                slider1.Value = temp;
            }

            if (slider3.Value < temp)
            {
                slider3.Value = temp;
            }
        }

        /// <summary>
        /// Same rule one step up: pulls slider2 down or pushes slider4 up so the order holds.
        /// </summary>
        private void slider3_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (slider4 == null)
                return;
            double temp = (double)e.NewValue;
            if (temp < slider2.Value)
            {
                slider2.Value = temp;
            }

            if (slider4.Value < temp)
            {
                slider4.Value = temp;
            }
        }

        /// <summary>
        /// Pulls slider3 down or pushes slider5 up so the order holds.
        /// </summary>
        private void slider4_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (slider5 == null)
                return;
            double temp = (double)e.NewValue;
            if (temp < slider3.Value)
            {
                slider3.Value = temp;
            }

            if (slider5.Value < temp)
            {
                slider5.Value = temp;
            }

        }

        /// <summary>
        /// Last slider, so it only pulls slider4 down.
        /// </summary>
        private void slider5_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            double temp = (double)e.NewValue;
            if (temp < slider4.Value)
            {
                slider4.Value = temp;
            }

        }

        /// <summary>
        /// Rebuilds and redraws the map with the current slider values. The sliders themselves are
        /// left unchanged.
        /// </summary>
        private void resetThresholdButton_Click(object sender, RoutedEventArgs e)
        {
            populate();
            show();
        }

        /// <summary>
        /// Changing the project filter rebuilds the entity list from scratch, because populate
        /// rereads the combo for each project.
        /// </summary>
        private void projectCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            populate();
            show();
        }
    }
}
