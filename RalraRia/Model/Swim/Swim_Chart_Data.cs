using CommunityToolkit.Mvvm.ComponentModel;

namespace RalraRia.Model.Swim;

/// <summary>
/// 图表数据区域；the series themselves live in TrainingViewModel.
/// </summary>
public partial class Swim_Chart_Data : ObservableObject
{
}
