/*
 * Code-behind for a user control; everything it shows comes from its XAML, as it only initializes
 * components.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalraRia.View.Swim
{
    /// <summary>
    /// RTCompareView.xaml 的交互逻辑
    /// </summary>
    public partial class RTCompareView : UserControl
    {
        public RTCompareView()
        {
            InitializeComponent();
        }
    }
}
