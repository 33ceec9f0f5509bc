/*
 * Lets the user browse for or type a batch input file path. OK with a non-blank path puts the
 * shared AppManager into batch analysis mode with the trimmed path and closes the window. A blank
 * path shows and logs a warning and keeps the window open, while Cancel closes without changing
 * anything.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TelteRex;
using IxteNor;

namespace Wellarex
{
    /// <summary>
    /// Interaction logic for BatchWindow.xaml
    /// </summary>
    public partial class BatchWindow : Window
    {
        AppManager appManager;

        public BatchWindow()
        {
            InitializeComponent();
        }

        public BatchWindow(AppManager appManager)
        {
            InitializeComponent();
            this.appManager = appManager;
        }

        private void browseButton_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

            dlg.DefaultExt = ".*";
            dlg.Filter = "All Files (.*)|*.*";

            Nullable<bool> result = dlg.ShowDialog();
            if (result == true)
            {
                this.batchFileTextBox.Text = (dlg.FileName);
            }
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            // Only an empty or whitespace-only path is rejected here. Whether the file exists or
            // has the "version;solution" line format is not checked at this point.
            if (this.batchFileTextBox.Text.Trim() != "")
            {
                appManager.IsBatchAnalysisMode = true;
                appManager.BatchFile = this.batchFileTextBox.Text.Trim();
                this.Close();
            }
            else
            {
                MessageBox.Show(AppConstants.ERROR_INVALID_PARAMS, AppConstants.APP_NAME, MessageBoxButton.OK, MessageBoxImage.Warning);
                Logger.getInstance().log(AppConstants.ERROR_INVALID_PARAMS);
            }
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
