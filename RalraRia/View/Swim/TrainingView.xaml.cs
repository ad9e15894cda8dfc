/*
 * Code-behind for the training user control; what it shows is defined in its XAML, and once loaded
 * it hands its root grid to the view model's ViewLoadCommand.
 */
using ZenreVex.Core.Model;
using ZenreVex.Core.Uc;
using RalraRia.Messenger;
using RalraRia.ViewModel.Swim;
using System.Windows;
using System.Windows.Controls;

namespace RalraRia.View.Swim
{
    /// <summary>
    /// TrainingView.xaml 的交互逻辑
    /// </summary>
    public partial class TrainingView : UserControl
    {
        public TrainingView()
        {
            InitializeComponent();
            Loaded += (s, e) => (DataContext as TrainingViewModel)?.ViewLoadCommand.Execute(rootGrid);
        }
    }
}
