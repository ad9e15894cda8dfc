/*
 * Code-behind of the language control; the constructor only builds its content from XAML.
 */
using System.Windows.Controls;

namespace RalraRia.View
{
    /// <summary>
    /// LangChange.xaml 的交互逻辑
    /// </summary>
    public partial class LangChange : UserControl
    {
        public LangChange()
        {
            InitializeComponent();
        }
    }
}
