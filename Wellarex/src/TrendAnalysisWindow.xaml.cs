/*
 * Collects between two and ten solution paths, each with a unique version label, typed in or read
 * from a semicolon-separated file, then runs the trend analysis on a BackgroundWorker. Every entry
 * passes through validateInputs and is kept in selectedSolutionList, which the list box mirrors.
 * The worker hands the list to TrendAnalysisProjects and returns the per-version results, and the
 * progress handler scales progress by the project counts that object reports. On completion
 * without cancel or error, and with at least one project counted, the window closes and MainWindow
 * shows the results. Cancel sets a flag first so the completion handler ignores the worker's
 * outcome.
 */
using TelteRex;
using TelteRex.TrendAnalysis;
using IxteNor;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Wellarex
{
    /// <summary>
    /// Interaction logic for TrendAnalysisWindow.xaml
    /// </summary>
    public partial class TrendAnalysisWindow : Window
    {
        private AppManager appManager;
        private MainWindow mainWindow;

        /// <summary>
        /// Taken from the window's resources rather than built here; its DoWork, ProgressChanged
        /// and RunWorkerCompleted handlers are below.
        /// </summary>
        private BackgroundWorker backgroundWorker;
        /// <summary>
        /// Set only by cancelButton_Click; backgroundWorker_RunWorkerCompleted returns early when
        /// it is true.
        /// </summary>
        private bool isCancelled;
        /// <summary>
        /// Created once per window; it runs the analysis and reports the project counts read by the
        /// progress handler.
        /// </summary>
        private TrendAnalysisProjects taProjects;
        /// <summary>
        /// Entries are added in order and never removed here; isDuplicate and updateListBox read
        /// this list.
        /// </summary>
        private List<SelectedSolution> selectedSolutionList = new List<SelectedSolution>();

        public TrendAnalysisWindow(AppManager appManager, MainWindow mainWindow)
        {
            InitializeComponent();
            this.appManager = appManager;
            this.mainWindow = mainWindow;

            backgroundWorker = (BackgroundWorker)Resources["backgroundWorker"];
            isCancelled = false;
            taProjects = new TrendAnalysisProjects();
        }

        private void addSolution_Click(object sender, RoutedEventArgs e)
        {
            // The raw text goes to validation, which trims it; the stored values are trimmed too,
            // so the checks and stored data match.
            if (validateInputs(pathTextBox.Text, versionTextBox.Text))
            {
                SelectedSolution item = new SelectedSolution();
                item.path = pathTextBox.Text.Trim();
                item.version = versionTextBox.Text.Trim();
                selectedSolutionList.Add(item);

                // The whole list box is rebuilt from selectedSolutionList after each add.
                this.updateListBox();

                //reset textboxes
                pathTextBox.Text = "";
                // Text boxes are cleared only on success, so invalid input stays for the user to
                // correct.
                versionTextBox.Text = "";
            }
        }

        private bool validateInputs(string path, string version)
        {
            try
            {
                // The path must name an existing file; any extension is accepted here.
                if (!File.Exists(path.Trim()))
                {
                    MessageBox.Show("Argument error!! Please provide a correct solution path.", "Wellarex", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    Logger.getInstance().log("Argument error!! Please provide a correct solution path.");
                    return false;
                }
            }
            catch (ArgumentException)
            {
                // An ArgumentException raised while checking the path is reported with the same
                // message as a missing file and rejects the entry.
                MessageBox.Show("Argument error!! Please provide a correct solution path.", "Wellarex", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                Logger.getInstance().log("Argument error!! Please provide a correct solution path.");
                return false;
            }

            //version
            if (version.Trim().Equals(""))
            {
                // A version made only of whitespace trims to empty and is rejected.
                MessageBox.Show("Argument error!! Please provide a correct version specifier.", "Wellarex", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                Logger.getInstance().log("Argument error!! Please provide a correct version specifier.");
                return false;
            }

            // Checked last, so a missing file or empty version is reported before any duplicate.
            if (isDuplicate(path.Trim(), version.Trim()))
            {
                MessageBox.Show(Wellarex.AppConstants.ERROR_DUPLICATE_SOLUTION, "Wellarex", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                Logger.getInstance().log(Wellarex.AppConstants.ERROR_DUPLICATE_SOLUTION);
                return false;
            }
            return true;
        }

        private bool isDuplicate(string solutionPath, string version)
        {
            foreach (SelectedSolution ss in selectedSolutionList)
            {
                // Either a matching path or a matching version counts as a duplicate, so every
                // path and every version in the list is unique; the comparison is ordinal and
                // case-sensitive.
                if (ss.path.Equals(solutionPath) || ss.version.Equals(version)) return true;
            }
            return false;
        }

        private void updateListBox()
        {
            // Each line reads "[version]: path", in list order.
            listBox.Items.Clear();
            foreach (SelectedSolution ss in selectedSolutionList)
            {
                listBox.Items.Add("[" + ss.version + "]: " + ss.path);
            }
        }

        private void analyzeButton_Click(object sender, RoutedEventArgs e)
        {
            // Fewer than two or more than ten solutions are refused; the controls are re-enabled
            // and the worker is not started.
            if (selectedSolutionList.Count < 2 || selectedSolutionList.Count > 10)
            {
                MessageBox.Show(AppConstants.ERROR_INVALID_SOLUTION_COUNT, "Wellarex", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                Logger.getInstance().log(AppConstants.ERROR_INVALID_SOLUTION_COUNT);
                //restore enabled state for controls
                analyzeButton.IsEnabled = true;
                addSolution.IsEnabled = true;
                importSolution.IsEnabled = true;
                return;
            }

            // While a run is in progress the button is disabled, so a second start stops here.
            if (!analyzeButton.IsEnabled) return;

            analyzeButton.IsEnabled = false;
            addSolution.IsEnabled = false;
            importSolution.IsEnabled = false;

            progressBar.Visibility = Visibility.Visible;
            waitTextBlock.Visibility = Visibility.Visible;
            // IsBusy is checked because RunWorkerAsync throws InvalidOperationException if the
            // worker is already running.
            if (!backgroundWorker.IsBusy) backgroundWorker.RunWorkerAsync();
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            // The flag is set before the worker is told to cancel, so the completion handler skips
            // its result and error handling.
            isCancelled = true;
            taProjects.initiateCancel();
            Close();

            // CancelAsync only requests cancellation; the analysis itself is also told through
            // taProjects.initiateCancel above.
            backgroundWorker.CancelAsync();
            appManager.IsBatchAnalysisMode = false;
            appManager.BatchFile = "";
        }

        private void pathButton_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dialog = new OpenFileDialog();
            // The dialog shows only .sln files; a cancelled dialog leaves the path text unchanged.
            dialog.DefaultExt = ".sln";
            dialog.Filter = "Visual Studio Solutions (.sln)|*.sln";
            bool? result = dialog.ShowDialog();
            if (result == true) pathTextBox.Text = dialog.FileName;
        }

        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = (BackgroundWorker)sender;
            // Runs off the UI thread; the worker is passed along so the analysis can report
            // progress and see cancellation, and an empty list is passed as the third argument.
            List<TrendAnalysisUnit> tra = taProjects.analyzeProjects_trend(worker, selectedSolutionList,new List<string>());
            e.Result = tra;
        }

        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            progressBar.Visibility = Visibility.Hidden;
            waitTextBlock.Visibility = Visibility.Hidden;

            analyzeButton.IsEnabled = true;
            addSolution.IsEnabled = true;
            importSolution.IsEnabled = true;

            //background work is cancelled
            if (isCancelled) return;
            // An exception thrown in DoWork arrives here as e.Error; it is shown and logged, and
            // the results are not read.
            if (e.Error != null)
            {
                MessageBox.Show("The trend analysis could not be completed.\n" + "Exception details: " + e.Error.Message, "Wellarex", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                Logger.getInstance().log("The trend analysis could not be completed.\n" + "Exception details: " + e.Error.Message);
                return;
            }


            // Read only after the error check, since reading Result throws when an error was
            // raised.
            List<TrendAnalysisUnit> tra = (List<TrendAnalysisUnit>)e.Result;

            //close 'TrendAnalysis' window
            if (taProjects.totalProjects > 0)
            {
                // The window closes and the results go to the main window only when at least one
                // project was counted.
                Close();
                //show the trend analysis view
                mainWindow.showTrend(tra);
            }
            analyzeButton.IsEnabled = true;
        }

        private void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (taProjects != null && taProjects.totalProjects > 0)
            {
                // Completed projects give whole shares, and the current project's percentage adds
                // a fraction of one share; for example, with 4 projects, 1 done and 60% through
                // the next, 100/4 = 25 plus 60/4 = 15 gives 40, all with integer division.
                int prog1 = (taProjects.countAnalyzedPrjs * 100) / taProjects.totalProjects;
                int prog2 = e.ProgressPercentage / taProjects.totalProjects;

                int progress = prog1 + prog2;
                progressBar.Value = progress;
            }
        }

        private void importSolution_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dialog = new OpenFileDialog();
            dialog.DefaultExt = ".sln";
            // Unlike pathButton_Click, any file type can be chosen, since the file is a list of
            // entries rather than a solution.
            dialog.Filter = "All files (.*)|*.*";
            bool? result = dialog.ShowDialog();
            if (result == true)
            {
                this.parseFile(dialog.FileName);
            }
        }

        private void parseFile(string fileName)
        {
            string[] lines;
            try
            {
                lines = File.ReadAllLines(fileName);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                Logger.getInstance().log("IOException occurred.\n" + e.Message);
                MessageBox.Show("Could not read from the provided file.", "Wellarex", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                Logger.getInstance().log("Could not read from the provided file.");
                return;
            }

            foreach (string line in lines)
            {
                char[] sep = { ';' };
                // Each line must split into exactly two parts, version then path; an empty line or
                // one with a second semicolon fails this check.
                string[] tokens = line.Split(sep);
                if (tokens.Count() != 2)
                {
                    Logger.getInstance().log("Inappropriate file format. Each line must have exactly two elements - version and solution path (separated by semi-colon).");
                    MessageBox.Show(AppConstants.ERROR_BAD_FILE_FORMAT, "Wellarex", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    Logger.getInstance().log(AppConstants.ERROR_BAD_FILE_FORMAT);
                    // A bad line stops the whole import; lines read before it stay in the list.
                    break;
                }
                
                // For example, " 1.0.0-beta " trims to "1.0.0-beta" and is cut to "1.0.0", so two
                // long versions with the same first five characters are taken as duplicates.
                string version = tokens[0].Trim();
                //shorten version specifier, if needed, before the duplicate check
                if (version.Length > 5) version = version.Substring(0, 5);
                
                // Each line goes through the same checks as manual entry; a failing line shows its
                // message and is skipped, and reading continues with the next line.
                if (validateInputs(tokens[1], version))
                {
                    SelectedSolution item = new SelectedSolution();
                    // The path is trimmed here because validateInputs trims only its own copy.
                    item.path = tokens[1].Trim();
                    item.version = version;

                    selectedSolutionList.Add(item);
                    this.updateListBox();
                }
            }
        }

        private void Label_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Shows the batch input help text from AppConstants in an information box.
            MessageBox.Show(AppConstants.INFO_BATCH_INPUT, "Wellarex", MessageBoxButton.OK, MessageBoxImage.Information);
        }
    }
}
