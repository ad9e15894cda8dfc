/*
 * Code-behind for the settings user control, built entirely in its XAML; once loaded it hands its
 * root grid to the view model's ViewLoadCommand.
 */
using RalraRia.ViewModel.Swim;
using System.Windows;
using System.Windows.Controls;

namespace RalraRia.View.Swim
{
    /// <summary>
    /// SystemSettingView.xaml 的交互逻辑
    /// </summary>
    public partial class SystemSettingView : UserControl
    {
        public SystemSettingView()
        {
            InitializeComponent();
            Loaded += (s, e) => (DataContext as SystemSettingViewModel)?.ViewLoadCommand.Execute(rootGrid);
        }
    }
}
