namespace ZenreVex.Core.MotorModel
{
    /// <summary>
    /// 动力单元 各轴事件枚举
    /// </summary> 
    public enum Enum_Motor_Event_Type
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 成功进入训练模式
        /// </summary>
        EnterTrainingModeSuccess = 1,
        /// <summary>
        /// 未成功进入训练模式
        /// </summary>
        EnterTrainingModeFailed = 2,
        /// <summary>
        /// 指令超时：动力单元 未能成功进入训练模式（设备可能已烧断保险丝）
        /// </summary>
        EnterTrainingModeTimeout = 3,
        /// <summary>
        /// 动力单元 成功退出训练模式
        /// </summary>
        ExitTrainingModeSuccess = 4,
        /// <summary>
        /// 指令超时：动力单元 未能成功退出训练模式
        /// </summary>
        ExitTrainingModeFailed = 5,
        /// <summary>
        /// 指令超时：动力单元 未能成功退出训练模式（已经烧断保险丝）
        /// </summary>
        ExitTrainingModeTimeout = 6,

        /// <summary>
        /// 开始 单次动作
        /// </summary>
        OnePullStarted = 7,
        /// <summary>
        /// 开始 离心
        /// </summary>
        EccStarted = 8,
        /// <summary>
        /// 结束 离心
        /// </summary>
        OnePullFinished = 9,
        /// <summary>
        /// 自动校准
        /// </summary>
        AutoCalib = 10,

        /// <summary>
        /// 快训设备连接
        /// </summary>
        Motor_Connect = 11,
        /// <summary>
        /// 快训设备断开。
        /// </summary>
        Motor_Disconnect = 12,

        /// <summary>
        /// Values 13 to 17 are button events; numbers are explicit, so keep them fixed when adding
        /// entries.
        /// </summary>
        Btn_SpeedAdded = 13,
        Btn_SpeedReduced = 14,
        Btn_StrengthAdded = 15,
        Btn_StrengthReduced = 16,
        /// <summary>
        /// Pull-enable button event, after the four speed and strength adjustment buttons.
        /// </summary>
        Btn_PullEnable = 17,
    }
}
