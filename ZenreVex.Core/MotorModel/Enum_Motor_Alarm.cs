using System;

namespace ZenreVex.Core.MotorModel
{
    /// <summary>
    /// 动力单元 各轴报警枚举
    /// </summary>
    [Flags]
    public enum Enum_Motor_Alarm
    {
        /// <summary>
        /// 无
        /// </summary>
        Motor_Alarm_None = 0,

        /// <summary>
        /// 超速
        /// </summary>
        Motor_Alarm_OverSpeed = 2,

        /// <summary>
        /// 超负载
        /// </summary>
        Motor_Alarm_OverStrength = 4,

        /// <summary>
        /// 超出行程
        /// </summary>
        Motor_Alarm_OverStroke = 8,

        /// <summary>
        /// 回初始位置超时
        /// </summary>
        Motor_Alarm_GoHome_TimeOut = 16,

        /// <summary>
        /// 掉线
        /// </summary>
        Motor_Alarm_OffLine = 32,

        /// <summary>
        /// 急停
        /// </summary>
        Motor_Alarm_EmergencyStop = 64,
    }
}
