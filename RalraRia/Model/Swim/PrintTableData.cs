/*
 * Observable summary figures for one arm. The toolkit's ObservableProperty attribute turns each
 * private field into a public property, such as PullCount or AtteDisp, that raises change
 * notification, so bound report fields refresh when a value is set.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace RalraRia.Model.Swim;

/// <summary>
/// One arm's summary table on the report.
/// </summary>
public partial class PrintTableData : ObservableObject
{
    [ObservableProperty]
    private int pullCount;

    [ObservableProperty]
    private float pullFreq;

    [ObservableProperty]
    private float pullTimes;

    [ObservableProperty]
    private float totalDisp;

    [ObservableProperty]
    private float totalPower;

    [ObservableProperty]
    private float avgSpeed;

    [ObservableProperty]
    private float maxPower;

    [ObservableProperty]
    private float attePower;

    [ObservableProperty]
    private float atteSpeed;

    [ObservableProperty]
    private float atteDisp;
}
