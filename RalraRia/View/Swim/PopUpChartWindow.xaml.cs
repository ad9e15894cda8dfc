/*
 * Window that shows the bar chart of a PopUpChartWindowViewModel. TrainingViewModel.ShowRtPower
 * creates it, sets that view model as DataContext and opens it with ShowDialog; its close button
 * is a cancel button, which closes the dialog without code.
 */
using System.Windows;

namespace RalraRia.View.Swim
{
    /// <summary>
    /// PopUpChartWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PopUpChartWindow : Window
    {
        public PopUpChartWindow()
        {
            InitializeComponent();
        }
    }
}
