/*
 * Code-behind for the training user control; what it shows is defined in its XAML, as this class
 * only runs InitializeComponent.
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
        }
    }
}
