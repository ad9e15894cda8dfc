namespace ZenreVex.Core.MotorModel;

public class MotorActPosEvent
{
    public Enum_Motor_Index_Flag MotorId { get; set; }

    /// <summary>
    /// Carries a motor's zero reference and a position value together.
    /// </summary>
    public int MotorZero { get; set; }
    public int ConPos { get; set; } 

}
