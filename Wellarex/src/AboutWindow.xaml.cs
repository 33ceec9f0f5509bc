/*
 * Shows an about dialog with the running assembly's version and the license type it was opened
 * with. It closes on OK and opens a clicked hyperlink's target through the shell.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Effects;
using System.Diagnostics;
using TelteRex.Licensing;
using System.Reflection;

namespace Wellarex
{
    /// <summary>
    /// Interaction logic for AboutWindow.xaml
    /// </summary>
    public partial class AboutWindow : Window
    {
        private LicenseType licenseType;

        public AboutWindow(LicenseType licenseType)
        {
            InitializeComponent();
            this.licenseType = licenseType;
            versionTextBlock.Text = "Version: " + Assembly.GetExecutingAssembly().GetName().Version.ToString() +
                " (" + licenseType.ToString() + ")";
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // The sender is cast to Hyperlink, so this handler only suits Hyperlink elements.
            // UseShellExecute hands the URI to the system's default handler instead of starting it
            // as an executable.
            Process.Start(new ProcessStartInfo(((System.Windows.Documents.Hyperlink)sender).NavigateUri.ToString()) { UseShellExecute = true });
        }
    }
}
