/*
 * Code-behind for the settings user control, built entirely in its XAML.
 */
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
        }
    }
}
