/*
 * Test modes passed to IPowerUnit.Set_TestMode: power, speed or strength.
 */
namespace ZenreVex.Core.MotorModel
{
    /// <summary>
    /// 设置状态
    /// </summary>
    public enum Enum_Test_Mode_Type
    {
        power,
        speed,
        strength,
    }
}
