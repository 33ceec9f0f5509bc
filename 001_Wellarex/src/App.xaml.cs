using System.Windows;

namespace Wellarex
{
    /// <summary>
    /// Interaction logic for App.xaml: the program starts here and opens MainWindow.
    /// </summary>
    public partial class App : Application
    {
    }
}
