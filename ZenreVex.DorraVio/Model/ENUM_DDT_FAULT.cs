/*
 * Defines device fault codes, each tagged with a Description string, and the choices for which
 * motor to reset.
 */
using System.ComponentModel;

namespace ZenreVex.DorraVio.Model
{
    /// <summary>
    /// Members take implicit values 0 to 13 in declaration order, then DRIVE_NTC_FAULT is fixed at
    /// 16, so 14 and 15 have no name. Inserting a member before it shifts every later implicit
    /// value.
    /// </summary>
    public enum ENUM_DDT_FAULT : int
    {
        [Description("ALARM_NOFALT")]
        NO_FALT,
        [Description("ALARM_IBUS_OVER1")]
        IBUS_OVER1,
        [Description("ALARM_IBUS_OVER2")]
        IBUS_OVER2,
        [Description("ALARM_MOTOR_NTC1_FALT")]
        MOTOR_NTC1_FALT,
        [Description("ALARM_MOTOR_NTC2_FALT")]
        MOTOR_NTC2_FALT,
        [Description("ALARM_PHASE_OVER_CURRENT_FALT")]
        MOTOR_OVER_CURRENT,
        [Description("ALARM_M1_PHASE_ZERO_FALT")]
        M1_PHASE_ZERO_FALT,
        [Description("ALARM_M2_PHASE_ZERO_FALT")]
        M2_PHASE_ZERO_FALT,
        [Description("ALARM_M1_OVER_TEMP")]
        M1_OVER_TEMP,
        [Description("ALARM_M2_OVER_TEMP")]
        M2_OVER_TEMP,
        [Description("ALARM_MOS0_OVER_TEMP")]
        MOS0_OVER_TEMP,
        [Description("ALARM_V_NOT_READY")]
        V_NOT_READY,
        [Description("ALARM_M1_Rope_BREAK")]
        M1_Rope_BREAK,
        [Description("ALARM_M2_Rope_BREAK")]
        M2_Rope_BREAK,
        [Description("ALARM_DRIVE_NTC_FAULT")]
        DRIVE_NTC_FAULT = 16,
    }

    /// <summary>
    /// Values run None 0, ResetMotor1 1, ResetMotor2 2, ResetAll 3.
    /// </summary>
    public enum ENUM_ResetMotorMode
    {
        None,
        ResetMotor1,
        ResetMotor2,
        ResetAll

    }

}
