/*
 * Event payload pairing a motor index with its raw uint alarm code.
 */
namespace ZenreVex.Core.MotorModel;

public class MotorAlarmEvent
{
    public Enum_Motor_Index_Flag MotorId {  get; set; }
    public uint ErrorCode { get; set; }
}
