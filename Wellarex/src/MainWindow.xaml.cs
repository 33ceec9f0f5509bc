/*
 * Drives the main analysis window. It checks the license at start-up and starts a solution or
 * batch analysis through modal dialogs. When results arrive through showResults or showTrend, it
 * fills a tree of projects and categories. Most tree double-clicks and menu clicks follow one
 * pattern: stop if appManager.IsRestrictedFunctionality is set; focus the tab whose Tag equals the
 * header text if one exists; otherwise create a closable tab, fill it with a grid, navigation
 * control or view, and write an explanation into MainRichTextbox. appManager holds the session
 * state that every handler reads, and the two tab controls share one area, with handlers toggling
 * their Visibility so only one shows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TelteRex;
using TelteRex.DesignSmellsNS;
using TelteRex.ImplSmellsNS;
using TelteRex.TrendAnalysis;
using Wellarex.DSM;
using TelteRex.MetricsNS;
using TelteRex.Licensing;
using SourceModel;
using IxteNor;

namespace Wellarex {
    ///<summary>
    ///Interaction logic for MainWindow.xaml
    ///</summary>
    public partial class MainWindow : Window {
        
        /// <summary>
        /// Session state shared by every handler: analyzed projects, solution or batch file,
        /// license type, total LOC and trend units; created in the constructor before
        /// validateLicense, which writes LicenseType into it.
        /// </summary>
        private AppManager appManager;
        /// <summary>
        /// The tab most recently added to SummaryTabControl by showSummary; each call replaces it
        /// with a new tab.
        /// </summary>
        private TabItem summaryTab;
        /// <summary>
        /// Tab for "Design Smells - All", kept as a field because showAllSmells fills it later from
        /// a dispatcher delegate. Several methods declare a local also named tabItem that hides
        /// this field inside their bodies.
        /// </summary>
        private TabItem tabItem;
        /// <summary>
        /// Tab for "Implementation Smells - All", kept as a field so showAllImplSmells can fill it
        /// after the handler that created it has returned.
        /// </summary>
        private TabItem tabItemImpl;
        /// <summary>
        /// Trend summary view built by showSummaryTrendAnalysis; showTAsummary does nothing while
        /// this is null.
        /// </summary>
        private TrendAnalysisView summary;
        /// <summary>
        /// Cached trend views, created on the first double-click of their tree node and reset to
        /// null by showSummaryTrendAnalysis so a new trend analysis rebuilds them from its own
        /// data.
        /// </summary>
        private TrendAnalysisView dsTrendAnalysisView;
        private TrendAnalysisView isTrendAnalysisView;
        /// <summary>
        /// Latest treemaps; each treemap menu click replaces the field with a freshly populated
        /// instance.
        /// </summary>
        private Treemap treemapView;
        private Treemap treemapImplView;

        public MainWindow() {
            // Must run first, because the tab controls, tree, rich text box and menu items used
            // below are created by it.
            InitializeComponent();

            //Default size of the MainWindow; when not set, layout problems occur; this is a workaround
            this.Width = SystemParameters.WorkArea.Width;
            this.Height = SystemParameters.WorkArea.Height;

            // Places the window at the top-left corner so, together with the work-area size above,
            // it covers the usable desktop.
            this.Top = 0;
            this.Left = 0;

            // Created before validateLicense because that method stores the license type on this
            // object.
            appManager = new AppManager();
            validateLicense();
            // While appManager holds no analyzed projects, whether null or empty, this leaves
            // every analysis menu disabled.
            enableDisableMenuItems();
        }

        /// <summary>
        /// Checks the license once at start-up. On failure it shows a warning, logs the same text
        /// and ends the process with exit code 1, so nothing after the if block runs.
        /// </summary>
        private void validateLicense() {
            License license = new License();
            if (!license.verify()) {
                MessageBox.Show("The application could not find a valid license or the license has expired.", "Wellarex", MessageBoxButton.OK, MessageBoxImage.Warning);
                Logger.getInstance().log("The application could not find a valid license or the license has expired.");
                Environment.Exit(1);
            }

            // This is read only after verify succeeded. It is later compared with
            // LicenseType.Trial for the LOC limit and for export.
            appManager.LicenseType = license.getLicenseType();
        }

        /// <summary>
        /// Lets the user pick one .sln file and starts a fresh single-solution analysis of it.
        /// </summary>
        private void SelectPrjMenuItem_Click(object sender, RoutedEventArgs e) {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.DefaultExt = ".sln";
            dlg.Filter = "Visual Studio Solutions (.sln)|*.sln";
            Nullable<bool> result = dlg.ShowDialog();

            // ShowDialog returns a nullable bool; only an explicit true continues, while
            // cancelling gives false and leaves the current session untouched.
            if (result == true) {
                // The old session is cleared before the new solution name is stored, and the
                // analyzer opens last, after appManager already holds the new name.
                appManager.IsBatchAnalysisMode = false;
                clearCurrentSession();
                appManager.SolutionName = dlg.FileName;
                showAnalyzer();
            }
        }

        /// <summary>
        /// Opens or refocuses the Dependency Structure Matrix tab. Unlike most views it does not
        /// check IsRestrictedFunctionality; it only needs at least one analyzed project.
        /// </summary>
        private void DSM_Click(object sender, RoutedEventArgs e) {
            List<AnalyzedProject> analyzedPrjList = appManager.AnalyzedPrjList;
            if (analyzedPrjList == null || analyzedPrjList.Count == 0) {
                MessageBox.Show("Please analyze the projects first and then exercise this feature.", "Wellarex", MessageBoxButton.OK, MessageBoxImage.Warning);
                Logger.getInstance().log("Please analyze the projects first and then exercise this feature.");
                return;
            }

            string tabHeaderText = "Dependency Structure Matrix";
            // Tabs are found by the header text kept in their Tag, so this exact string must match
            // the one passed to createNewTabItem below.
            if (isTabAlreadyExists(tabHeaderText)) {
                this.MainTabControl.Visibility = Visibility.Visible;
                this.SummaryTabControl.Visibility = Visibility.Hidden;
                this.setFocusOnExistingTab(tabHeaderText);
                // Passing null rebuilds the side panel with only the title and the fixed DSM
                // description.
                this.showDSMDoc(null);
                return;
            }

            TabItem newTabItem = this.createNewTabItem(tabHeaderText);
            // createNewTabItem returns null when the tab limit is reached and has already warned
            // the user, so the handler just stops.
            if (newTabItem == null)
                return;

            this.MainTabControl.Visibility = Visibility.Visible;
            this.SummaryTabControl.Visibility = Visibility.Hidden;

            // The control receives showDSMDoc as an updateDSMDoc delegate, which lets it call back
            // into this window's side panel with a message string.
            updateDSMDoc updateDSMDocDelegate = showDSMDoc;
            DSM_UI_Control dsmCtrl = new DSM_UI_Control(analyzedPrjList, updateDSMDocDelegate);
            newTabItem.Content = dsmCtrl;
            newTabItem.Focus();
            this.showDSMDoc(null);
        }

        /// <summary>
        /// Rebuilds the side panel as a new FlowDocument: a bold 16-point title, the DSM
        /// description, and, only when dsmMessage is not null, a third paragraph with the message
        /// in bold blue-violet.
        /// </summary>
        private void showDSMDoc(String dsmMessage) {
            Bold bold = new Bold(new Run("Dependency Structure Matrix"));
            bold.FontSize = 16;
            Paragraph para1 = new Paragraph();
            para1.Inlines.Add(bold);

            FlowDocument normalDoc = new FlowDocument();
            normalDoc.Blocks.Add(para1);

            Run run = new Run("The Dependency Structure Matrix (DSM) is a compact and visual representation of dependencies (with corresponding strength) among software system entities (such as Type, Namespace, or Project) in the form of a square matrix.");
            run.FontSize = 13;

            // Built here but added to the document only at the end, so the message paragraph
            // always follows the description.
            Bold bold1 = null;
            if (dsmMessage != null) {
                bold1 = new Bold(new Run(dsmMessage));
                bold1.FontSize = 13;
                bold1.Foreground = new SolidColorBrush(Colors.BlueViolet); 
            }

            Paragraph para2 = new Paragraph();
            para2.Inlines.Add(run);
            para2.Inlines.Add(new LineBreak());

            normalDoc.Blocks.Add(para2);

            if (dsmMessage != null) {
                Paragraph para3 = new Paragraph();
                para3.Inlines.Add(bold1);
                normalDoc.Blocks.Add(para3);
            }

            // Assigning a new document replaces whatever the side panel showed before.
            MainRichTextbox.Document = normalDoc;
        }

        /// <summary>
        /// Resets both session data and UI: every tab in both tab controls, the project tree and
        /// the side panel text, then re-evaluates the menus against whatever project list
        /// appManager now holds.
        /// </summary>
        private void clearCurrentSession() {
            appManager.clearCurrentSession();
            this.MainTabControl.Items.Clear();
            this.MainTreeView.Items.Clear();
            this.SummaryTabControl.Items.Clear();
            // Clears the blocks of the existing document instead of assigning a new one.
            this.MainRichTextbox.Document.Blocks.Clear();
            this.enableDisableMenuItems();
        }

        /// <summary>
        /// Opens the analyzer modally with appManager and this window; the call blocks until the
        /// analyzer closes.
        /// </summary>
        private void showAnalyzer() {
            AnalyzerWindow analyzer = new AnalyzerWindow(appManager, this);
            analyzer.ShowDialog();
        }

        /// <summary>
        /// Receives finished analysis results. The order matters: prepareAnalyzedProjects runs the
        /// detection dialog first, then menus are enabled, then showSummary sets
        /// appManager.TotalLOC, and only after that is the line-count limit checked.
        /// </summary>
        internal void showResults(List<SM_Project> smProjectList, List<AnalyzedProject> analyzedPrjList_param) {
            appManager.CurrentProjects = smProjectList;
            // If the detection dialog does not complete, this stores an empty list, so the menus
            // stay disabled and no project nodes are added.
            appManager.AnalyzedPrjList = prepareAnalyzedProjects(smProjectList, analyzedPrjList_param);
            enableDisableMenuItems();
            showSummary(appManager.AnalyzedPrjList);
            addSummaryToTreeView();
            // Reset before the check so a restriction from an earlier session does not carry over.
            appManager.IsRestrictedFunctionality = false;
            showAnalyzedProjects(appManager.AnalyzedPrjList);
            // Strict comparison on the count set by showSummary: with a Trial license, 60000 lines
            // shows the warning and restricts the views, while exactly 50000 does not.
            if (appManager.LicenseType.Equals(LicenseType.Trial) && appManager.TotalLOC > 50000) {
                MessageBox.Show(AppConstants.LIMITED_FUNCTIONALITY_TRIAL, "Wellarex", MessageBoxButton.OK, MessageBoxImage.Warning);
                Logger.getInstance().log(AppConstants.LIMITED_FUNCTIONALITY_TRIAL);
                appManager.IsRestrictedFunctionality = true;
            }

        }

        /// <summary>
        /// Adds the top-level summary node; double-clicking it rebuilds the summary tab.
        /// </summary>
        private void addSummaryToTreeView() {
            TreeViewItem solutionItem = getTreeViewItem("Summary - All analyzed projects", "pack://application:,,,/images/Summary.ico");
            solutionItem.MouseDoubleClick += new MouseButtonEventHandler(summaryTreeViewItemDoubleClick);
            MainTreeView.Items.Add(solutionItem);
        }

        /// <summary>
        /// Clears the summary tab control first because showSummary always adds a new tab rather
        /// than reusing an existing one.
        /// </summary>
        private void summaryTreeViewItemDoubleClick(object sender, MouseButtonEventArgs e) {
            MainTabControl.Visibility = Visibility.Hidden;
            SummaryTabControl.Items.Clear();
            showSummary(appManager.AnalyzedPrjList);
        }

        /// <summary>
        /// Computes a summary per project, wraps them in one solution summary labelled with the
        /// batch file or the solution name, and shows it in a read-only list on a new summary tab.
        /// It also writes the combined line count into appManager.TotalLOC, which showResults reads
        /// right after.
        /// </summary>
        private void showSummary(List<AnalyzedProject> analyzedPrjList) {
            List<AnalyzedProjectSummary> projectSummaryList = prepareProjectSummary(analyzedPrjList);

            // createNewSummaryTabItem applies no tab limit and always returns a tab.
            summaryTab = this.createNewSummaryTabItem("Summary - All analyzed projects");
            if (summaryTab == null)
                return;

            // A one-element list, because ListBox.ItemsSource needs a collection even for a single
            // solution summary.
            List<AnalyzedSolutionSummary> analyzedSolutionSummaryList = new List<AnalyzedSolutionSummary>();
            AnalyzedSolutionSummary analyzedSolutionSummary = null;
            if (appManager.IsBatchAnalysisMode) {
                analyzedSolutionSummary = new AnalyzedSolutionSummary(appManager.BatchFile, projectSummaryList);
            }
            else {
                analyzedSolutionSummary = new AnalyzedSolutionSummary(appManager.SolutionName, projectSummaryList);
            }
            analyzedSolutionSummaryList.Add(analyzedSolutionSummary);
            appManager.TotalLOC = analyzedSolutionSummary.totalLOC;

            ListBox listBox = new ListBox();
            // The item template comes from a resource keyed solutionSummaryTemplate; FindResource
            // throws if no such resource can be found.
            listBox.ItemTemplate = (DataTemplate) FindResource("solutionSummaryTemplate");
            listBox.ItemsSource = analyzedSolutionSummaryList;
            // Turning off hit testing makes the list ignore the mouse, so the summary cannot be
            // selected or clicked.
            listBox.IsHitTestVisible = false;
            summaryTab.Content = listBox;

            // The summary lives in its own tab control, so the main one is hidden while it shows.
            MainTabControl.Visibility = Visibility.Hidden;
            SummaryTabControl.Visibility = Visibility.Visible;
            summaryTab.Focus();

            showEmptyDoc();
        }

        /// <summary>
        /// Builds one summary per project in input order, calling computeSummary on each before it
        /// is added; an empty input gives an empty list.
        /// </summary>
        private List<AnalyzedProjectSummary> prepareProjectSummary(List<AnalyzedProject> analyzedPrjList) {
            List<AnalyzedProjectSummary> projectSummaryList = new List<AnalyzedProjectSummary>();
            AnalyzedProjectSummary projectSummary;

            foreach (AnalyzedProject analyzedPrj in analyzedPrjList) {
                projectSummary = new AnalyzedProjectSummary(analyzedPrj);
                projectSummary.computeSummary();
                projectSummaryList.Add(projectSummary);
            }

            return projectSummaryList;
        }

        /// <summary>
        /// Adds one tree node per analyzed project, in list order, each with its four child
        /// categories.
        /// </summary>
        private void showAnalyzedProjects(List<AnalyzedProject> analyzedPrjList) {
            TreeViewItem prjItem;

            foreach (AnalyzedProject prj in analyzedPrjList) {
                prjItem = getTreeViewItem(prj.projectName, "pack://application:,,,/images/VSProject.ico");
                createSecondLevelItems(prj, prjItem);
                MainTreeView.Items.Add(prjItem);
            }
        }

        /// <summary>
        /// Adds the Design Smells, Implementation Smells, Metrics and Hotspots nodes under a
        /// project node. Each node that opens a tab carries the project in its Tag, which the
        /// double-click handlers read back from the selected tree item.
        /// </summary>
        private void createSecondLevelItems(AnalyzedProject prj, TreeViewItem prjItem) {
            TreeViewItem designSmellsItem = getTreeViewItem("Design Smells", "pack://application:,,,/images/designSmell.ico");
            createDesignSmellsCategoryItems(prj, designSmellsItem);
            prjItem.Items.Add(designSmellsItem);

            TreeViewItem implSmellsItem = getTreeViewItem("Implementation Smells", "pack://application:,,,/images/implSmell.ico");
            implSmellsItem.Tag = prj;
            implSmellsItem.MouseDoubleClick += new MouseButtonEventHandler(implSmellsItem_MouseDoubleClick);
            prjItem.Items.Add(implSmellsItem);

            TreeViewItem metricsItem = getTreeViewItem("Metrics", "pack://application:,,,/images/metrics.ico");
            // The Metrics node gets no handler of its own; only its two children open tabs.
            createMetricsCategoryItems(prj, metricsItem);
            prjItem.Items.Add(metricsItem);

            TreeViewItem hotspotItem = getTreeViewItem("Hotspots", "pack://application:,,,/images/Hotspots.ico");
            hotspotItem.Tag = prj;
            hotspotItem.MouseDoubleClick += new MouseButtonEventHandler(hotspotItem_MouseDoubleClick);
            prjItem.Items.Add(hotspotItem);
        }

        /// <summary>
        /// Opens a hotspot grid for one project, or refocuses it if a tab with the same header
        /// already exists.
        /// </summary>
        private void hotspotItem_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            if (appManager.IsRestrictedFunctionality) {
                MessageBox.Show(AppConstants.LIMITED_FUNCTIONALITY_TRIAL, "Wellarex", MessageBoxButton.OK, MessageBoxImage.Warning);
                Logger.getInstance().log(AppConstants.LIMITED_FUNCTIONALITY_TRIAL);
                return;
            }
            // The project comes from the selected tree item's Tag, not from sender; the selected
            // item must be a TreeViewItem whose Tag is an AnalyzedProject, or the casts throw.
            AnalyzedProject prj = (AnalyzedProject)((TreeViewItem)MainTreeView.SelectedItem).Tag;

            string tabHeaderText = "Hotspots - " + prj.projectName;
            if (isTabAlreadyExists(tabHeaderText)) {
                this.MainTabControl.Visibility = Visibility.Visible;
                this.SummaryTabControl.Visibility = Visibility.Hidden;
                this.setFocusOnExistingTab(tabHeaderText);
                // Reopening an existing tab still restores the hotspot explanation in the side
                // panel.
                this.showHotspotDoc();
                return;
            }

            TabItem newTabItem = this.createNewTabItem(tabHeaderText);
            if (newTabItem == null)
                return;

            this.MainTabControl.Visibility = Visibility.Visible;
            this.SummaryTabControl.Visibility = Visibility.Hidden;

            DataGrid hotspotGrid = populateHotspots(prj);
            // Set after the grid is built so none of its cells can be edited.
            hotspotGrid.IsReadOnly = true;
            newTabItem.Content = hotspotGrid;
            newTabItem.Focus();
            showHotspotDoc();
        }

        /// <summary>
        /// Writes the fixed explanation of hotspots and of the hotspot score into the side panel.
        /// </summary>
        private void showHotspotDoc() {
            Bold bold = new Bold(new Run("Hotspots:"));
            bold.FontSize = 16;
            Paragraph para1 = new Paragraph();
            para1.Inlines.Add(bold);

            FlowDocument doc = new FlowDocument();
            doc.Blocks.Add(para1);

            Run run = new Run("Hotspot analysis presents the detected smells organized by classes. The analysis highlights the classes that you may consider for refactoring first. \n\nThe assigned \"Hotspot score\" to each class is the sum of all the detected design smells.");
            run.FontSize = 13;

            Paragraph para2 = new Paragraph();
            para2.Inlines.Add(run);
            doc.Blocks.Add(para2);

            MainRichTextbox.Document = doc;
        }

        /// <summary>
        /// Builds the hotspot grid for one project. The list is sorted by HotspotItem's own
        /// ordering, and its total score is computed; markHotspots receives both before the list is
        /// bound as ItemsSource.
        /// </summary>
        private DataGrid populateHotspots(AnalyzedProject project) {
            DataGrid grid = new DataGrid();
            grid.MouseLeftButtonUp += new MouseButtonEventHandler(hotspotGrid_MouseLeftButtonUp);
            // Columns are declared by hand, so each binding path must match a HotspotItem property
            // name; a wrong path leaves that column's cells empty instead of throwing.
            grid.AutoGenerateColumns = false;
            List<HotspotItem> hotspotList = project.getHotspotList();
            hotspotList.Sort();
            int totalHotspotScore = appManager.getTotalHotspotScore(hotspotList);
            appManager.markHotspots(hotspotList, totalHotspotScore);
            grid.ItemsSource = hotspotList;

            Binding binding11 = new Binding("nsName");
            DataGridTextColumn column11 = new DataGridTextColumn();
            column11.Header = "Namespace";
            column11.Binding = binding11;
            column11.Width = 230;
            grid.Columns.Add(column11);

            Binding binding1 = new Binding("typeName");
            DataGridTextColumn column1 = new DataGridTextColumn();
            column1.Header = "Class";
            column1.Binding = binding1;
            grid.Columns.Add(column1);

            Binding binding2 = new Binding("absSmellsCount");
            DataGridTextColumn column2 = new DataGridTextColumn();
            column2.Header = "Abstraction Smells";
            column2.Binding = binding2;
            grid.Columns.Add(column2);

            Binding binding3 = new Binding("encSmellsCount");
            DataGridTextColumn column3 = new DataGridTextColumn();
            column3.Header = "Encapsulation Smells";
            column3.Binding = binding3;
            grid.Columns.Add(column3);

            Binding binding4 = new Binding("modSmellsCount");
            DataGridTextColumn column4 = new DataGridTextColumn();
            column4.Header = "Modularization Smells";
            column4.Binding = binding4;
            grid.Columns.Add(column4);

            Binding binding5 = new Binding("hieSmellsCount");
            DataGridTextColumn column5 = new DataGridTextColumn();
            column5.Header = "Hierarchy Smells";
            column5.Binding = binding5;
            grid.Columns.Add(column5);

            Binding binding6 = new Binding("hotspotScore");
            DataGridTextColumn column6 = new DataGridTextColumn();
            column6.Header = "Hotspot score";
            column6.Binding = binding6;
            grid.Columns.Add(column6);

            Binding binding7 = new Binding("description");
            DataGridTextColumn column7 = new DataGridTextColumn();
            column7.Header = "Description";
            column7.Binding = binding7;
            // Description stays bound but hidden; the click handler reads item.description
            // straight from the selected item.
            column7.Visibility = Visibility.Hidden;
            grid.Columns.Add(column7);

            // Row background follows each item's isHotspot value through HotspotFormatConverter.
            setRowStyle(grid);

            return grid;
        }

        /// <summary>
        /// Shows the detected smells of the clicked hotspot row in the side panel. When nothing is
        /// selected, or the selection is not a HotspotItem, it returns without changing the panel.
        /// </summary>
        private void hotspotGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            DataGrid grid = (DataGrid)sender;

            HotspotItem item = null;
            if (grid.SelectedItem != null && grid.SelectedItem is HotspotItem) {
                item = (HotspotItem)grid.SelectedItem;
            }
            else {
                return;
            }

            if (item != null) {
                List<SmellDescriptionItem> list = item.description;

                // A class with an empty description list leaves the previous side panel content in
                // place.
                if (list.Count > 0) {
                    Bold bold1 = new Bold(new Run("Detected Smells:"));
                    bold1.FontSize = 18;
                    Paragraph para1 = new Paragraph();
                    para1.Inlines.Add(bold1);

                    Paragraph para2 = new Paragraph();
                    Bold bold;
                    Run run1, run2;
                    // Each smell becomes three runs in one paragraph: the bold name, the cause
                    // text, and the instances in red followed by two line breaks that separate it
                    // from the next smell.
                    foreach (SmellDescriptionItem element in list) {
                        bold = new Bold(new Run(element.smellName + ": "));
                        bold.FontSize = 16;
                        run1 = new Run(element.causeDescription);
                        run1.FontSize = 13;
                        run2 = new Run(element.instances + "\n\n");
                        run2.FontSize = 13;
                        run2.Foreground = Brushes.Red;
                        para2.Inlines.Add(bold);
                        para2.Inlines.Add(run1);
                        para2.Inlines.Add(run2);
                    }

                    FlowDocument doc = new FlowDocument();
                    doc.Blocks.Add(para1);
                    doc.Blocks.Add(para2);

                    MainRichTextbox.Document = doc;
                }
            }
        }

        /// <summary>
        /// Applies one style to every row; because the setter's value is a Binding, each row
        /// evaluates isHotspot on its own data item.
        /// </summary>
        private void setRowStyle(DataGrid grid) {
            Style rowStyle = new Style();
            rowStyle.TargetType = typeof(DataGridRow);

            Setter setter = new Setter();
            setter.Property = Control.BackgroundProperty;
            Binding b = new Binding("isHotspot");
            b.Converter = new HotspotFormatConverter();
            setter.Value = b;
            rowStyle.Setters.Add(setter);

            grid.RowStyle = rowStyle;
        }

        /// <summary>
        /// Design smells get no category children; the node itself opens the tab when
        /// double-clicked.
        /// </summary>
        private void createDesignSmellsCategoryItems(AnalyzedProject prj, TreeViewItem designSmellsItem) {
            designSmellsItem.Tag = prj;
            designSmellsItem.MouseDoubleClick += new MouseButtonEventHandler(designSmellsItem_MouseDoubleClick);
        }

        /// <summary>
        /// Opens the implementation smells of one project in an ImplSmellNavigationControl that is
        /// filled synchronously on the UI thread before it is placed in the tab.
        /// </summary>
        private void implSmellsItem_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            if (appManager.IsRestrictedFunctionality) {
                MessageBox.Show(AppConstants.LIMITED_FUNCTIONALITY_TRIAL, "Wellarex", MessageBoxButton.OK, MessageBoxImage.Warning);
                Logger.getInstance().log(AppConstants.LIMITED_FUNCTIONALITY_TRIAL);
                return;
            }
            AnalyzedProject prj = (AnalyzedProject)((TreeViewItem)MainTreeView.SelectedItem).Tag;

            string tabHeaderText = "Implementation Smells - " + prj.projectName;
            if (isTabAlreadyExists(tabHeaderText)) {
                this.MainTabControl.Visibility = Visibility.Visible;
                this.SummaryTabControl.Visibility = Visibility.Hidden;
                this.setFocusOnExistingTab(tabHeaderText);
                this.showEmptyDoc();
                return;
            }

            TabItem newTabItem = this.createNewTabItem(tabHeaderText);
            if (newTabItem == null)
                return;

            this.MainTabControl.Visibility = Visibility.Visible;
            this.SummaryTabControl.Visibility = Visibility.Hidden;

            List<ImplSmellItem> smellsList = prj.getImplSmellList();
            ImplSmellNavigationControl navCtrl = new ImplSmellNavigationControl(this, smellsList);
            navCtrl.populateSmells();
            newTabItem.Content = navCtrl;
            newTabItem.Focus();
            this.showEmptyDoc();
        }

        /// <summary>
        /// Builds a plain grid of one project's implementation smells, with a click handler that
        /// explains the selected smell in the side panel.
        /// </summary>
        private DataGrid populateImplSmells(AnalyzedProject project) {
            DataGrid grid = new DataGrid();
            grid.MouseLeftButtonUp += new MouseButtonEventHandler(implSmellsGrid_MouseLeftButtonUp);
            grid.AutoGenerateColumns = false;
            List<ImplSmellItem> smellsList = project.getImplSmellList();
            grid.ItemsSource = smellsList;

            Binding binding1 = new Binding("smellName");
            DataGridTextColumn column1 = new DataGridTextColumn();
            column1.Header = "Implementation Smell";
            column1.Binding = binding1;
            column1.Width = 250;
            grid.Columns.Add(column1);

            Binding binding2 = new Binding("namespaceName");
            DataGridTextColumn column2 = new DataGridTextColumn();
            column2.Header = "Namespace";
            column2.Binding = binding2;
            column2.Width = 230;
            grid.Columns.Add(column2);

            Binding binding3 = new Binding("className");
            DataGridTextColumn column3 = new DataGridTextColumn();
            column3.Header = "Class";
            column3.Binding = binding3;
            grid.Columns.Add(column3);

            Binding binding4 = new Binding("methodName");
            DataGridTextColumn column4 = new DataGridTextColumn();
            column4.Header = "Method";
            column4.Binding = binding4;
            grid.Columns.Add(column4);

            Binding binding7 = new Binding("description");
            DataGridTextColumn column7 = new DataGridTextColumn();
            column7.Header = "Description";
            column7.Binding = binding7;
            column7.Visibility = Visibility.Hidden;
            grid.Columns.Add(column7);

            return grid;
        }

        /// <summary>
        /// Shows the clicked smell's name and its definition, looked up by smellName, then the
        /// item's own description in red. It returns without change when no ImplSmellItem is
        /// selected.
        /// </summary>
        private void implSmellsGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            DataGrid grid = (DataGrid)sender;

            ImplSmellItem item = null;
            if (grid.SelectedItem != null && grid.SelectedItem is ImplSmellItem) {
                item = (ImplSmellItem)grid.SelectedItem;
            }
            else {
                return;
            }

            if (item != null) {
                string definition = ImpSmellConstants.getSmellDefinition(item.smellName);

                Bold bold1 = new Bold(new Run(item.smellName + ": "));
                bold1.FontSize = 16;
                Run run1 = new Run(definition);
                run1.FontSize = 13;
                Run run2 = new Run(item.description);
                run2.FontSize = 13;
                run2.Foreground = Brushes.Red;

                Paragraph para1 = new Paragraph();
                para1.Inlines.Add(bold1);
                para1.Inlines.Add(new LineBreak());
                para1.Inlines.Add(run1);

                Paragraph para2 = new Paragraph();
                para2.Inlines.Add(run2);

                FlowDocument doc = new FlowDocument();
                doc.Blocks.Add(para1);
                doc.Blocks.Add(para2);

                MainRichTextbox.Document = doc;
            }
        }

        /// <summary>
        /// Opens the design smells of one project. The four category lists are joined in a fixed
        /// order: abstraction, encapsulation, modularization, hierarchy. The navigation control is
        /// populated on the UI thread before the tab shows it.
        /// </summary>
        private void designSmellsItem_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            if (appManager.IsRestrictedFunctionality) {
                MessageBox.Show(AppConstants.LIMITED_FUNCTIONALITY_TRIAL, "Wellarex", MessageBoxButton.OK, MessageBoxImage.Warning);
                Logger.getInstance().log(AppConstants.LIMITED_FUNCTIONALITY_TRIAL);
                return;
            }
            AnalyzedProject prj = (AnalyzedProject)((TreeViewItem)MainTreeView.SelectedItem).Tag;

            string tabHeaderText = "Design Smells - " + prj.projectName;
            if (isTabAlreadyExists(tabHeaderText)) {
                this.MainTabControl.Visibility = Visibility.Visible;
                this.SummaryTabControl.Visibility = Visibility.Hidden;
                this.setFocusOnExistingTab(tabHeaderText);
                this.showEmptyDoc();
                return;
            }

            TabItem newTabItem = this.createNewTabItem(tabHeaderText);
            if (newTabItem == null)
                return;

            this.MainTabControl.Visibility = Visibility.Visible;
            this.SummaryTabControl.Visibility = Visibility.Hidden;

            List<DesignSmellItem> smellsList = new List<DesignSmellItem>();
            smellsList.AddRange(prj.getAbstractionSmellList());
            smellsList.AddRange(prj.getEncapsulationSmellList());
            smellsList.AddRange(prj.getModularizationSmellList());
            smellsList.AddRange(prj.getHierarchySmellList());
            SmellNavigationControl navCtrl = new SmellNavigationControl(this, smellsList);
            navCtrl.populateDesignSmells();
            newTabItem.Content = navCtrl;
            newTabItem.Focus();
            this.showEmptyDoc();
        }

        /// <summary>
        /// Adds class-level and method-level nodes under Metrics, each tagged with the project for
        /// its double-click handler.
        /// </summary>
        private void createMetricsCategoryItems(AnalyzedProject prj, TreeViewItem metricsItem) {
            TreeViewItem classMetricsItem = getTreeViewItem("Class-level Metrics", "pack://application:,,,/images/metrics.ico");
            classMetricsItem.Tag = prj;
            classMetricsItem.MouseDoubleClick += new MouseButtonEventHandler(classMetricsItemDoubleClick);
            metricsItem.Items.Add(classMetricsItem);

            TreeViewItem methodMetricsItem = getTreeViewItem("Method-level Metrics", "pack://application:,,,/images/metrics.ico");
            methodMetricsItem.Tag = prj;
            methodMetricsItem.MouseDoubleClick += new MouseButtonEventHandler(methodMetricsItem_MouseDoubleClick);
            metricsItem.Items.Add(methodMetricsItem);
        }

        /// <summary>
        /// Opens method-level metrics of one project in a MethodMetricsNavigation control and
        /// writes the metric explanations into the side panel.
        /// </summary>
        private void methodMetricsItem_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            if (appManager.IsRestrictedFunctionality) {
                MessageBox.Show(AppConstants.LIMITED_FUNCTIONALITY_TRIAL, "Wellarex", MessageBoxButton.OK, MessageBoxImage.Warning);
                Logger.getInstance().log(AppConstants.LIMITED_FUNCTIONALITY_TRIAL);
                return;
            }
            AnalyzedProject prj = (AnalyzedProject)((TreeViewItem)MainTreeView.SelectedItem).Tag;

            string tabHeaderText = "Method-level Metrics - " + prj.projectName;
            if (isTabAlreadyExists(tabHeaderText)) {
                this.MainTabControl.Visibility = Visibility.Visible;
                this.SummaryTabControl.Visibility = Visibility.Hidden;
                this.setFocusOnExistingTab(tabHeaderText);
                this.showMethodMetricsDoc();
                return;
            }

            TabItem newTabItem = this.createNewTabItem(tabHeaderText);
            if (newTabItem == null)
                return;

            this.MainTabControl.Visibility = Visibility.Visible;
            this.SummaryTabControl.Visibility = Visibility.Hidden;

            MethodMetricsNavigation navCtrl = new MethodMetricsNavigation(this, prj.getMethodMetricsList());
            navCtrl.populateMetrics();
            newTabItem.Content = navCtrl;
            newTabItem.Focus();
            this.showMethodMetricsDoc();
        }

        /// <summary>
        /// Lists every method metric with its description and threshold. The same index i feeds all
        /// three lookups, so MethodMetricDescription and getMethodMetricThreshold must cover at
        /// least as many entries as MethodMetricName.
        /// </summary>
        private void showMethodMetricsDoc() {
            Bold bold1 = new Bold(new Run("Method-level Metrics:"));
            bold1.FontSize = 16;
            Paragraph para1 = new Paragraph();
            para1.Inlines.Add(bold1);

            FlowDocument doc = new FlowDocument();
            doc.Blocks.Add(para1);

            for (int i = 0; i < AppConstants.MethodMetricName.Length; i++) {
                Bold bold = new Bold(new Run(AppConstants.MethodMetricName[i] + ": "));
                bold.FontSize = 13;
                Run run1 = new Run(AppConstants.MethodMetricDescription[i]);
                run1.FontSize = 13;
                Bold bold2 = new Bold(new Run("Threshold value: "));
                bold2.FontSize = 12;
                // The threshold is converted with ToString here, while showClassMetricsDoc passes
                // its threshold to Run as it is.
                Run run2 = new Run(AppConstants.getMethodMetricThreshold(i).ToString());
                run2.FontSize = 13;

                Paragraph para = new Paragraph();
                para.Inlines.Add(bold);
                para.Inlines.Add(run1);
                para.Inlines.Add(new LineBreak());
                para.Inlines.Add(bold2);
                para.Inlines.Add(run2);

                doc.Blocks.Add(para);
            }

            MainRichTextbox.Document = doc;
        }

        /// <summary>
        /// Builds a method metrics grid: one Method name column and three metric columns, each
        /// coloured by configureColumnData.
        /// </summary>
        private DataGrid populateMethodMetrics(AnalyzedProject project) {
            DataGrid grid = new DataGrid();
            grid.AutoGenerateColumns = false;

            List<MethodMetricsItem> metricsList = project.getMethodMetricsList();
            grid.ItemsSource = metricsList;

            Binding binding1 = new Binding("name");
            DataGridTextColumn column1 = new DataGridTextColumn();
            column1.Header = "Method";
            column1.Binding = binding1;
            grid.Columns.Add(column1);

            configureColumnData(grid, "loc", MetricsEnum.MLOC);
            configureColumnData(grid, "cc", MetricsEnum.CC);
            configureColumnData(grid, "pc", MetricsEnum.PC);

            return grid;
        }

        /// <summary>
        /// Focuses each main tab whose Tag equals the header text. Tabs are compared by Tag because
        /// the Header is a panel holding text and a close button, not a string; tabs with a null
        /// Tag are skipped.
        /// </summary>
        private void setFocusOnExistingTab(String tabHeaderText) {
            String existingTabHeaderText;
            foreach (TabItem tabItem in this.MainTabControl.Items) {
                existingTabHeaderText = (String) tabItem.Tag;
                if (existingTabHeaderText != null && existingTabHeaderText.Equals(tabHeaderText)) {
                    tabItem.Focus();
                }
            }
        }

        /// <summary>
        /// Returns true at the first main tab whose Tag equals the header text. The comparison is
        /// exact and case-sensitive, so "Hotspots - All" and "Hotspots - all" count as different
        /// tabs.
        /// </summary>
        private bool isTabAlreadyExists(String tabHeaderText) {
            String existingTabHeaderText;
            foreach (TabItem tabItem in this.MainTabControl.Items) {
                existingTabHeaderText = (String) tabItem.Tag;
                if (existingTabHeaderText != null && existingTabHeaderText.Equals(tabHeaderText))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Builds a design smell grid over the given list and lets populateDesignSmellsData add its
        /// columns and click handler.
        /// </summary>
        private DataGrid populateDesignSmells(AnalyzedProject project, List<DesignSmellItem> smellsList) {
            DataGrid grid = new DataGrid();
            grid.AutoGenerateColumns = false;
            grid.ItemsSource = smellsList;
            populateDesignSmellsData(grid);

            return grid;
        }

        /// <summary>
        /// Adds the click handler and columns. cause and instances are bound but hidden;
        /// dsGrid_MouseLeftButtonUp reads those values straight from the selected item.
        /// </summary>
        private void populateDesignSmellsData(DataGrid grid) {
            grid.MouseLeftButtonUp += new MouseButtonEventHandler(dsGrid_MouseLeftButtonUp);
            // Stops the grid from showing an extra blank row for adding new items, which a List
            // source would otherwise allow.
            grid.CanUserAddRows = false;

            Binding binding1 = new Binding("smellName");
            DataGridTextColumn column1 = new DataGridTextColumn();
            column1.Header = "Design Smell";
            column1.Binding = binding1;
            grid.Columns.Add(column1);

            Binding binding2 = new Binding("namespaceName");
            DataGridTextColumn column2 = new DataGridTextColumn();
            column2.Header = "Namespace";
            column2.Binding = binding2;
            grid.Columns.Add(column2);

            Binding binding3 = new Binding("className");
            DataGridTextColumn column3 = new DataGridTextColumn();
            column3.Header = "Class";
            column3.Binding = binding3;
            grid.Columns.Add(column3);

            Binding binding4 = new Binding("cause");
            DataGridTextColumn column4 = new DataGridTextColumn();
            column4.Binding = binding4;
            column4.Visibility = Visibility.Hidden;
            grid.Columns.Add(column4);

            Binding binding5 = new Binding("instances");
            DataGridTextColumn column5 = new DataGridTextColumn();
            column5.Binding = binding5;
            column5.Visibility = Visibility.Hidden;
            grid.Columns.Add(column5);
        }

        /// <summary>
        /// Opens class-level metrics of one project in a ClassMetricsNavigation control and writes
        /// the metric explanations into the side panel.
        /// </summary>
        private void classMetricsItemDoubleClick(object sender, MouseButtonEventArgs e) {
            if (appManager.IsRestrictedFunctionality) {
                MessageBox.Show(AppConstants.LIMITED_FUNCTIONALITY_TRIAL, "Wellarex", MessageBoxButton.OK, MessageBoxImage.Warning);
                Logger.getInstance().log(AppConstants.LIMITED_FUNCTIONALITY_TRIAL);
                return;
            }
            AnalyzedProject prj = (AnalyzedProject)((TreeViewItem)MainTreeView.SelectedItem).Tag;

            string tabHeaderText = "Class-level Metrics - " + prj.projectName;
            if (isTabAlreadyExists(tabHeaderText)) {
                this.MainTabControl.Visibility = Visibility.Visible;
                this.SummaryTabControl.Visibility = Visibility.Hidden;
                this.setFocusOnExistingTab(tabHeaderText);
                this.showClassMetricsDoc();
                return;
            }

            TabItem newTabItem = this.createNewTabItem(tabHeaderText);
            if (newTabItem == null)
                return;

            this.MainTabControl.Visibility = Visibility.Visible;
            this.SummaryTabControl.Visibility = Visibility.Hidden;

            ClassMetricsNavigation navCtrl = new ClassMetricsNavigation(this, prj.getClassMetricsList());
            navCtrl.populateMetrics();
            newTabItem.Content = navCtrl;
            newTabItem.Focus();
            this.showClassMetricsDoc();
        }

        /// <summary>
        /// Replaces the side panel with an empty document, used by views that have no explanation
        /// text.
        /// </summary>
        private void showEmptyDoc() {
            FlowDocument doc = new FlowDocument();

            this.MainRichTextbox.Document = doc;
        }

        /// <summary>
        /// Lists every class metric with its description and threshold, indexed by the same i, so
        /// ClassMetricDescription and getClassMetricThreshold must cover every entry of
        /// ClassMetricName.
        /// </summary>
        private void showClassMetricsDoc() {
            Bold bold1 = new Bold(new Run("Class-level Metrics:"));
            bold1.FontSize = 16;
            Paragraph para1 = new Paragraph();
            para1.Inlines.Add(bold1);

            FlowDocument doc = new FlowDocument();
            doc.Blocks.Add(para1);

            for (int i = 0; i < AppConstants.ClassMetricName.Length; i++) {
                Bold bold = new Bold(new Run(AppConstants.ClassMetricName[i] + ": "));
                bold.FontSize = 13;
                Run run1 = new Run(AppConstants.ClassMetricDescription[i]);
                run1.FontSize = 13;
                Bold bold2 = new Bold(new Run("Threshold value: "));
                bold2.FontSize = 12;
                Run run2 = new Run(AppConstants.getClassMetricThreshold(i));
                run2.FontSize = 13;

                Paragraph para = new Paragraph();
                para.Inlines.Add(bold);
                para.Inlines.Add(run1);
                para.Inlines.Add(new LineBreak());
                para.Inlines.Add(bold2);
                para.Inlines.Add(run2);

                doc.Blocks.Add(para);
            }

            MainRichTextbox.Document = doc;
        }

        /// <summary>
        /// Summary tabs skip the MAX_TABS check and get the close handler that clears the whole
        /// summary tab control.
        /// </summary>
        private TabItem createNewSummaryTabItem(String headerText) {
            TabItem newTabItem = createClosableTabItem(headerText, false);
            this.SummaryTabControl.Items.Add(newTabItem);
            return newTabItem;
        }

        /// <summary>
        /// Refuses to add a tab when the main tab control already holds more than
        /// AppConstants.MAX_TABS tabs. The comparison is strict, so a tab is still added when the
        /// count equals MAX_TABS, and the control can reach MAX_TABS + 1 tabs.
        /// </summary>
        private TabItem createNewTabItem(String headerText) {
            if (this.MainTabControl.Items.Count > AppConstants.MAX_TABS) {
                MessageBox.Show("There are too many tabs open; please close some of them and try again.", "Wellarex", MessageBoxButton.OK, MessageBoxImage.Warning);
                return null;
            }

            TabItem newTabItem = createClosableTabItem(headerText, true);
            this.MainTabControl.Items.Add(newTabItem);
            return newTabItem;
        }

        /// <summary>
        /// Builds a tab whose header is a horizontal panel with the text and a small X button. The
        /// button's Tag holds the tab so the click handler can find it, and the tab's Tag holds the
        /// plain header text that isTabAlreadyExists and setFocusOnExistingTab compare against.
        /// </summary>
        private TabItem createClosableTabItem(String headerText, bool isMainTabControlItem) {
            TabItem newTabItem = new TabItem();

            StackPanel headerPanel = new StackPanel();
            headerPanel.Orientation = Orientation.Horizontal;

            TextBlock headerTextBlock = new TextBlock();
            headerTextBlock.Text = headerText;
            headerPanel.Children.Add(headerTextBlock);

            Button closeButton = new Button();

            closeButton.Content = "X";
            closeButton.FontSize = 10;
            closeButton.Margin = new Thickness(5, 0, 0, 0);
            closeButton.Tag = newTabItem;
            // Main tabs close one at a time, while the summary close button clears the whole
            // summary tab control.
            if (isMainTabControlItem)
                closeButton.Click += new RoutedEventHandler(closeButton_Click);
            else
                closeButton.Click += new RoutedEventHandler(summaryCloseButton_Click);

            headerPanel.Children.Add(closeButton);

            newTabItem.Header = headerPanel;
            newTabItem.Tag = headerText;

            return newTabItem;
        }

        /// <summary>
        /// Clears every summary tab, not only the one whose button was clicked.
        /// </summary>
        private void summaryCloseButton_Click(object sender, RoutedEventArgs e) {
            this.SummaryTabControl.Items.Clear();
        }

        /// <summary>
        /// Finds the tab through the button's Tag set in createClosableTabItem and removes only
        /// that tab.
        /// </summary>
        private void closeButton_Click(object sender, RoutedEventArgs e) {
            Button tabCloseButton = (Button)sender;
            TabItem itemToRemove = (TabItem)tabCloseButton.Tag;
            MainTabControl.Items.Remove(itemToRemove);
        }

        /// <summary>
        /// Builds a class metrics grid: one Class name column followed by twelve metric columns,
        /// each coloured by configureColumnData.
        /// </summary>
        private DataGrid populateClassMetrics(AnalyzedProject project) {
            DataGrid grid = new DataGrid();
            grid.AutoGenerateColumns = false;

            List<ClassMetricsItem> metricsList = project.getClassMetricsList();
            grid.ItemsSource = metricsList;

            Binding binding1 = new Binding("name");
            DataGridTextColumn column1 = new DataGridTextColumn();
            column1.Header = "Class";
            column1.Binding = binding1;
            grid.Columns.Add(column1);

            configureColumnData(grid, "nof", MetricsEnum.NOF);
            configureColumnData(grid, "nom", MetricsEnum.NOM);
            configureColumnData(grid, "nop", MetricsEnum.NOP);
            configureColumnData(grid, "nopf", MetricsEnum.NOPF);
            configureColumnData(grid, "nopm", MetricsEnum.NOPM);
            configureColumnData(grid, "loc", MetricsEnum.LOC);
            configureColumnData(grid, "wmc", MetricsEnum.WMC);
            configureColumnData(grid, "nc", MetricsEnum.NC);
            configureColumnData(grid, "dit", MetricsEnum.DIT);
            configureColumnData(grid, "lcom", MetricsEnum.LCOM);
            configureColumnData(grid, "fanIn", MetricsEnum.FANIN);
            configureColumnData(grid, "fanOut", MetricsEnum.FANOUT);

            return grid;
        }

        /// <summary>
        /// Adds one metric column. The same property is bound twice: once for the cell text, and
        /// once through MetricFormatConverter with the metric kind as parameter for the cell
        /// background. The header is the field name in upper case, so fanIn shows as FANIN.
        /// </summary>
        private void configureColumnData(DataGrid grid, string fieldName, MetricsEnum mEnum) {
            Binding binding = new Binding(fieldName);

            Style style = new Style();
            Setter setter = new Setter();
            setter.Property = Control.BackgroundProperty;
            Binding b = new Binding(fieldName);
            b.Converter = new MetricFormatConverter();
            b.ConverterParameter = mEnum;
            setter.Value = b;
            style.Setters.Add(setter);

            DataGridTextColumn column = new DataGridTextColumn();
            column.Header = fieldName.ToUpper();
            column.Binding = binding;
            column.CellStyle = style;
            grid.Columns.Add(column);
        }

        private TreeViewItem getTreeViewItem(String name, String imageSource) {
            TreeViewItem item = new TreeViewItem();

            StackPanel headerPanel = new StackPanel();
            headerPanel.Orientation = Orientation.Horizontal;

            Image image = new Image();
            image.Source = new BitmapImage(new Uri(imageSource));
            image.Width = 24;
            image.Height = 24;

            TextBlock headerTextBlock = new TextBlock();
            headerTextBlock.Text = name;

            headerPanel.Children.Add(image);
            headerPanel.Children.Add(headerTextBlock);

            item.Header = headerPanel;

            return item;

        }

        /// <summary>
        /// Shows the metrics and smells detection window modally over this window. If it reports
        /// the analysis as completed, the list passed in is returned as it is; otherwise a new
        /// empty list is returned.
        /// </summary>
        private List<AnalyzedProject> prepareAnalyzedProjects(List<SM_Project> smProjectList, List<AnalyzedProject> analyzedPrjListParam) {
            List<AnalyzedProject> analyzedPrjList = analyzedPrjListParam;

            MetricsAndSmellsDetectionWindow maed = new MetricsAndSmellsDetectionWindow(analyzedPrjList);
            maed.Owner = this;
            maed.ShowDialog();

            if (maed.isAnalysisCompleted()) {
                return analyzedPrjList;
            }
            else {
                List<AnalyzedProject> tempList = new List<AnalyzedProject>();
                return tempList;
            }
        }

        /// <summary>
        /// Explains the clicked design smell: its definition, the description of its cause, and its
        /// instances in red. It returns without change when no DesignSmellItem is selected.
        /// </summary>
        private void dsGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            DataGrid grid = (DataGrid) sender;

            DesignSmellItem item = null;
            if (grid.SelectedItem != null && grid.SelectedItem is DesignSmellItem) {
                item = (DesignSmellItem) grid.SelectedItem;
            }
            else {
                return;
            }

            if (item != null) {
                // Two separate lookups: the definition is keyed by the smell name, the explanation
                // by the item's cause value.
                string definition = SmellConstants.getSmellDefinition(item.smellName);
                string causeDescription = SmellConstants.getSmellCauseDescription(item.cause);

                Bold bold1 = new Bold(new Run(item.smellName + ": "));
                bold1.FontSize = 16;
                Run run1 = new Run(definition);
                run1.FontSize = 13;
                Bold bold2 = new Bold(new Run("Cause of the smell: "));
                bold2.FontSize = 14;
                Run run2 = new Run(causeDescription);
                run2.FontSize = 13;
                Run run3 = new Run(item.instances);
                run3.FontSize = 13;
                run3.Foreground = Brushes.Red;

                Paragraph para1 = new Paragraph();
                para1.Inlines.Add(bold1);
                para1.Inlines.Add(new LineBreak());
                para1.Inlines.Add(run1);

                Paragraph para2 = new Paragraph();
                para2.Inlines.Add(bold2);
                para2.Inlines.Add(new LineBreak());
                para2.Inlines.Add(run2);
                para2.Inlines.Add(run3);

                FlowDocument doc = new FlowDocument();
                doc.Blocks.Add(para1);
                doc.Blocks.Add(para2);

                MainRichTextbox.Document = doc;
            }
        }

        private void aboutWellarex_Click(object sender, RoutedEventArgs e) {
            // The about window receives the license type read at start-up.
            AboutWindow win = new AboutWindow(appManager.LicenseType);
            win.ShowDialog();
        }

        /// <summary>
        /// Export needs analyzed projects and a license other than Trial. The export window is
        /// labelled with the batch file in batch mode and with the solution path otherwise.
        /// </summary>
        private void exportMenuItem_Click(object sender, RoutedEventArgs e) {
            List<AnalyzedProject> analyzedPrjList = appManager.AnalyzedPrjList;
            if (analyzedPrjList == null || analyzedPrjList.Count == 0) {
                MessageBox.Show("Please select a solution file first and analyze the projects, then attempt to export the analyzed information.", "Wellarex", MessageBoxButton.OK, MessageBoxImage.Warning);
                Logger.getInstance().log("Please select a solution file first and analyze the projects, then attempt to export the analyzed information.");
                return;
            }

            if (appManager.LicenseType.Equals(LicenseType.Trial)) {
                MessageBox.Show(AppConstants.LIMITED_FUNCTIONALITY_TRIAL_VERSION, "Wellarex", MessageBoxButton.OK, MessageBoxImage.Warning);
                Logger.getInstance().log(AppConstants.LIMITED_FUNCTIONALITY_TRIAL_VERSION);
                return;
            }

            String solOrBatch;
            if (appManager.IsBatchAnalysisMode) {
                solOrBatch = appManager.BatchFile;
            } else {
                solOrBatch = appManager.SolutionName;
            }
            ExportSelectionWindow msw = new ExportSelectionWindow(solOrBatch, analyzedPrjList);
            msw.ShowDialog();
        }

        /// <summary>
        /// Opens one design smell tab covering every analyzed project.
        /// </summary>
        private void designSmellMenu_Click(object sender, RoutedEventArgs e) {
            if (appManager.IsRestrictedFunctionality) {
                MessageBox.Show(AppConstants.LIMITED_FUNCTIONALITY_TRIAL, "Wellarex", MessageBoxButton.OK, MessageBoxImage.Warning);
                Logger.getInstance().log(AppConstants.LIMITED_FUNCTIONALITY_TRIAL);
                return;
            }

            string tabHeaderText = "Design Smells - All";
            if (isTabAlreadyExists(tabHeaderText)) {
                this.MainTabControl.Visibility = Visibility.Visible;
                this.SummaryTabControl.Visibility = Visibility.Hidden;
                this.setFocusOnExistingTab(tabHeaderText);
                this.showEmptyDoc();
                return;
            }

            // Stored in the field rather than a local because showAllSmells puts the control into
            // it later from a dispatcher delegate.
            tabItem = this.createNewTabItem(tabHeaderText);
            if (tabItem == null)
                return;

            this.MainTabControl.Visibility = Visibility.Visible;
            this.SummaryTabControl.Visibility = Visibility.Hidden;

            List<DesignSmellItem> smellsList = new List<DesignSmellItem>();
            // Projects are taken in list order, and within each project the four categories in the
            // same fixed order as the per-project view.
            foreach (AnalyzedProject prj in appManager.AnalyzedPrjList) {
                smellsList.AddRange(prj.getAbstractionSmellList());
                smellsList.AddRange(prj.getEncapsulationSmellList());
                smellsList.AddRange(prj.getModularizationSmellList());
                smellsList.AddRange(prj.getHierarchySmellList());
            }
            SmellNavigationControl navCtrl = new SmellNavigationControl(this, smellsList);
            // The worker thread does no population itself. populateAndShowDesignSmells hands it
            // straight back to the UI thread through Dispatcher.Invoke, because
            // SmellNavigationControl and the tab are UI objects. This handler returns first, so the
            // tab appears empty and is filled once the queued delegate runs.
            Thread t = new Thread(populateAndShowDesignSmells);
            t.Start(navCtrl);
        }

        /// <summary>
        /// Runs on the worker thread started by implSmellMenu_Click, but does all its work inside
        /// Dispatcher.Invoke on the UI thread. There the control is populated and then placed into
        /// tabItemImpl.
        /// </summary>
        private void populateAndShowImplSmells(object obj) {
            ImplSmellNavigationControl navCtrl = (ImplSmellNavigationControl)obj;

            this.Dispatcher.Invoke(delegate()
            {
                navCtrl.populateSmells();
                this.showAllImplSmells(navCtrl);
            });
        }
        /// <summary>
        /// Puts the control into the tab held by tabItemImpl and focuses it. Called from the UI
        /// thread, as populateAndShowImplSmells does, Dispatcher.Invoke runs the delegate at once
        /// instead of queuing it.
        /// </summary>
        internal void showAllImplSmells(ImplSmellNavigationControl smellNavigation) {
            this.Dispatcher.Invoke(delegate() {
                tabItemImpl.Content = smellNavigation;
                tabItemImpl.Focus();
                this.showEmptyDoc();
            });
        }

        /// <summary>
        /// Design smell counterpart of showAllImplSmells. It reads the tabItem field only when the
        /// delegate runs, so that field must still refer to the "Design Smells - All" tab at that
        /// moment.
        /// </summary>
        internal void showAllSmells(SmellNavigationControl smellNavigation) {
            this.Dispatcher.Invoke(delegate()
            {
                tabItem.Content = smellNavigation;
                tabItem.Focus();
                this.showEmptyDoc();
            });
        }

        private void populateAndShowDesignSmells(object obj) {
            // obj must be the SmellNavigationControl passed to Thread.Start, or the cast throws on
            // the worker thread.
            SmellNavigationControl navCtrl = (SmellNavigationControl) obj;

            this.Dispatcher.Invoke(delegate() 
            {
                navCtrl.populateDesignSmells();
                this.showAllSmells(navCtrl);
            });
        }

        /// <summary>
        /// Same effect as double-clicking the summary tree node: the summary tab control is cleared
        /// and a new summary tab is built.
        /// </summary>
        private void summaryMenu_Click(object sender, RoutedEventArgs e) {
            MainTabControl.Visibility = Visibility.Hidden;
            SummaryTabControl.Items.Clear();
            showSummary(appManager.AnalyzedPrjList);
        }

        /// <summary>
        /// Opens one hotspot grid for all analyzed projects together.
        /// </summary>
        private void hotspotMenu_Click(object sender, RoutedEventArgs e) {
            if (appManager.IsRestrictedFunctionality) {
                MessageBox.Show(AppConstants.LIMITED_FUNCTIONALITY_TRIAL, "Wellarex", MessageBoxButton.OK, MessageBoxImage.Warning);
                Logger.getInstance().log(AppConstants.LIMITED_FUNCTIONALITY_TRIAL);
                return;
            }
            
            string tabHeaderText = "Hotspots - All";
            if (isTabAlreadyExists(tabHeaderText)) {
                this.MainTabControl.Visibility = Visibility.Visible;
                this.SummaryTabControl.Visibility = Visibility.Hidden;
                this.setFocusOnExistingTab(tabHeaderText);
                this.showHotspotDoc();
                return;
            }

            TabItem newTabItem = this.createNewTabItem(tabHeaderText);
            if (newTabItem == null)
                return;

            this.MainTabControl.Visibility = Visibility.Visible;
            this.SummaryTabControl.Visibility = Visibility.Hidden;

            DataGrid hotspotGrid = populateHotspots_All();

            hotspotGrid.IsReadOnly = true;
            newTabItem.Content = hotspotGrid;
            newTabItem.Focus();
            showHotspotDoc();
        }

        /// <summary>
        /// Works like populateHotspots but across all projects. The lists are merged first, so the
        /// sort and the total score passed to markHotspots cover every project at once rather than
        /// each one separately.
        /// </summary>
        private DataGrid populateHotspots_All() {
            DataGrid grid = new DataGrid();
            grid.MouseLeftButtonUp += new MouseButtonEventHandler(hotspotGrid_MouseLeftButtonUp);
            grid.AutoGenerateColumns = false;
            List<HotspotItem> hotspotList = new List<HotspotItem>();
            foreach (AnalyzedProject analyzedPrj in appManager.AnalyzedPrjList) {
                hotspotList.AddRange(analyzedPrj.getHotspotList());
            }
            hotspotList.Sort();
            int totalHotspotScore = appManager.getTotalHotspotScore(hotspotList);
            appManager.markHotspots(hotspotList, totalHotspotScore);
            grid.ItemsSource = hotspotList;

            Binding binding11 = new Binding("nsName");
            DataGridTextColumn column11 = new DataGridTextColumn();
            column11.Header = "Namespace";
            column11.Binding = binding11;
            column11.Width = 230;
            grid.Columns.Add(column11);

            Binding binding1 = new Binding("typeName");
            DataGridTextColumn column1 = new DataGridTextColumn();
            column1.Header = "Class";
            column1.Binding = binding1;
            grid.Columns.Add(column1);

            Binding binding2 = new Binding("absSmellsCount");
            DataGridTextColumn column2 = new DataGridTextColumn();
            column2.Header = "Abstraction Smells";
            column2.Binding = binding2;
            grid.Columns.Add(column2);

            Binding binding3 = new Binding("encSmellsCount");
            DataGridTextColumn column3 = new DataGridTextColumn();
            column3.Header = "Encapsulation Smells";
            column3.Binding = binding3;
            grid.Columns.Add(column3);

            Binding binding4 = new Binding("modSmellsCount");
            DataGridTextColumn column4 = new DataGridTextColumn();
            column4.Header = "Modularization Smells";
            column4.Binding = binding4;
            grid.Columns.Add(column4);

            Binding binding5 = new Binding("hieSmellsCount");
            DataGridTextColumn column5 = new DataGridTextColumn();
            column5.Header = "Hierarchy Smells";
            column5.Binding = binding5;
            grid.Columns.Add(column5);

            Binding binding6 = new Binding("hotspotScore");
            DataGridTextColumn column6 = new DataGridTextColumn();
            column6.Header = "Hotspot score";
            column6.Binding = binding6;
            grid.Columns.Add(column6);

            Binding binding7 = new Binding("description");
            DataGridTextColumn column7 = new DataGridTextColumn();
            column7.Header = "Description";
            column7.Binding = binding7;
            column7.Visibility = Visibility.Hidden;
            grid.Columns.Add(column7);

            setRowStyle(grid);

            return grid;
        }

        /// <summary>
        /// Opens class-level metrics of all projects in one navigation control.
        /// </summary>
        private void classMetricsMenu_Click(object sender, RoutedEventArgs e) {
            if (appManager.IsRestrictedFunctionality) {
                MessageBox.Show(AppConstants.LIMITED_FUNCTIONALITY_TRIAL, "Wellarex", MessageBoxButton.OK, MessageBoxImage.Warning);
                Logger.getInstance().log(AppConstants.LIMITED_FUNCTIONALITY_TRIAL);
                return;
            }
            
            string tabHeaderText = "Class-level Metrics - All";
            if (isTabAlreadyExists(tabHeaderText)) {
                this.MainTabControl.Visibility = Visibility.Visible;
                this.SummaryTabControl.Visibility = Visibility.Hidden;
                this.setFocusOnExistingTab(tabHeaderText);
                this.showClassMetricsDoc();
                return;
            }

            TabItem newTabItem = this.createNewTabItem(tabHeaderText);
            if (newTabItem == null)
                return;

            this.MainTabControl.Visibility = Visibility.Visible;
            this.SummaryTabControl.Visibility = Visibility.Hidden;

            ClassMetricsNavigation navCtrl = new ClassMetricsNavigation(this, populateClassMetrics_All());
            navCtrl.populateMetrics();
            newTabItem.Content = navCtrl;
            newTabItem.Focus();

            showClassMetricsDoc();
        }

        /// <summary>
        /// Joins each project's class metrics in project order; with no projects the result is an
        /// empty list.
        /// </summary>
        private List<ClassMetricsItem> populateClassMetrics_All() {
            List<ClassMetricsItem> metricsList = new List<ClassMetricsItem>();
            foreach (AnalyzedProject analyzedPrj in appManager.AnalyzedPrjList) {
                metricsList.AddRange(analyzedPrj.getClassMetricsList());
            }

            return metricsList;
        }

        /// <summary>
        /// Opens method-level metrics of all projects in one navigation control.
        /// </summary>
        private void methodMetricsMenu_Click(object sender, RoutedEventArgs e) {
            if (appManager.IsRestrictedFunctionality) {
                MessageBox.Show(AppConstants.LIMITED_FUNCTIONALITY_TRIAL, "Wellarex", MessageBoxButton.OK, MessageBoxImage.Warning);
                Logger.getInstance().log(AppConstants.LIMITED_FUNCTIONALITY_TRIAL);
                return;
            }
            
            string tabHeaderText = "Method-level Metrics - All";
            if (isTabAlreadyExists(tabHeaderText)) {
                this.MainTabControl.Visibility = Visibility.Visible;
                this.SummaryTabControl.Visibility = Visibility.Hidden;
                this.setFocusOnExistingTab(tabHeaderText);
                this.showMethodMetricsDoc();
                return;
            }

            TabItem newTabItem = this.createNewTabItem(tabHeaderText);
            if (newTabItem == null)
                return;

            this.MainTabControl.Visibility = Visibility.Visible;
            this.SummaryTabControl.Visibility = Visibility.Hidden;

            MethodMetricsNavigation navCtrl = new MethodMetricsNavigation(this, populateMethodMetrics_All());
            navCtrl.populateMetrics();
            newTabItem.Content = navCtrl;
            newTabItem.Focus();
            this.showMethodMetricsDoc();
        }

        /// <summary>
        /// Joins each project's method metrics in project order; with no projects the result is an
        /// empty list.
        /// </summary>
        private List<MethodMetricsItem> populateMethodMetrics_All() {
            List<MethodMetricsItem> metricsList = new List<MethodMetricsItem>();
            foreach (AnalyzedProject analyzedPrj in appManager.AnalyzedPrjList) {
                metricsList.AddRange(analyzedPrj.getMethodMetricsList());
            }

            return metricsList;
        }

        private void closeAnalysisMenuItem_Click(object sender, RoutedEventArgs e) {
            // Clears data, tabs, tree and side panel, after which enableDisableMenuItems switches
            // the menus to match the project list that remains.
            clearCurrentSession();
        }

        private void exitMenuItem_Click(object sender, RoutedEventArgs e) {
            // Ends the WPF application through the current Application object.
            System.Windows.Application.Current.Shutdown();
        }

        /// <summary>
        /// Enables the analysis menus, including both treemap menus, only when at least one
        /// analyzed project exists; a null or empty list disables all of them.
        /// </summary>
        private void enableDisableMenuItems() {
            bool activate;
            List<AnalyzedProject> analyzedPrjList = appManager.AnalyzedPrjList;
            if (analyzedPrjList != null && analyzedPrjList.Count > 0)
                activate = true;
            else
                activate = false;

            designSmellMenu.IsEnabled = activate;
            implSmellMenu.IsEnabled = activate;
            hotspotMenu.IsEnabled = activate;
            classMetricsMenu.IsEnabled = activate;
            methodMetricsMenu.IsEnabled = activate;
            DSM.IsEnabled = activate;
            summaryMenu.IsEnabled = activate;
            exportMenuItem.IsEnabled = activate;
            closeAnalysis.IsEnabled = activate;

            this.implSmellTreemapMenu.IsEnabled = activate;
            this.designSmellTreemapMenu.IsEnabled = activate;
        }

        /// <summary>
        /// BatchWindow works on appManager directly. The analysis starts only when the window
        /// leaves IsBatchAnalysisMode set to true, so closing it otherwise changes nothing here.
        /// </summary>
        private void SelectBatchMenuItem_Click(object sender, RoutedEventArgs e) {
            BatchWindow dialog = new BatchWindow(appManager);
            dialog.ShowDialog();

            if (appManager.IsBatchAnalysisMode) {
                clearCurrentSession();
                showAnalyzer();
            }
        }

        private void implSmellMenu_Click(object sender, RoutedEventArgs e) {
            if (appManager.IsRestrictedFunctionality) {
                MessageBox.Show(AppConstants.LIMITED_FUNCTIONALITY_TRIAL, "Wellarex", MessageBoxButton.OK, MessageBoxImage.Warning);
                Logger.getInstance().log(AppConstants.LIMITED_FUNCTIONALITY_TRIAL);
                return;
            }
            
            string tabHeaderText = "Implementation Smells - All";
            if (isTabAlreadyExists(tabHeaderText)) {
                this.MainTabControl.Visibility = Visibility.Visible;
                this.SummaryTabControl.Visibility = Visibility.Hidden;
                this.setFocusOnExistingTab(tabHeaderText);
                this.showEmptyDoc();
                return;
            }

            // Stored in the field because showAllImplSmells fills it after this handler has
            // returned.
            tabItemImpl = this.createNewTabItem(tabHeaderText);
            if (tabItemImpl == null)
                return;

            this.MainTabControl.Visibility = Visibility.Visible;
            this.SummaryTabControl.Visibility = Visibility.Hidden;

            List<ImplSmellItem> smellsList = new List<ImplSmellItem>();
            foreach (AnalyzedProject prj in appManager.AnalyzedPrjList) {
                smellsList.AddRange(prj.getImplSmellList());
            }
            // Unlike the per-project handler, population is deferred: the thread below hands it
            // back to the UI thread, and the tab is filled when that delegate runs.
            ImplSmellNavigationControl navCtrl = new ImplSmellNavigationControl(this, smellsList);
            Thread t = new Thread(populateAndShowImplSmells);
            t.Start(navCtrl);
        }

        /// <summary>
        /// Builds a plain grid of implementation smells merged from every project, in project
        /// order, with the same columns and click handler as populateImplSmells.
        /// </summary>
        private DataGrid populateImplSmells_All() {
            DataGrid grid = new DataGrid();
            grid.MouseLeftButtonUp += new MouseButtonEventHandler(implSmellsGrid_MouseLeftButtonUp);
            grid.AutoGenerateColumns = false;
            List<ImplSmellItem> smellsList = new List<ImplSmellItem>();
            foreach (AnalyzedProject analyzedPrj in appManager.AnalyzedPrjList) {
                smellsList.AddRange(analyzedPrj.getImplSmellList());
            }
            grid.ItemsSource = smellsList;

            Binding binding1 = new Binding("smellName");
            DataGridTextColumn column1 = new DataGridTextColumn();
            column1.Header = "Implementation Smell";
            column1.Binding = binding1;
            column1.Width = 250;
            grid.Columns.Add(column1);

            Binding binding2 = new Binding("namespaceName");
            DataGridTextColumn column2 = new DataGridTextColumn();
            column2.Header = "Namespace";
            column2.Binding = binding2;
            column2.Width = 230;
            grid.Columns.Add(column2);

            Binding binding3 = new Binding("className");
            DataGridTextColumn column3 = new DataGridTextColumn();
            column3.Header = "Class";
            column3.Binding = binding3;
            grid.Columns.Add(column3);

            Binding binding4 = new Binding("methodName");
            DataGridTextColumn column4 = new DataGridTextColumn();
            column4.Header = "Method";
            column4.Binding = binding4;
            grid.Columns.Add(column4);

            Binding binding7 = new Binding("description");
            DataGridTextColumn column7 = new DataGridTextColumn();
            column7.Header = "Description";
            column7.Binding = binding7;
            column7.Visibility = Visibility.Hidden;
            grid.Columns.Add(column7);

            return grid;
        }

        /// <summary>
        /// Starts a trend analysis: session data and UI are cleared and batch mode is turned off
        /// before the modal trend window opens with appManager and this window.
        /// </summary>
        private void trendAnalysis_Click(object sender, RoutedEventArgs e) {
            appManager.clearCurrentSession();
            appManager.IsBatchAnalysisMode = false;
            clearCurrentSession();
            TrendAnalysisWindow taWindow = new TrendAnalysisWindow(appManager, this);
            taWindow.ShowDialog();
        }

        /// <summary>
        /// Receives trend results. Each unit's projects pass through the detection dialog in turn.
        /// Then the single-solution menus are disabled, the trend summary is built and shown, and
        /// the tree gets a summary node plus two trend nodes. Here the line-count limit only sets
        /// IsRestrictedFunctionality; no warning box is shown.
        /// </summary>
        internal void showTrend(List<TrendAnalysisUnit> dtoList) {
            appManager.projects_trendAnalysis = dtoList;
            foreach (TrendAnalysisUnit taDTO in dtoList) {
                // Replaces each unit's list with the dialog result, which is empty if detection
                // did not complete for that unit.
                taDTO.analyzedProjectList = prepareAnalyzedProjects(taDTO.projectList, taDTO.analyzedProjectList);
            }

            enableDisableMenuItems_trendAnalysis();

            showSummaryTrendAnalysis();
            addTrendSummaryToTreeView();
            appManager.IsRestrictedFunctionality = false;
            populateTreeViewTrendAnalysis();

            // Computed from every project of every unit rather than from a solution summary as in
            // showResults; with a Trial license, a sum above 50000 restricts the trend views.
            appManager.TotalLOC = computeTotalLOC();
            if (appManager.LicenseType.Equals(LicenseType.Trial) && appManager.TotalLOC > 50000) {
                appManager.IsRestrictedFunctionality = true;
            }
        }

        /// <summary>
        /// Adds getFileLOC of every analyzed project across all trend units into a double. Units
        /// with empty project lists add nothing, so when all lists are empty the total is 0.
        /// </summary>
        private double computeTotalLOC() {
            double totalLOC = 0;
            foreach (TrendAnalysisUnit taDTO in appManager.projects_trendAnalysis) {
                foreach (AnalyzedProject analyzedProject in taDTO.analyzedProjectList) {
                    totalLOC = totalLOC + analyzedProject.getProject().getFileLOC();
                }
            }
            return totalLOC;
        }

        /// <summary>
        /// Clears the whole tree first, so it must run before populateTreeViewTrendAnalysis appends
        /// the two trend nodes after this one.
        /// </summary>
        private void addTrendSummaryToTreeView() {
            TreeViewItem summaryTreeViewItem = getTreeViewItem("Trend analysis summary", "pack://application:,,,/images/trendAnalysis_new.ico");
            summaryTreeViewItem.MouseDoubleClick += new MouseButtonEventHandler(trendSummaryTreeViewItemDoubleClick);
            MainTreeView.Items.Clear();
            MainTreeView.Items.Add(summaryTreeViewItem);
        }

        /// <summary>
        /// Shows the main tab control and focuses or recreates the trend summary tab; unlike the
        /// solution summary, nothing is cleared first.
        /// </summary>
        private void trendSummaryTreeViewItemDoubleClick(object sender, MouseButtonEventArgs e) {
            this.MainTabControl.Visibility = Visibility.Visible;
            SummaryTabControl.Visibility = Visibility.Hidden;
            showTAsummary();
        }

        /// <summary>
        /// Adds the design and implementation smell trend nodes; each builds its view on first
        /// double-click.
        /// </summary>
        private void populateTreeViewTrendAnalysis() {
            TreeViewItem dsTrendTreeViewItem = getTreeViewItem("Design smells trend", "pack://application:,,,/images/designSmell.ico");
            dsTrendTreeViewItem.MouseDoubleClick += new MouseButtonEventHandler(dsTrendTreeViewItemDoubleClick);
            MainTreeView.Items.Add(dsTrendTreeViewItem);

            TreeViewItem isTrendTreeViewItem = getTreeViewItem("Implementation smells trend", "pack://application:,,,/images/implSmell.ico");
            isTrendTreeViewItem.MouseDoubleClick += new MouseButtonEventHandler(isTrendTreeViewItemDoubleClick);
            MainTreeView.Items.Add(isTrendTreeViewItem);
        }

        /// <summary>
        /// Builds the implementation smells trend view on first use and caches it; later
        /// double-clicks reuse the same instance. The grid height is the window height minus 500
        /// but never below 300, so a 1040-high window gives 540 and a 700-high one gives 300.
        /// </summary>
        private void isTrendTreeViewItemDoubleClick(object sender, MouseButtonEventArgs e) {
            if (appManager.IsRestrictedFunctionality) {
                MessageBox.Show(AppConstants.LIMITED_FUNCTIONALITY_TRIAL, "Wellarex", MessageBoxButton.OK, MessageBoxImage.Warning);
                Logger.getInstance().log(AppConstants.LIMITED_FUNCTIONALITY_TRIAL);
                return;
            }
            if (isTrendAnalysisView == null) {
                isTrendAnalysisView = new TrendAnalysisView(TAView.IMPLSMELL);
                isTrendAnalysisView.populate(appManager.projects_trendAnalysis);
                isTrendAnalysisView.dataGrid.Height = Math.Max(this.Height - 500, 300);
            }

            string tabHeaderText = "Implementation smells trend";
            if (isTabAlreadyExists(tabHeaderText)) {
                this.MainTabControl.Visibility = Visibility.Visible;
                this.SummaryTabControl.Visibility = Visibility.Hidden;
                this.setFocusOnExistingTab(tabHeaderText);
                this.showEmptyDoc();
                return;
            }

            TabItem newTabItem = this.createNewTabItem(tabHeaderText);
            if (newTabItem == null)
                return;
            // The cached view is placed into a new tab whenever the tab is reopened after being
            // closed, and its summary grid is shown again with the current trend units.
            newTabItem.Content = isTrendAnalysisView;
            this.MainTabControl.Visibility = Visibility.Visible;
            this.SummaryTabControl.Visibility = Visibility.Hidden;
            newTabItem.Focus();
            isTrendAnalysisView.showSummaryGrid(appManager.projects_trendAnalysis);
        }

        /// <summary>
        /// Design smell counterpart of isTrendTreeViewItemDoubleClick, with the same caching and
        /// the same height rule.
        /// </summary>
        private void dsTrendTreeViewItemDoubleClick(object sender, MouseButtonEventArgs e) {
            if (appManager.IsRestrictedFunctionality) {
                MessageBox.Show(AppConstants.LIMITED_FUNCTIONALITY_TRIAL, "Wellarex", MessageBoxButton.OK, MessageBoxImage.Warning);
                Logger.getInstance().log(AppConstants.LIMITED_FUNCTIONALITY_TRIAL);
                return;
            }

            if (dsTrendAnalysisView == null) {
                dsTrendAnalysisView = new TrendAnalysisView(TAView.DESIGNSMELL);
                dsTrendAnalysisView.populate(appManager.projects_trendAnalysis);
                dsTrendAnalysisView.dataGrid.Height = Math.Max(this.Height - 500, 300);
            }

            string tabHeaderText = "Design smells trend";
            if (isTabAlreadyExists(tabHeaderText)) {
                this.MainTabControl.Visibility = Visibility.Visible;
                this.SummaryTabControl.Visibility = Visibility.Hidden;
                this.setFocusOnExistingTab(tabHeaderText);
                this.showEmptyDoc();
                return;
            }

            TabItem newTabItem = this.createNewTabItem(tabHeaderText);
            if (newTabItem == null)
                return;
            newTabItem.Content = dsTrendAnalysisView;
            this.MainTabControl.Visibility = Visibility.Visible;
            this.SummaryTabControl.Visibility = Visibility.Hidden;
            newTabItem.Focus();
            dsTrendAnalysisView.showSummaryGrid(appManager.projects_trendAnalysis);
        }

        /// <summary>
        /// Runs the trend analyzer over the units, drops both cached trend views so they are
        /// rebuilt from the new data, then builds and shows a fresh summary view.
        /// </summary>
        private void showSummaryTrendAnalysis() {
            TrendAnalyzer taSummary = new TrendAnalyzer(appManager.projects_trendAnalysis);
            taSummary.populateTrendAnalysisInfo();

            dsTrendAnalysisView = null;
            isTrendAnalysisView = null;
            summary = new TrendAnalysisView(TAView.SUMMARY);
            summary.populate(appManager.projects_trendAnalysis);

            showTAsummary();
        }

        /// <summary>
        /// Shows the trend summary in its own tab, or focuses it if already open; does nothing
        /// until showSummaryTrendAnalysis has set summary. The local tabItem below hides the field
        /// of the same name.
        /// </summary>
        private void showTAsummary() {
            if (summary != null) {
                string tabHeaderText = "Trend analysis summary";
                if (isTabAlreadyExists(tabHeaderText)) {
                    this.MainTabControl.Visibility = Visibility.Visible;
                    this.SummaryTabControl.Visibility = Visibility.Hidden;
                    this.setFocusOnExistingTab(tabHeaderText);
                    return;
                }
                TabItem tabItem = this.createNewTabItem("Trend analysis summary");
                if (tabItem == null)
                    return;
                tabItem.Content = summary;
                this.MainTabControl.Visibility = Visibility.Visible;
                this.SummaryTabControl.Visibility = Visibility.Hidden;
                tabItem.Focus();
                summary.showSummaryGrid(appManager.projects_trendAnalysis);
            }
        }

        /// <summary>
        /// Turns off the single-solution menus during trend analysis. The two treemap menus are not
        /// touched here and keep whatever state enableDisableMenuItems last gave them.
        /// </summary>
        private void enableDisableMenuItems_trendAnalysis() {
            bool activate = false;

            designSmellMenu.IsEnabled = activate;
            implSmellMenu.IsEnabled = activate;
            hotspotMenu.IsEnabled = activate;
            classMetricsMenu.IsEnabled = activate;
            methodMetricsMenu.IsEnabled = activate;
            DSM.IsEnabled = activate;
            summaryMenu.IsEnabled = activate;
            exportMenuItem.IsEnabled = activate;
            closeAnalysis.IsEnabled = activate;
        }

        private void designSmellTreemapMenu_Click(object sender, RoutedEventArgs e) {
            if (appManager.IsRestrictedFunctionality) {
                MessageBox.Show(AppConstants.LIMITED_FUNCTIONALITY_TRIAL, "Wellarex", MessageBoxButton.OK, MessageBoxImage.Warning);
                Logger.getInstance().log(AppConstants.LIMITED_FUNCTIONALITY_TRIAL);
                return;
            }

            // A new Treemap is built and populated on every click, even when its tab already
            // exists; in that case showTreemap only focuses the old tab and the new instance is
            // not displayed.
            treemapView = new Treemap(TreeMap.SmellScope.DESIGN, appManager);
            treemapView.populate();

            showTreemap("Design Smells Distribution (treemap)", treemapView);
        }

        /// <summary>
        /// Shows a treemap in a new tab or focuses the existing one; show is called only after the
        /// treemap sits in a focused tab. A null treemap does nothing.
        /// </summary>
        private void showTreemap(string headerText, Treemap treemap) {
            if (treemap != null) {
                if (isTabAlreadyExists(headerText)) {
                    this.MainTabControl.Visibility = Visibility.Visible;
                    this.SummaryTabControl.Visibility = Visibility.Hidden;
                    this.setFocusOnExistingTab(headerText);
                    return;
                }

                TabItem tabItem = this.createNewTabItem(headerText);
                if (tabItem == null)
                    return;
                tabItem.Content = treemap;
                this.MainTabControl.Visibility = Visibility.Visible;
                this.SummaryTabControl.Visibility = Visibility.Hidden;
                tabItem.Focus();
                treemap.show();
            }
        }

        private void implSmellTreemapMenu_Click(object sender, RoutedEventArgs e) {
            if (appManager.IsRestrictedFunctionality) {
                MessageBox.Show(AppConstants.LIMITED_FUNCTIONALITY_TRIAL, "Wellarex", MessageBoxButton.OK, MessageBoxImage.Warning);
                Logger.getInstance().log(AppConstants.LIMITED_FUNCTIONALITY_TRIAL);
                return;
            }
            // Same flow as the design smell treemap, with the implementation scope and its own tab
            // header.
            treemapImplView = new Treemap(TreeMap.SmellScope.IMPL, appManager);
            treemapImplView.populate();
            showTreemap("Implementation Smells Distribution (Treemap)", treemapImplView);
        }

        /// <summary>
        /// Redraws the treemap control when its bound source updates; sender must be a
        /// TreeMap.TreeMapControl or the cast throws.
        /// </summary>
        private void treeMapCtrlSummary_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e) {
            TreeMap.TreeMapControl treeMapCtrl = (TreeMap.TreeMapControl)sender;
            treeMapCtrl.show();
        }

        private void preferences_Click(object sender, RoutedEventArgs e) {
            Preferences window = new Preferences();
            // Opened modeless with Show, so the main window stays usable while it is open.
            window.Show();
        }

        private void updateWellarex_Click(object sender, RoutedEventArgs e) {
            AutoUpdater window = new AutoUpdater();
            // Also opened modeless, unlike the analysis and export dialogs, which block.
            window.Show();
        }

        /// <summary>
        /// Signature matched by showDSMDoc, which DSM_Click passes to DSM_UI_Control.
        /// </summary>
        public delegate void updateDSMDoc(string message);
    }

}
