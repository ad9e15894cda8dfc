/*
 * Lists motor control bit kinds, numbered 0 to 7 in declaration order.
 */
namespace ZenreVex.DorraVio.MotorModel
{
    public enum Enum_Motor_Control_Bit_Type
    {
        SpeedAdd,//0
        SpeedMinus,//1
        StrengthAdd,//2
        StrengthMinus,//3
        PullEnable,//4
        GroupIndexCleared,
        In,
        Out,
    }
}
