/*
 * Lets the user pick a scope (all analysed projects or one chosen in the combo) and a granularity
 * (types, namespaces or projects), then builds and shows the matching dependency structure matrix.
 * Each build follows the same order: number every item with setDSMIndex and call its
 * populateDSMArray, create a DSM of that size and feed it each item's reference-count list, then
 * call the DSM's populateGrid variant to fill the matrix and header list boxes. setVisibility
 * swaps the matrix for a progress display during the build and locks the option groups. The scroll
 * handlers keep the row and column header lists aligned with the matrix list.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using TelteRex;
using Wellarex.DSM;
using RaldeRel;
using SourceModel;
using SourceModel.DSM;

namespace Wellarex.DSM
{
    public partial class DSM_UI_Control : UserControl
    {
        private List<AnalyzedProject> analyzedPrjList;
        /// <summary>
        /// Replaced by each prepare method; holds the matrix from the most recent build.
        /// </summary>
        private DSM dsm;
        /// <summary>
        /// Passed through to every DSM built here, which wraps it in a DSMCallback.
        /// </summary>
        private MainWindow.updateDSMDoc dsmDoc;
        // Constructor

        public DSM_UI_Control(List<AnalyzedProject> analyzedPrjList, MainWindow.updateDSMDoc dsmDoc)
        {        
            // Required to initialize variables
            InitializeComponent();
            // The matrix stays hidden until the first build; the defaults are all projects at type
            // granularity.
            matrixGrid.Visibility = Visibility.Hidden;
            scopeAllRadio.IsChecked = true;
            scopeProjectRadio.IsChecked = false;
            granularityPrjRadio.IsChecked = false;
            granularityTypeRadio.IsChecked = true;
            granularityNSRadio.IsChecked = false;
            this.analyzedPrjList = analyzedPrjList;
            populateProjectCombo();
            this.dsmDoc = dsmDoc;
        }

        /// <summary>
        /// Lists projects in analyzedPrjList order by projectName; findProject later looks the
        /// selection up by the project's name.
        /// </summary>
        private void populateProjectCombo()
        {
            foreach (AnalyzedProject ap in analyzedPrjList)
            {
                this.projectCombo.Items.Add(ap.projectName);
            }
        }

        #region Event Handlers

        /// <summary>
        /// Whole-solution scope leaves the project combo unused and makes project granularity
        /// available again.
        /// </summary>
        private void scopeAllRadio_Checked(object sender, RoutedEventArgs e)
        {
            scopeProjectRadio.IsChecked = false;
            projectCombo.IsEnabled = false;
            granularityPrjRadio.IsEnabled = true;
        }

        /// <summary>
        /// Single-project scope needs the combo and has no project-level matrix, so project
        /// granularity is disabled.
        /// </summary>
        private void scopeProjectRadio_Checked(object sender, RoutedEventArgs e)
        {
            scopeAllRadio.IsChecked = false;
            projectCombo.IsEnabled = true;
            granularityPrjRadio.IsEnabled = false;
            // A project granularity left checked falls back to types, the default granularity.
            if (granularityPrjRadio.IsChecked == true) granularityTypeRadio.IsChecked = true;
        }

        /// <summary>
        /// The button is disabled while a build runs and re-enabled afterwards. The five ifs are
        /// independent, each testing one scope-granularity pair; the single-project,
        /// project-granularity pair has no branch.
        /// </summary>
        private void showDSM_Click(object sender, RoutedEventArgs e)
        {
            showDSM.IsEnabled = false;
            
            if (scopeAllRadio.IsChecked == true && granularityTypeRadio.IsChecked == true)
            {
                showDSM_ScopeAll_Types();
            }
            if (scopeProjectRadio.IsChecked == true && granularityTypeRadio.IsChecked == true)
            {
                showDSM_ScopePrj_Types();
            }
            if (scopeAllRadio.IsChecked == true && granularityNSRadio.IsChecked == true)
            {
                showDSM_ScopeAll_Namespaces();
            }
            if (scopeProjectRadio.IsChecked == true && granularityNSRadio.IsChecked == true)
            {
                showDSM_ScopePrj_Namespaces();
            }
            if (scopeAllRadio.IsChecked == true && granularityPrjRadio.IsChecked == true)
            {
                showDSM_ScopeAll_Projects();
            }

            showDSM.IsEnabled = true;
        }

        #endregion Event Handlers

        #region Private Methods

        /// <summary>
        /// Project-level matrix over all projects; unlike the other show methods it returns the DSM
        /// it built, and it checks no size threshold.
        /// </summary>
        public DSM showDSM_ScopeAll_Projects()
        {
            setVisibility(true);
            
            int size = populateDSMInfoInProjects();
            prepareDSMForProjects(size);

            Grid2D dataGrid = new Grid2D();
            dsm.populateGridForProjects(dataMatrix, columnHeader, rowHeader, dataGrid, analyzedPrjList, dsmDoc);
            
            setVisibility(false);
            return dsm;
        }

        /// <summary>
        /// true shows the progress bar and text, hides the matrix and locks the scope and
        /// granularity groups; false reverses every one of those settings.
        /// </summary>
        private void setVisibility(bool enable)
        {
            if (enable == true)
            {
                matrixGrid.Visibility = Visibility.Hidden;
                progressBar.Visibility = Visibility.Visible;
                progressText.Visibility = Visibility.Visible;

                granularityGroup.IsEnabled = false;
                scopeGroup.IsEnabled = false;
            }
            else
            {
                matrixGrid.Visibility = Visibility.Visible;
                progressBar.Visibility = Visibility.Hidden;
                progressText.Visibility = Visibility.Hidden;

                granularityGroup.IsEnabled = true;
                scopeGroup.IsEnabled = true;
            }
        }

        /// <summary>
        /// A combo text matching no project name stops with a message before any UI state changes.
        /// </summary>
        private void showDSM_ScopePrj_Namespaces()
        {
            SM_Project prj = findProject(projectCombo.Text);
            if (prj == null)
            {
                MessageBox.Show("Please choose a project first to see the dependency structure matrix.", "Wellarex", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            setVisibility(true);
            
            int size = populateDSMInfoInNamespaces(prj);
            prepareDSMForNS(prj, size);

            Grid2D dataGrid = new Grid2D();
            dsm.populateGridForNS(dataMatrix, columnHeader, rowHeader, dataGrid, prj, dsmDoc);
            
            setVisibility(false);
        }

        /// <summary>
        /// The index and populateDSMArray pass runs before the size check, so it has already run on
        /// every namespace even when the matrix is refused for exceeding MAX_DSM_NS_THRESHOLD.
        /// Checking before setVisibility keeps the progress display from appearing on refusal.
        /// </summary>
        private void showDSM_ScopeAll_Namespaces()
        {
            int size = populateDSMInfoInNamespaces();
            if (size > AppConstants.MAX_DSM_NS_THRESHOLD)
            {
                MessageBox.Show(AppConstants.MSG_TOO_MANY_NS_FOR_DSM, "Wellarex", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            setVisibility(true);
            
            prepareDSMForNS(size);

            Grid2D dataGrid = new Grid2D();
            dsm.populateGridForNS(dataMatrix, columnHeader, rowHeader, dataGrid, analyzedPrjList, dsmDoc);
            
            setVisibility(false);
        }

        /// <summary>
        /// Type-level matrix for one project; unlike the all-projects case there is no size
        /// threshold.
        /// </summary>
        private void showDSM_ScopePrj_Types()
        {
            SM_Project prj = findProject(projectCombo.Text);
            if (prj == null)
            {
                MessageBox.Show("Please choose a project first to see the dependency structure matrix.", "Wellarex", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            setVisibility(true);
            
            int size = populateDSMInfoInTypes(prj);
            prepareDSM(prj, size);

            Grid2D dataGrid = new Grid2D();            
            dsm.populateGrid(dataMatrix, columnHeader, rowHeader, dataGrid, prj, dsmDoc);

            setVisibility(false);
        }

        /// <summary>
        /// Same check-then-build order as the all-namespaces case, against MAX_DSM_TYPES_THRESHOLD.
        /// </summary>
        private void showDSM_ScopeAll_Types()
        {
            int size = populateDSMInfoInTypes();
            if (size > AppConstants.MAX_DSM_TYPES_THRESHOLD)
            {
                MessageBox.Show(AppConstants.MSG_TOO_MANY_TYPES_FOR_DSM, "Wellarex", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            
            setVisibility(true);

            prepareDSM(size);

            Grid2D dataGrid = new Grid2D();            
            dsm.populateGrid(dataMatrix, columnHeader, rowHeader, dataGrid, analyzedPrjList, dsmDoc);

            setVisibility(false);
        }

        /// <summary>
        /// The DSM is created only after indices exist, because populateDSM reads getDSMIndex on
        /// both the referring and referred project to place each count.
        /// </summary>
        private void prepareDSMForProjects(int size)
        {
            dsm = new DSM(size);
            foreach (AnalyzedProject aProject in analyzedPrjList)
            {
                List<SM_RefCountPrj> refCountList = aProject.getProject().getFanOutWithRefCountList();
                dsm.populateDSM(refCountList, aProject.getProject());
            }
        }
        
        /// <summary>
        /// Indices are assigned before populateDSMArray runs for any project, and the returned
        /// count becomes the matrix size.
        /// </summary>
        private int populateDSMInfoInProjects()
        {
            int size = setDSMIndexInAllProjects();
            populateDSMArrayInAllProjects();            
            return size;
        }

        private void populateDSMArrayInAllProjects()
        {
            foreach (AnalyzedProject aProject in analyzedPrjList)
            {
                aProject.getProject().populateDSMArray();
            }
        }

        /// <summary>
        /// Numbers projects 0..n-1 in list order and returns n; e.g. three projects get 0, 1, 2 and
        /// size 3. getRowHeaderNamesPrj walks the same list, so names line up.
        /// </summary>
        private int setDSMIndexInAllProjects()
        {
            int i = 0;
            foreach (AnalyzedProject aProject in analyzedPrjList)
            {
                aProject.getProject().setDSMIndex(i++);
            }
            return i;
        }

        /// <summary>
        /// Only namespaces of prj get columns; referred namespaces are placed by whatever DSM index
        /// they carry, and DSM.populateDSM skips indices outside the matrix.
        /// </summary>
        private void prepareDSMForNS(SM_Project prj, int size)        
        {
            dsm = new DSM(size);
            foreach (SM_Namespace aNS in prj.getAllNamespaces())
            {
                List<SM_RefCountNs> refCountList = aNS.getFanOutWithRefCountList();
                dsm.populateDSM(refCountList, aNS);
            }
        }

        private int populateDSMInfoInNamespaces(SM_Project prj)
        {
            int size = setDSMIndexInAllNamespaces(prj);
            populateDSMArrayInAllNamespaces(prj);
            return size;
        }

        private void populateDSMArrayInAllNamespaces(SM_Project prj)
        {
            foreach (SM_Namespace aNS in prj.getAllNamespaces())
            {
                aNS.populateDSMArray();
            }
        }

        /// <summary>
        /// Numbering restarts at 0 for the chosen project, so the DSM is sized to its namespaces
        /// alone.
        /// </summary>
        private int setDSMIndexInAllNamespaces(SM_Project prj)
        {
            int i = 0;
            foreach (SM_Namespace aNS in prj.getAllNamespaces())
            {
                aNS.setDSMIndex(i++);
            }
            return i;
        }

        /// <summary>
        /// All-projects variant: columns come from every namespace in every project, visited in the
        /// order setDSMIndexInAllNamespaces numbered them.
        /// </summary>
        private void prepareDSMForNS(int size)        
        {
            dsm = new DSM(size);

            foreach (AnalyzedProject aProject in analyzedPrjList)
            {
                foreach (SM_Namespace aNS in aProject.getProject().getAllNamespaces())
                {
                    List<SM_RefCountNs> refCountList = aNS.getFanOutWithRefCountList();
                    dsm.populateDSM(refCountList, aNS);
                }
            }
        }

        private int populateDSMInfoInNamespaces()
        {

            int size = setDSMIndexInAllNamespaces();
            populateDSMArrayInAllNamespaces();
            return size;
        }

        private void populateDSMArrayInAllNamespaces()
        {
            foreach (AnalyzedProject aProject in analyzedPrjList)
            {
                foreach (SM_Namespace aNS in aProject.getProject().getAllNamespaces())
                {
                    aNS.populateDSMArray();
                }
            }
        }

        /// <summary>
        /// Numbering runs on across projects: with two projects of 2 and 3 namespaces, the second
        /// project's namespaces get 2, 3 and 4 and the size is 5.
        /// </summary>
        private int setDSMIndexInAllNamespaces()
        {
            int i = 0;
            foreach (AnalyzedProject aProject in analyzedPrjList)
            {
                foreach (SM_Namespace aNS in aProject.getProject().getAllNamespaces())
                {
                    aNS.setDSMIndex(i++);
                }
            }
            return i;
        }

        /// <summary>
        /// Type-level fill limited to the types of prj's namespaces.
        /// </summary>
        private void prepareDSM(SM_Project prj, int size)
        {
            dsm = new DSM(size);

            foreach (SM_Namespace aNS in prj.getAllNamespaces())
            {
                foreach (SM_Type aType in aNS.getAllTypes())
                {
                    List<SM_RefCountType> refCountList = aType.getAssociatedTypeWithRefCountList();
                    dsm.populateDSM(refCountList, aType);
                }
            }
        }

        private int populateDSMInfoInTypes(SM_Project prj)
        {
            int size = setDSMIndexInAllTypes(prj);
            populateDSMArrayInAllTypes(prj);
            return size;
        }

        private void populateDSMArrayInAllTypes(SM_Project prj)
        {
            foreach (SM_Namespace aNS in prj.getAllNamespaces())
            {
                foreach (SM_Type aType in aNS.getAllTypes())
                {
                    aType.populateDSMArray();
                }
            }
        }

        /// <summary>
        /// Counts types across the project's namespaces in nesting order, the same order
        /// DSM.getRowHeaderNames(SM_Project) uses for names.
        /// </summary>
        private int setDSMIndexInAllTypes(SM_Project prj)
        {
            int i = 0;
            foreach (SM_Namespace aNS in prj.getAllNamespaces())
            {
                foreach (SM_Type aType in aNS.getAllTypes())
                {
                    aType.setDSMIndex(i++);
                }
            }
            return i;
        }

        /// <summary>
        /// Matches with string.Equals, so case and spacing must agree exactly; a null name or no
        /// match gives null, which callers report with a message box.
        /// </summary>
        private SM_Project findProject(string prjName)
        {
            if (prjName == null)
            {
                return null;
            }

            foreach (AnalyzedProject ap in analyzedPrjList)
            {
                if (ap.getProject().name.Equals(prjName))
                {
                    return ap.getProject();
                }
            }
            return null;
        }

        /// <summary>
        /// Builds the all-projects type matrix; sets the dsm field and also returns it.
        /// </summary>
        private DSM prepareDSM(int size)
        {
            dsm = new DSM(size);

            foreach (AnalyzedProject aProject in analyzedPrjList)
            {
                foreach (SM_Namespace aNS in aProject.getProject().getAllNamespaces())
                {
                    foreach (SM_Type aType in aNS.getAllTypes())
                    {
                        List<SM_RefCountType> refCountList = aType.getAssociatedTypeWithRefCountList();
                        dsm.populateDSM(refCountList, aType);
                    }
                }
            }

            return dsm;
        }

        private int populateDSMInfoInTypes()
        {
            int size = setDSMIndexInAllTypes();
            populateDSMArrayInAllTypes();
            return size;
        }

        private void populateDSMArrayInAllTypes()
        {
            foreach (AnalyzedProject aProject in analyzedPrjList)
            {
                foreach (SM_Namespace aNS in aProject.getProject().getAllNamespaces())
                {
                    foreach (SM_Type aType in aNS.getAllTypes())
                    {
                        aType.populateDSMArray();
                    }
                }
            }
        }

        /// <summary>
        /// Numbers every type in every project consecutively, in the project, namespace, type order
        /// that DSM.getRowHeaderNames walks, so header i names type i.
        /// </summary>
        private int setDSMIndexInAllTypes()
        {
            int i = 0;
            foreach (AnalyzedProject aProject in analyzedPrjList)
            {
                foreach (SM_Namespace aNS in aProject.getProject().getAllNamespaces())
                {
                    foreach (SM_Type aType in aNS.getAllTypes())
                    {
                        aType.setDSMIndex(i++);
                    }
                }
            }
            return i;
        }

        /// <summary>
        /// Copies the row header list's vertical offset onto the matrix list so the two scroll
        /// together; the ScrollViewers are looked up in the visual tree on every event.
        /// </summary>
        private void ClassList_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            ScrollViewer sourceScrollViewer = GetDescendantByType(rowHeader, typeof(ScrollViewer)) as ScrollViewer;
            ScrollViewer targetScrollViewer = GetDescendantByType(dataMatrix, typeof(ScrollViewer)) as ScrollViewer;
            targetScrollViewer.ScrollToVerticalOffset(sourceScrollViewer.VerticalOffset);
        }

        /// <summary>
        /// Scrolls other scrollviewers
        /// </summary>
        private void dataMatrix_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            //Vertical Scroll
            if (e.VerticalChange != 0)
            {
                // Matrix scrolling drives both headers: the vertical offset goes to the row header
                // list here, and the horizontal offset to the column header list below. Checking
                // for a nonzero change skips events that moved nothing on that axis.
                ScrollViewer sourceScrollViewer = GetDescendantByType(dataMatrix, typeof(ScrollViewer)) as ScrollViewer;
                ScrollViewer targetScrollViewer = GetDescendantByType(rowHeader, typeof(ScrollViewer)) as ScrollViewer;
                targetScrollViewer.ScrollToVerticalOffset(sourceScrollViewer.VerticalOffset);
            }

            //Horizontal Scroll
            if (e.HorizontalChange != 0)
            {
                ScrollViewer sourceScrollViewer = GetDescendantByType(dataMatrix, typeof(ScrollViewer)) as ScrollViewer;
                ScrollViewer targetScrollViewer = GetDescendantByType(columnHeader, typeof(ScrollViewer)) as ScrollViewer;
                targetScrollViewer.ScrollToHorizontalOffset(sourceScrollViewer.HorizontalOffset);
            }
        }

        /// <summary>
        /// Depth-first search returning the first element whose runtime type equals type exactly (a
        /// subclass does not match), or null. ApplyTemplate is called first so that a control's
        /// template children exist in the visual tree before they are counted.
        /// </summary>
        public Visual GetDescendantByType(Visual element, Type type)
        {
            if (element == null) return null;
            if (element.GetType() == type) return element;
            Visual foundElement = null;
            if (element is FrameworkElement)
                (element as FrameworkElement).ApplyTemplate();

            int numVisuals = VisualTreeHelper.GetChildrenCount(element);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual visual = VisualTreeHelper.GetChild(element, i) as Visual;
                foundElement = GetDescendantByType(visual, type);
                if (foundElement != null) break;
            }
            return foundElement;
        }

        #endregion
    }
}
