namespace ZenreVex.Core.Model
{
    /// <summary>
    /// Overall device state, separate from the per-motor Enum_Motor_Status.
    /// </summary>
    public enum EnumDeviceStatus
    {
        /// <summary>
        /// 启动中
        /// </summary>
        Starting,   
        /// <summary>
        /// 停止中
        /// </summary>
        Stopping,   
        /// <summary>
        /// 训练中
        /// </summary>
        Training,   
        /// <summary>
        /// 待机
        /// </summary>
        Standy,     
        /// <summary>
        /// 无设备
        /// </summary>
        Failure,
    }
}
