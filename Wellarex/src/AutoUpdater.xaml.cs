/*
 * Runs a dialog that checks for a newer version and downloads and installs it if the user agrees.
 * On load it subscribes to the updater's static update-info event and starts a check against the
 * version address, passing the app name and the running assembly's version. The handler stores the
 * result and then either shows Yes/No, reports an error, or says the installed version is current.
 * Yes subscribes to download progress, starts the download and install with the stored result, and
 * opens the thank-you page. Cancel asks the updater to stop the download, and closing the window
 * unsubscribes both handlers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;
using IxteNor;
using System.Diagnostics;
using TelraVan;

namespace Wellarex
{
    /// <summary>
    /// Interaction logic for AutoUpdater.xaml
    /// </summary>
    public partial class AutoUpdater : Window
    {
        /// <summary>
        /// Stays null until the update-info handler runs. It is then passed to downloadAndInstall
        /// when Yes is clicked.
        /// </summary>
        private UpdateInfoEventArgs updateInfoArgs;

        public AutoUpdater()
        {
            InitializeComponent();
            initialize();
        }

        private void initialize()
        {
            this.statusText.Text = "Checking the availability of a new version...";
            // Yes and No stay hidden until a result reports an available update, so the download
            // is only offered once updateInfoArgs holds that result.
            this.yesButton.Visibility = Visibility.Hidden;
            this.noButton.Visibility = Visibility.Hidden;
        }

        private void yesButton_Click(object sender, RoutedEventArgs e)
        {
            this.yesButton.IsEnabled = false;
            this.noButton.IsEnabled = false;
            this.statusText.Text = "Downloading a new version of Wellarex...";
            // Subscribed here rather than on load, so the progress bar only follows an actual
            // download. Both buttons are disabled first so a second click cannot start another
            // one.
            Updater.downloadProgressEvent += new Updater.DownloadProgressHandler(Updater_downloadProgressEvent);
            progressBar.IsIndeterminate = false;
            progressBar.Visibility = Visibility.Visible;
            (new Updater()).downloadAndInstall(this.updateInfoArgs);

            Process.Start(new ProcessStartInfo(AppConstants.THANKYOU_URL) { UseShellExecute = true });
        }

        private void Updater_downloadProgressEvent(int progress)
        {
            this.progressBar.Value = progress;
        }

        private void noButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            Updater.cancelDownload();
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Version myVersion = Assembly.GetExecutingAssembly().GetName().Version;

            Updater.updateInfoEvent += new Updater.UpdateInfoEventHandler(Updater_updateInfoEvent);
            Updater.checkForUpdate(AppConstants.WELLAREX_VERSION_URL, AppConstants.APP_NAME, myVersion);            
        }

        /// <summary>
        /// The updater's events are static, so a closed window unsubscribes from them.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            // Removing a newly constructed delegate still detaches the earlier subscription,
            // because delegate equality compares the target object and the method.
            Updater.updateInfoEvent -= new Updater.UpdateInfoEventHandler(Updater_updateInfoEvent);
            Updater.downloadProgressEvent -= new Updater.DownloadProgressHandler(Updater_downloadProgressEvent);
        }

        private void Updater_updateInfoEvent(UpdateInfoEventArgs args)
        {
            this.updateInfoArgs = args;
            if (args != null)
            {
                if (args.isUpdateAvailable)
                {
                    Logger.getInstance().log("Checking for availability of a new version... " +
                        "A new update (" + args.latestVersion.ToString() + ") is available.");
                    this.statusText.Text = "A new update (" + args.latestVersion.ToString() + ") is available. " +
                        "Would you like to update Wellarex now?";
                    this.yesButton.Visibility = Visibility.Visible;
                    this.noButton.Visibility = Visibility.Visible;
                    progressBar.Visibility = Visibility.Hidden;
                }
                else
                {
                    progressBar.Visibility = Visibility.Hidden;
                    // Once the check ends without an update the button reads OK. Its click still
                    // calls cancelDownload before closing.
                    cancelButton.Content = "OK";
                    if (args.error.Length > 0)
                    {
                        Logger.getInstance().log("Checking for availability of a new version... " +
                            "An error occurred while fetching latest version information.");
                        this.statusText.Text = "An error occurred while fetching latest version information.";
                    }
                    else
                    {
                        Logger.getInstance().log("Checking for availability of a new version... " +
                            "You have the latest version of Wellarex installed.");
                        this.statusText.Text = "You have the latest version of Wellarex installed.";
                    }
                }
            }
        }
    }
}
