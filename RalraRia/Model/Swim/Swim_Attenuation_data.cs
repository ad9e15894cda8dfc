/*
 * Three observable attenuation percentages; the toolkit generates Atte_Power, Atte_Speed and
 * Atte_Disp properties that raise change notification.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace RalraRia.Model.Swim;

/// <summary>
/// 衰减：本次划水与之前平均值的差，百分比
/// </summary>
public partial class Swim_Attenuation_data : ObservableObject
{
    [ObservableProperty]
    private float atte_Power;

    [ObservableProperty]
    private float atte_Speed;

    [ObservableProperty]
    private float atte_Disp;
}
