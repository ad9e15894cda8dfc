/*
 * Live motor readings (frequency, displacement, power, elapsed time and stroke count) held as
 * observable properties for binding.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;

namespace RalraRia.Model.Swim;

public partial class Motor_Rt_Data : ObservableObject
{
    [ObservableProperty]
    private TimeSpan timeFlag = new TimeSpan(0);

    [ObservableProperty]
    private float freq;

    [ObservableProperty]
    private float totalDisp;

    [ObservableProperty]
    private float totalPower;

    [ObservableProperty]
    private float realTimePower;

    [ObservableProperty]
    private float currDisp;

    /// <summary>
    /// 划水次数
    /// </summary>
    [ObservableProperty]
    private int count;

    /// <summary>
    /// Resets every reading to zero, the time flag included, so a new session starts blank.
    /// </summary>
    public void ClearData()
    {
        TimeFlag = new TimeSpan(0);
        Freq = 0f;
        TotalDisp = 0f;
        TotalPower = 0f;
        RealTimePower = 0f;
        CurrDisp = 0f;
        Count = 0;
    }
}
