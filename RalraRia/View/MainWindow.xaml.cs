/*
 * Code-behind for the main window: it creates the MainViewModel as DataContext, runs its
 * ViewLoadCommand with the root grid once loaded, and stops the view model's schedule (the alarm
 * timer and the power unit's threads) when the window closes, so the process can end.
 */
using RalraRia.ViewModel;
using System;
using System.Windows;

namespace RalraRia.View
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            DataContext = new MainViewModel();
            Loaded += (s, e) => (DataContext as MainViewModel)?.ViewLoadCommand.Execute(rootGrid);
            Closed += MainWindow_Closed;
        }

        private void MainWindow_Closed(object sender, EventArgs e)
        {
            (DataContext as MainViewModel)?.StopSchedule();
        }
    }
}
