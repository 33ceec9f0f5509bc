using System.Windows;

namespace Wellarex
{
    /// <summary>
    /// Interaction logic for App.xaml: the program starts here and opens MainWindow.
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            // As in the console: the analyses load MSBuild from the installed .NET SDK, so it is
            // registered before any MSBuild type is touched.
            Microsoft.Build.Locator.MSBuildLocator.RegisterDefaults();
        }
    }
}
