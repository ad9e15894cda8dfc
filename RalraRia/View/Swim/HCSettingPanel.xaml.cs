/*
 * Code-behind of the settings panel; the constructor only builds its content from the XAML.
 */
using System.Windows.Controls;

namespace RalraRia.View.Swim
{
    /// <summary>
    /// HCSettingPanel.xaml 的交互逻辑
    /// </summary>
    public partial class HCSettingPanel : UserControl
    {
        public HCSettingPanel()
        {
            InitializeComponent();
        }
    }
}
