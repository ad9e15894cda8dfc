using System.Windows;

namespace RalraRia
{
    /// <summary>
    /// The start: opens the main window named in App.xaml.
    /// </summary>
    public partial class App : Application
    {
    }
}
