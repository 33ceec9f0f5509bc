/*
 * Builds a checklist of C# projects, either from the lines of a batch file or from the .csproj
 * entries of a solution file, then analyzes the checked ones on a BackgroundWorker and hands the
 * results to the main window. The constructor fills projectList before InitializeComponent, and
 * Analyzer_Loaded binds that list. The worker makes two passes: the first loads each project,
 * builds its source model and collects its clone sets, and the second runs
 * generateSourceModelSecondPass on the projects that loaded. Progress counts steps across both
 * passes, and the isCancelled flag set by the cancel button is checked between projects in both
 * passes. On completion, a non-empty result closes this window and calls mainWindow.showResults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.IO;
using System.Collections.ObjectModel;

using WellarexCodeCloneDetector;

using SourceModel;

using Sunburst;

using IxteNor;
using TelteRex;
using TelteRex.Export;
using TelteRex.TrendAnalysis;
using TelteRex.Preferences;

namespace Wellarex
{
    /// <summary>
    /// Interaction logic for AnalyzerWindow.xaml
    /// </summary>
    public partial class AnalyzerWindow : Window
    {
        /// <summary>
        /// Set to the batch file path in batch mode, otherwise to the solution file path.
        /// </summary>
        public string projectsPath { get; set; }
        /// <summary>
        /// Entries shown in projectListBox; each entry's isChecked decides whether its name goes
        /// into selectedProjects.
        /// </summary>
        private ObservableCollection<Projects> projectList;
        /// <summary>
        /// Rebuilt on each Analyze click; its count also sets the progress scale, which is two
        /// steps per selected project.
        /// </summary>
        private List<string> selectedProjects;
        private BackgroundWorker backgroundWorker;
        /// <summary>
        /// Overwritten by analyzeProject with the latest project it creates, on the worker thread.
        /// </summary>
        private SM_Project project;
        /// <summary>
        /// Counts finished steps of both passes, so it reaches at most twice the number of selected
        /// projects.
        /// </summary>
        private int countAnalyzedPrjs;
        private MainWindow mainWindow;
        /// <summary>
        /// Set on the UI thread by the cancel button and read by the worker between projects.
        /// </summary>
        private bool isCancelled;
        private AppManager appManager;

        public AnalyzerWindow(AppManager appManager, MainWindow mainWindow)
        {
            this.appManager = appManager;
            // Batch mode takes one path per line from BatchFile; otherwise the solution file is
            // parsed for .csproj entries.
            if(this.appManager.IsBatchAnalysisMode)
            {
                this.projectsPath = this.appManager.BatchFile;
                getProjectsFromBatchFile();
            }
            else
            {
                getProjects();
                projectsPath = this.appManager.SolutionName;
            }
            
            InitializeComponent();

            // The worker is declared as a window resource, so it can only be fetched after
            // InitializeComponent has loaded the XAML.
            backgroundWorker = (BackgroundWorker)this.Resources["backgroundWorker"];
            this.mainWindow = mainWindow;
            isCancelled = false;
        }

        /// <summary>
        /// Turns each batch-file line into a full path. The first line that GetFullPath rejects
        /// with ArgumentException, such as a blank line, shows a message and stops the loop, and
        /// entries added before it stay in the list.
        /// </summary>
        private void getProjectsFromBatchFile()
        {
            projectList = new ObservableCollection<Projects>();
            List<string> projects = getProjectsFromBatchFile(this.appManager.BatchFile);
            foreach (string prj in projects)
            {
                try
                {
                    projectList.Add(new Projects(System.IO.Path.GetFullPath(prj)));
                } 
                catch(ArgumentException ex)
                {
                    MessageBox.Show("Argument error in the provided batch file. Please check the contents of the batch file.\n" + "Exception details: " + ex.Message, "Wellarex", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    Logger.getInstance().log("Argument error in the provided batch file. Please check the contents of the batch file.\n" + "Exception details: " + ex.Message);
                    return;
                }
            }
        }

        /// <summary>
        /// Returns every line unchanged, blank ones included. ReadAllLines fails before anything is
        /// added, so on an IO or access error the returned list is empty.
        /// </summary>
        private List<string> getProjectsFromBatchFile(string batchFilename)
        {
            List<string> projects = new List<string>();
            try
            {
                string[] paths = File.ReadAllLines(batchFilename);

                foreach(string path in paths)
                {
                    projects.Add(path);
                }
            } 
            catch(Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                MessageBox.Show("Could not read from the provided file.\n" + "Exception details: " + ex.Message, "Wellarex", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                Logger.getInstance().log("Could not read from the provided file.\n" + "Exception details: " + ex.Message);
                return projects;
            }
            return projects;
        }

        /// <summary>
        /// Group 1 of the regex captures the project name and group 2 the .csproj path, so solution
        /// entries for other project kinds do not match and are left out.
        /// </summary>
        private void getProjects()
        {
            projectList = new ObservableCollection<Projects>();
            string solutionText = File.ReadAllText(appManager.SolutionName);
            Regex projectRegex = new Regex(@"Project\(""\{[\w-]*\}""\) = ""([\w _]*.*)"", ""(.*\.csproj)""", RegexOptions.Compiled);
            var matchedProjects = projectRegex.Matches(solutionText).Cast<Match>();

            List<string> allProjects = matchedProjects.Select(x => x.Groups[2].Value).ToList();
            for (int i = 0; i < allProjects.Count; i++)
            {
                // Relative entries are resolved against the solution's folder: for example,
                // C:\work\App.sln with Lib\Lib.csproj gives C:\work\Lib\Lib.csproj.
                if( ! System.IO.Path.IsPathRooted(allProjects[i]) )
                {
                    allProjects[i] = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(appManager.SolutionName), allProjects[i]);
                }
               projectList.Add(new Projects(System.IO.Path.GetFullPath(allProjects[i])));
            }
        }

        private void Analyzer_Loaded(object sender, RoutedEventArgs e)
        {
            projectListBox.ItemsSource = projectList;
            solutionTextBox.DataContext = this;
            // The list is empty when the solution has no .csproj entries or the batch file gave no
            // usable paths, so the window closes at once.
            if (projectList.Count == 0)
            {
                MessageBox.Show("The selected solution file does not have any C# project. Please select another solution.", "Wellarex", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                Logger.getInstance().log("The selected solution file does not have any C# project. Please select another solution.");
                Close();
            }
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            // The flag is set before CancelAsync so the worker's loops stop at the next project
            // boundary. RunWorkerCompleted also returns early on it.
            isCancelled = true;
            Close();
            backgroundWorker.CancelAsync();
            appManager.IsBatchAnalysisMode = false;
            appManager.BatchFile = "";
        }

        private void analyzeButton_Click(object sender, RoutedEventArgs e)
        {
            // Guards against a second start while an analysis runs; the button is enabled again on
            // an empty selection or in RunWorkerCompleted.
            if (!analyzeButton.IsEnabled)
            {
                return;
            }
            analyzeButton.IsEnabled = false;
            getSelectedProjects();
            if (selectedProjects.Count == 0)
            {
                MessageBox.Show("Please choose at least one project to analyze.", "Wellarex", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                analyzeButton.IsEnabled = true;
                return;
            }
            analyzeSelectedProjects();
        }

        private void analyzeSelectedProjects()
        {
            // Reset so the progress bar starts at zero; RunWorkerAsync is only called when the
            // worker is idle.
            countAnalyzedPrjs = 0;
            progressBar.Visibility = System.Windows.Visibility.Visible;
            waitTextBlock.Visibility = System.Windows.Visibility.Visible;
            if (!backgroundWorker.IsBusy)
            {
                backgroundWorker.RunWorkerAsync();
            }
        }

        private void getSelectedProjects()
        {
            selectedProjects = new List<string>();
            foreach(Projects prj in projectList)
            {
                if (prj.isChecked)
                {
                    selectedProjects.Add(prj.name);
                }
            }
        }

        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            TrendAnalysisUnit trendAnalysisUnit = new TrendAnalysisUnit();
            trendAnalysisUnit.projectList = new List<SM_Project>();
            trendAnalysisUnit.analyzedProjectList = new List<AnalyzedProject>();
            // Both threshold singletons are reset before analysis, and getClones later reads the
            // smell thresholds through SmellThresholds.getInstance().
            MetricThresholds.resetInstance();
            SmellThresholds.resetInstance();

            BackgroundWorker worker = (BackgroundWorker)sender;
            int failedCount = 0;

            SM_ProjectList allProjectList = new SM_ProjectList();
            // Each selected project is counted as a step whether it loads or not, so failures
            // still advance the progress bar.
            foreach (string prj in selectedProjects)
            {
                if (isCancelled)
                {
                    break;
                }
                Logger.getInstance().log("Analyzing project " + prj);
                SM_Project project = analyzeProject(prj, allProjectList, worker);

                if (project != null)
                {
                    trendAnalysisUnit.projectList.Add(project);                    
                    List<CloneSet> clones = getClones(project);
                    AnalyzedProject p = new AnalyzedProject(project, clones);
                    trendAnalysisUnit.analyzedProjectList.Add(p);
                }
                else
                {
                    failedCount++;
                }
                countAnalyzedPrjs++;
                worker.ReportProgress(countAnalyzedPrjs);
            }
            // Only projects that loaded are in this list, so with failures the count stops short
            // of the full scale: with 4 selected and 1 failed it ends at 4 + 3 = 7 steps, or
            // 7*100/8 = 87 percent.
            foreach (SM_Project project in trendAnalysisUnit.projectList)
            {
                Logger.getInstance().log("Populating details for project " + project.name);
                if (isCancelled)
                {
                    break;
                }
                project.generateSourceModelSecondPass();
                countAnalyzedPrjs++;
                worker.ReportProgress(countAnalyzedPrjs);
            }
            
            // Failures are only reported when the run was not cancelled; details for each project
            // were logged by analyzeProject.
            if (failedCount > 0 && !isCancelled)
            {
                MessageBox.Show(failedCount.ToString() + " of the selected " + selectedProjects.Count + " projects could not be analyzed. Please refer " + Logger.getInstance().getFileName() + " for details. ", 
                    "Wellarex - Information", MessageBoxButton.OK, MessageBoxImage.Information);
                Logger.getInstance().log(failedCount.ToString() + " of the selected " + selectedProjects.Count + " projects could not be analyzed.");
            }

            // Handed to RunWorkerCompleted through e.Result.
            e.Result = trendAnalysisUnit;
         
        }

        private List<CloneSet> getClones(SM_Project project)
        {
            int totalComponents = 0;
            SmellThresholdDTO thresholdObj = SmellThresholds.getInstance().getStoredSmellThresholdDTO();
            // The detector is built with the stored DUP_ABS_Threshold value.
            WellarexCloneDetector cloneDetector = new WellarexCloneDetector(thresholdObj.DUP_ABS_Threshold);
            foreach (SM_Namespace ns in project.getAllNamespaces())
            {
                foreach (SM_Type type in ns.getAllTypes())
                {
                    string code = null;
                    // The first type met in each source file supplies code and marks the file.
                    // Later types of the same file then find the mark and add nothing, and the
                    // mark stays on the file object after this call.
                    if ( ! type.getSourceFile().isFileProcessedForCloneAnalysis() )
                    {
                        code = type.getDefinition();
                        type.getSourceFile().setIsFileProcessedForCloneAnalysis();
                    }
                    if (code != null)
                    {
                        // totalComponents is passed by reference so setData can keep a running
                        // total across all calls.
                        cloneDetector.setData(type, code, ref totalComponents);
                    }
                }
            }
            return cloneDetector.getClones();
        }

        private SM_Project analyzeProject(string prjName, SM_ProjectList allProjectList, BackgroundWorker worker)
        {
            // Also stored in the project field. The project is created in allProjectList and
            // removed again if loading fails.
            project = allProjectList.createProject(prjName);
            if (project.loadProject())
            {
                // The worker is attached before generateSourceModel runs.
                project.setBackgroundWorker(worker);
                project.generateSourceModel();
                return project;
            }
            // A project that did not load is taken out of the shared list and unloaded. The log
            // message then depends on the exception type and the MSBuild help keyword, and the
            // null return makes DoWork count a failure.
            allProjectList.removeProject(project);
            project.unloadProject();

            if(project.getExceptionType().Equals("Exception_InvalidProject"))
            {
                if(project.getErrorHelpKeyword().Equals("MSBuild.ProjectUpgradeNeeded"))
                {
                    Logger.getInstance().log("The selected project " + prjName + " could not be analyzed." +
                        "\nPlease try to open the project in latest Visual Studio IDE, possibly convert/fix the project, and try to analyze again.");
                } 
                else if(project.getErrorHelpKeyword().Equals("MSBuild.ImportedProjectNotFound"))
                {
                    Logger.getInstance().log("An imported component of the selected project " + prjName + " was not found and thus the project could not be analyzed." +
                        "\n" + project.getErrorMessage());
                } else {
                    Logger.getInstance().log("The selected project " + prjName + " could not be analyzed."
                    + "\n" + project.getErrorMessage());
                }
            } else {
                Logger.getInstance().log("The selected project " + prjName + " could not be analyzed."
                    + "\n" + project.getErrorMessage());
            }
            return null;
        }

        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The UI is reset first so a cancelled or failed run still leaves the button usable.
            progressBar.Visibility = System.Windows.Visibility.Hidden;
            waitTextBlock.Visibility = System.Windows.Visibility.Hidden; 
            analyzeButton.IsEnabled = true;

            if (isCancelled)
            {
                return;
            }
            // e.Error is set when DoWork itself threw, in which case e.Result is not read.
            if (e.Error != null)
            {
                MessageBox.Show("The analysis could not be completed.\n" + "Exception details: " + e.Error.Message, "Wellarex", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                Logger.getInstance().log("The analysis could not be completed.\n" + "Exception details: " + e.Error.Message);
                return;
            }
           
            List<SM_Project> projectList;
            List<AnalyzedProject> analyzedProjectList;
            TrendAnalysisUnit trendAnalysisUnit = (TrendAnalysisUnit)e.Result;
            projectList = trendAnalysisUnit.projectList;
            analyzedProjectList = trendAnalysisUnit.analyzedProjectList;
            // Results are only shown when at least one project loaded; otherwise the window stays
            // open and the failures are in the log.
            if (projectList.Count > 0)
            {
                Close();
                mainWindow.showResults(projectList, analyzedProjectList);
                
            }
            analyzeButton.IsEnabled = true;
        }

        private void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (selectedProjects.Count > 0)
            {
                // Integer percentage over both passes: with 3 selected, the end of the first pass
                // gives 3*100/6 = 50. The count check keeps the divisor above zero.
                int progress = countAnalyzedPrjs * 100 / (selectedProjects.Count * 2);
                progressBar.Value = progress;
            }
        }

        private void selectAllCheckbox_Checked(object sender, RoutedEventArgs e)
        {
            // Sets isChecked on every entry; the Unchecked handler below clears it the same way.
            foreach (Projects prj in projectList)
            {
                prj.isChecked = true;
            }
        }

        private void selectAllCheckbox_Unchecked(object sender, RoutedEventArgs e)
        {
            foreach (Projects prj in projectList)
            {
                prj.isChecked = false;
            }
        }
    }
}
