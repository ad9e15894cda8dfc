/*
 * Real-time data phases: standby, con or ecc, in that order.
 */
namespace ZenreVex.Core.Model
{
    public enum EnumRtDataType
    {
        standby,
        con,
        ecc,
    }
}
