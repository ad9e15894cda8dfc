namespace ZenreVex.Core.MotorModel;

public class MotorActPosEvent
{
    public Enum_Motor_Index_Flag MotorId { get; set; }

    /// <summary>
    /// Carries a motor's real position and its real Con position.
    /// </summary>
    public int MotorPos { get; set; }
    public int ConPos { get; set; } 

}
