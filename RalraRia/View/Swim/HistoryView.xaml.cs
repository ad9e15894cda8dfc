/*
 * Code-behind for the history user control; once loaded it runs the view model's
 * ViewLoadCommand with the root grid, which loads the page of records.
 */
using RalraRia.ViewModel.Swim;
using System.Windows.Controls;

namespace RalraRia.View.Swim
{
    /// <summary>
    /// HistoryView.xaml 的交互逻辑
    /// </summary>
    public partial class HistoryView : UserControl
    {
        public HistoryView()
        {
            InitializeComponent();
            Loaded += (s, e) => (DataContext as HistoryViewModel)?.ViewLoadCommand.Execute(rootGrid);
        }
    }
}
