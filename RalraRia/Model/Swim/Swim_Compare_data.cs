/*
 * Four observable left-to-right ratios; the toolkit turns each field into a notifying property,
 * such as Compare_Power or Compare_TotalPower.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace RalraRia.Model.Swim;

/// <summary>
/// 左右比：左手与右手的比值，百分比
/// </summary>
public partial class Swim_Compare_data : ObservableObject
{
    [ObservableProperty]
    private float compare_Power;

    [ObservableProperty]
    private float compare_Speed;

    [ObservableProperty]
    private float compare_Disp;

    [ObservableProperty]
    private float compare_TotalPower;
}
