/*
 * Code-behind for the mode-selection user control; once loaded it runs the view model's
 * ViewLoadCommand with the root grid, in which the view model finds the language control.
 */
using RalraRia.ViewModel.Swim;
using System.Windows.Controls;

namespace RalraRia.View.Swim
{
    /// <summary>
    /// ModelSelectView.xaml 的交互逻辑
    /// </summary>
    public partial class ModelSelectView : UserControl
    {
        public ModelSelectView()
        {
            InitializeComponent();
            Loaded += (s, e) => (DataContext as ModelSelectViewModel)?.ViewLoadCommand.Execute(rootGrid);
        }
    }
}
