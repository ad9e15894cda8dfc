/*
 * Two observable percentages; the toolkit generates PowerRatio and SpeedRatio as properties that
 * raise change notification.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace RalraRia.Model.Swim;

/// <summary>
/// 高潮与平均值的比值，百分比
/// </summary>
public partial class Swim_Ratio_data : ObservableObject
{
    [ObservableProperty]
    private float powerRatio;

    [ObservableProperty]
    private float speedRatio;
}
