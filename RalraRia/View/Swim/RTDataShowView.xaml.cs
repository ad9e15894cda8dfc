/*
 * Code-behind for a user control whose layout and content are defined entirely in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalraRia.View.Swim
{
    /// <summary>
    /// RTDataShowView.xaml 的交互逻辑
    /// </summary>
    public partial class RTDataShowView : UserControl
    {
        public RTDataShowView()
        {
            InitializeComponent();
        }
    }
}
