namespace ZenreVex.Core.MotorModel
{
    /// <summary>
    /// 当使用动力单元时，动力单元用 1 2 来表示 各轴
    /// </summary>
    public enum Enum_Motor_Index_Flag
    {
        /// <summary>
        /// 0 addresses both motors; 1 and 2 are the axes themselves.
        /// </summary>
        All = 0,
        Motor1 = 1,
        Motor2 = 2, 
    }
}
