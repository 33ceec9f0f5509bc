/*
 * Lets the user choose analyzed projects, an output format and a target folder, then runs the
 * export on a BackgroundWorker. When the window loads, it builds a checkable list from the
 * analyzed projects. Clicking Export checks that a project is selected and asks for a folder. It
 * then copies the one-file option and the chosen format radio into fields before starting the
 * worker. DoWork reads those fields to pick the exporter and the file name, and passes everything
 * in an ExportProperties object. The worker's progress and completion events drive the progress
 * bar and close the window, while Cancel and closing set isCancelled so that completion does not
 * close the window again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using TelteRex.Export;
using IxteNor;
using TelteRex;
using System.Windows.Controls;

namespace Wellarex
{
    /// <summary>
    /// Interaction logic for ExportSelectionWindow.xaml
    /// </summary>
    public partial class ExportSelectionWindow : Window
    {
        /// <summary>
        /// Holds the checkable entries shown in the list box, one per analyzed project, filled on
        /// Loaded. It is handed to the exporter together with analyzedPrjList.
        /// </summary>
        private ObservableCollection<Projects> projectList;
        private List<AnalyzedProject> analyzedPrjList; //Analyzed projects to be exported
        private BackgroundWorker backgroundWorker;
        /// <summary>
        /// Set by both Cancel and window closing; RunWorkerCompleted reads it to skip its own
        /// Close.
        /// </summary>
        private bool isCancelled; //Export to Excel - Cancel ? 
        private string folderPath; //Folder name on which data is exported
        private bool isExportToOneFile;
        /// <summary>
        /// Set by setExportFormat just before the worker starts; getExporter and getExportFileName
        /// both branch on it.
        /// </summary>
        private ExportFormat exportFormat;

        /// <summary>
        /// This constructor should be called from the Main window class with a non-null apprpriate list containing the details of the analyzed projects. 
        /// </summary>
        /// <param name="solutionName">The name of the .sln file that should be exported</param>
        /// <param name="analyzedPrjList">A list of the analyzed projects</param>
        public ExportSelectionWindow(string solutionName, List<AnalyzedProject> analyzedPrjList)
        {
            InitializeComponent();
            // Stores only the bare name, which getExportFileName puts into the output file name.
            this.solutionName = getSolutionNameFromPath(solutionName);
            this.analyzedPrjList = analyzedPrjList;
            this.projectList = new ObservableCollection<Projects>();
            // The worker comes from the window's XAML resources, so this line must run after
            // InitializeComponent has loaded them.
            this.backgroundWorker = (BackgroundWorker)this.Resources["backgroundWorker"];
            this.isCancelled = false;
        }

        private string getSolutionNameFromPath(string solutionPath)
        {
            if (solutionPath == null)
            {
                return null; //This is not supposed to happen because this constructor is called only from the Main window with an appropriate solution name
            }
            //Extract the solution name from the complete solution path
            int lastBackslashIndex = solutionPath.LastIndexOf("\\");
            if (lastBackslashIndex < 0)
            {
                return solutionPath; //Shouldn't happen
            }
            // Keeps the leading backslash, e.g. "C:\src\App.sln" gives "\App.sln".
            string solutionFile = solutionPath.Substring(lastBackslashIndex);
            int lastIndxDot = solutionFile.LastIndexOf(".");
            if (lastIndxDot < 0)
            {
                lastIndxDot = solutionFile.Length; //Just consider the portion before '.', rather than skipping the last alphabet of the name
            }
            // Continuing the example, the dot at 4 becomes a length of 3, and Substring(1, 3)
            // skips the backslash to give "App". Without a dot, "\App" has length 4, which also
            // becomes 3 and gives "App".
            lastIndxDot--;
            return solutionFile.Substring(1, lastIndxDot);
        }
        
        private void ExportWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            foreach (AnalyzedProject prj in this.analyzedPrjList)
            {
                this.projectList.Add(new Projects(prj.projectName));
            }
            this.projectListBox.ItemsSource = (projectList);
            this.solutionTextBox.DataContext = this;
            // An empty analyzed list leaves nothing to export, so the user is warned and the
            // window closes straight away.
            if(projectList.Count == 0)
            {
                MessageBox.Show("Please select a solution file first and analyze the projects, then attempt to export the analyzed information.", "Wellarex", MessageBoxButton.OK, MessageBoxImage.Warning);
                Logger.getInstance().log("Please select a solution file first and analyze the projects, then attempt to export the analyzed information.");
                Close();
            }
        }

        public string solutionName
        {
            get;
            set;
        }

        /// <summary>
        /// Cancel is pressed. Stop exporting data to excel if export is already in progress.
        /// Closes the export window
        /// </summary>
        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            // The flag is set before Close so that the Closed handler and RunWorkerCompleted both
            // see the export as cancelled.
            this.isCancelled = true;
            Close();
            this.backgroundWorker.CancelAsync();
            
        }

        private void selectAllCheckbox_Checked(object sender, RoutedEventArgs e)
        {
            foreach (Projects prj in this.projectList)
            {
                prj.isChecked = true;
            }
        }

        private void selectAllCheckbox_Unchecked(object sender, RoutedEventArgs e)
        {
            foreach (Projects prj in this.projectList)
            {
                prj.isChecked = false;
            }
        }

        private void exportButton_Click(object sender, RoutedEventArgs e)
        {
            // While an export runs the button stays disabled, so this returns early and prevents a
            // second start.
            if (!this.exportButton.IsEnabled)
            {
                return;
            }

            if (!isPrjSelected())
            {
                MessageBox.Show("Please choose at least one project to export.", "Wellarex", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            this.exportButton.IsEnabled = false; //Disable the export button till export is not completed
            startExport();
            
        }

        private bool isPrjSelected()
        {
            foreach(Projects prj in this.projectList)
            {
                if (prj.isChecked)
                {
                    return true;
                }
            }
            return false;
        }        

        private void startExport()
        {
            // Cancelling the folder dialog closes the whole window rather than returning to the
            // selection.
            folderPath = getSelectedFolder();
            if (folderPath == null)
            {
                Close();
                return;
            }
            this.progressBar.Visibility = Visibility.Visible;
            this.waitTextBlock.Visibility = Visibility.Visible;
            // IsChecked is a nullable bool, so only an explicit true turns on one-file export.
            if (this.exportToOneFileCheckbox.IsChecked == true && this.exportToOneFileCheckbox.IsChecked != null)
            {
                isExportToOneFile = true; 
            } else
            {
                isExportToOneFile = false;
            }
            setExportFormat();
            // RunWorkerAsync would throw if the worker were already running, so it is only started
            // when idle.
            if (!this.backgroundWorker.IsBusy)
            {
                this.backgroundWorker.RunWorkerAsync();
            }
        }

        private void setExportFormat()
        {
            // The checks run in order, so if several radios were checked the last match (CSV)
            // wins. If none is checked, exportFormat keeps its previous value.
            if(exlRadio.IsChecked == true && exlRadio.IsChecked != null)
            {
                exportFormat = ExportFormat.Excel;
            }
            if(xmlRadio.IsChecked == true && xmlRadio.IsChecked != null)
            {
                exportFormat = ExportFormat.XML;
            }
            if(csvRadio.IsChecked == true && csvRadio.IsChecked != null)
            {
                exportFormat = ExportFormat.CSV;
            }
        }

        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            IExport exporter = getExporter();
            try
            {
                ExportProperties exportProp = new ExportProperties();
                // Passing the worker gives the exporter access to it; its ProgressChanged events
                // are what move the progress bar.
                exportProp.sender = (BackgroundWorker)sender;
                exportProp.projectList = this.projectList;
                exportProp.folderPath = this.folderPath;
                exportProp.analyzedProjectList = this.analyzedPrjList;
                exportProp.isExportToOneFile = this.isExportToOneFile;
                exportProp.solutionName = this.solutionName;
                // The file name depends on folderPath and exportFormat, so both must be set before
                // the worker starts.
                exportProp.exportFileName = getExportFileName();
                exporter.export(exportProp);
            }
            catch (System.Exception)
            {
                // A failure is reported and logged here instead of propagating. RunWorkerCompleted
                // then still runs and closes the window unless it was cancelled.
                MessageBox.Show("Oops!! Export could not complete. If you are exporting in MS Excel format, please make sure that MS Excel is installed on this machine and try again.", "Wellarex", MessageBoxButton.OK, MessageBoxImage.Warning);
                Logger.getInstance().log("Oops!! Export could not complete. If you are exporting in MS Excel format, please make sure that MS Excel is installed on this machine and try again.");
            }
        }

        private string getExportFileName()
        {
            // Example: folder "C:\out", solution "App" and CSV give "C:\out\Wellarex_App.csv".
            // The default matches the Excel default in getExporter.
            switch (exportFormat)
            {
                case ExportFormat.Excel:
                    return folderPath + "\\Wellarex_" + solutionName + ".xls";
                case ExportFormat.XML:
                    return folderPath + "\\Wellarex_" + solutionName + ".xml";
                case ExportFormat.CSV:
                    return folderPath + "\\Wellarex_" + solutionName + ".csv";
                default:
                    return folderPath + "\\Wellarex_" + solutionName + ".xls";
            }
        }

        private IExport getExporter()
        {
            // The default branch uses Excel, matching the default in getExportFileName.
            switch (exportFormat)
            {
                case ExportFormat.Excel:
                    return new ExportToExcel();
                case ExportFormat.XML:
                    return new ExportToXML();
                case ExportFormat.CSV:
                    return new ExportToCSV();
                default:
                    return new ExportToExcel();
            }
        }

        private void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.progressBar.Value = e.ProgressPercentage;
        }

        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The UI is reset first so the button is usable again whether or not the window stays
            // open.
            this.progressBar.Visibility = Visibility.Hidden;
            this.waitTextBlock.Visibility = Visibility.Hidden;
            this.exportButton.IsEnabled = true;
            // A cancelled export has already closed the window, so Close is not called a second
            // time.
            if (isCancelled == true)
            {
                return;
            }
            Close();
        }

        private string getSelectedFolder()
        {
            System.Windows.Forms.FolderBrowserDialog folderDialog;
            folderDialog = new System.Windows.Forms.FolderBrowserDialog();
            folderDialog.Description = "Select a folder where you would like to export the analyzed information in the selected format.";
            // Anything other than OK returns null, which startExport treats as giving up the
            // export.
            if (folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                return folderDialog.SelectedPath;
            }
            return null;
        }

        private void ExportWindow_Closed(object sender, EventArgs e)
        {
            // Closing the window by any means counts as cancellation and asks the running worker
            // to stop.
            this.isCancelled = true;
            if(this.backgroundWorker != null)
            {
                this.backgroundWorker.CancelAsync();
            }
        }

        //**************Test Methods***************/
        public void setFolderName(string folderPath)
        {
            // Sets the folder that DoWork and getExportFileName read, but startExport overwrites
            // it with the folder dialog's result.
            this.folderPath = folderPath;
        }

        public void selectAllProjects()
        {
            // Has the same effect as checking the select-all checkbox.
            foreach (Projects prj in this.projectList)
            {
                prj.isChecked = true;
            }
        }

        private void exlRadio_Click(object sender, RoutedEventArgs e)
        {
            exportToOneFileCheckbox.IsEnabled = true;
        }

        private void xmlRadio_Click(object sender, RoutedEventArgs e)
        {
            exportToOneFileCheckbox.IsEnabled = true;
        }

        private void csvRadio_Click(object sender, RoutedEventArgs e)
        {
            // CSV clears and locks the one-file option, so startExport reads it as false for CSV
            // exports.
            exportToOneFileCheckbox.IsChecked = false;
            exportToOneFileCheckbox.IsEnabled = false;
        }
    }
}
