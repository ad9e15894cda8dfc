namespace ZenreVex.Core.MotorModel
{
    /// <summary>
    /// 训练模式；值即动力单元的模式号（1 到 99 为训练模式，100 为退出指令）
    /// </summary>
    public enum Enum_Motor_WorkMode
    {
        /// <summary>
        /// 等速
        /// </summary>
        Isokinetic = 1,
        M12 = 12,
        M13 = 13,
    }
}
