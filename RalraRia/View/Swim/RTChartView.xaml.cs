/*
 * Code-behind for a user control whose content is defined entirely in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalraRia.View.Swim
{
    /// <summary>
    /// RTChartView.xaml 的交互逻辑
    /// </summary>
    public partial class RTChartView : UserControl
    {
        public RTChartView()
        {
            InitializeComponent();
        }
    }
}
