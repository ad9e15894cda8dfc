using CommunityToolkit.Mvvm.ComponentModel;

namespace RalraRia.Model.Swim;

/// <summary>
/// Live readings of both arms: motor 1 is the right arm, motor 2 the left.
/// </summary>
public partial class Swim_RT_data : ObservableObject
{
    [ObservableProperty]
    private Motor_Rt_Data motor_Right = new Motor_Rt_Data();

    [ObservableProperty]
    private Motor_Rt_Data motor_Left = new Motor_Rt_Data();

    public void ClearData()
    {
        Motor_Right.ClearData();
        Motor_Left.ClearData();
    }
}
