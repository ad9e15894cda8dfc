/*
 * Same three phases as EnumRtDataType, with matching ordinal values 0 to 2.
 */
namespace ZenreVex.Core.MotorModel
{
    public enum Enum_Rt_Data_Type
    {
        Standby,
        Con,
        Ecc,
    }
}
