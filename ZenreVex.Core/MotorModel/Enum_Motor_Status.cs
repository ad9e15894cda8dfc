namespace ZenreVex.Core.MotorModel
{
    /// <summary>
    /// 动力单元 各轴状态枚举
    /// </summary>
    public enum Enum_Motor_Status
    {
        /// <summary>
        /// Per-motor lifecycle: StandBy, entering, training, exiting.
        /// </summary>
        StandBy,
        EnterTraining,
        Training,
        ExitTraiing,

    }
}
