/*
 * Runs the analysis of each project on a BackgroundWorker taken from the window's resources,
 * started once the window has loaded. The worker handles the projects in list order and reports a
 * percentage after each one. The completion handler records whether the run ended without an
 * exception and then closes the window. After that, callers can read the result from
 * isAnalysisCompleted.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

using IxteNor;
using TelteRex;

namespace Wellarex
{
    /// <summary>
    /// Interaction logic for MetricsAndSmellsDetectionWindow.xaml: computes the metrics, smells and
    /// hotspots of each analyzed project in the background, then closes.
    /// </summary>
    public partial class MetricsAndSmellsDetectionWindow : Window
    {
        private List<AnalyzedProject> analyzedPrjList;
        private bool analysisCompleted;

        public MetricsAndSmellsDetectionWindow(List<AnalyzedProject> analyzedPrjList)
        {
            this.analyzedPrjList = analyzedPrjList;
            InitializeComponent();
        }

        public bool isAnalysisCompleted()
        {
            return analysisCompleted;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ((BackgroundWorker)this.Resources["backgroundWorker"]).RunWorkerAsync();
        }

        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = (BackgroundWorker)sender;
            int count = 0;
            // computeMetrics must run before the detectors and the hotspots, which read its lists.
            foreach (AnalyzedProject analyzedProject in analyzedPrjList)
            {
                Logger.getInstance().log("Computing metrics and detecting smells for project " + analyzedProject.projectName);
                analyzedProject.computeMetrics();
                analyzedProject.detectDesignSmells();
                analyzedProject.detectImplSmells();
                analyzedProject.computeHotspots();
                count++;
                // Integer percentage of the projects done: with 3 projects it reports 33, 66 and
                // 100. An empty list never enters the loop, so there is no division by zero.
                worker.ReportProgress(count * 100 / analyzedPrjList.Count);
            }
        }

        private void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // BackgroundWorker raises this on the thread that started it, the UI thread here, so
            // the progress bar can be set directly.
            progressBar.Value = e.ProgressPercentage;
        }

        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // An exception thrown in DoWork arrives here as e.Error. It is logged, and the run
            // counts as not completed.
            if (e.Error != null)
            {
                Logger.getInstance().log("Metrics and smells detection failed: " + e.Error.ToString());
            }
            analysisCompleted = e.Error == null;
            Close();
        }
    }
}
