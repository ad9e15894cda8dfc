using CommunityToolkit.Mvvm.ComponentModel;
using System.ComponentModel;

namespace ZenreVex.Core.MotorModel
{
    /// <summary>
    /// 校准枚举
    /// </summary>
    public enum Enum_Calib_Status
    {
        /// <summary>
        /// 校准：未开始
        /// </summary>
        [Description("Notice_Calib_NotStart")]
        Calib_NotStart = -2,
        /// <summary>
        /// 校准：回初始位置
        /// </summary>
        [Description("Notice_Calib_Start_GoHome")]
        Calib_Start_GoHome = -1,
        /// <summary>
        /// 校准：等待拉·向心
        /// </summary>
        [Description("Notice_Calib_Wait_Pull_Con")]
        Calib_Wait_Pull_Con = 0,
        /// <summary> 
        /// 校准：完成向心
        /// </summary>
        [Description("Notice_Calib_Con_Finished")]
        Calib_Con_Finished = 1,
        /// <summary>
        /// 校准：等待·离心
        /// </summary>
        [Description("Notice_Calib_Wait_Pull_Ecc")]
        Calib_Wait_Pull_Ecc = 2,
        /// <summary>
        /// 校准：完成离心
        /// </summary>
        [Description("Notice_Calib_Ecc_Finished")]
        Calib_Ecc_Finished = 3,
        /// <summary>
        /// 校准：等待回初始位置
        /// </summary>
        [Description("Notice_Calib_Wait_GoHome")]
        Calib_Wait_GoHome = 4,
        /// <summary>
        /// 校准：完成 
        /// </summary>
        [Description("Notice_Calib_Finished")]
        Calib_Finished = 5,
    }
}
