/*
 * Event payload for a motor: index, event type, and a calibration status starting at
 * Calib_NotStart.
 */
namespace ZenreVex.Core.MotorModel;

public class MotorControlEvent
{
    public Enum_Motor_Index_Flag MotorId { get; set; }
    public Enum_Calib_Status CalibStatus { get; set; } = Enum_Calib_Status.Calib_NotStart;
    public Enum_Motor_Event_Type type { get; set; }
}
