namespace ZenreVex.Core.Model
{
    /// <summary>
    /// Transport kinds listed; none is referenced in these files.
    /// </summary>
    public enum EnumProtocol
    {
        ModbusRTU,
        ModbusTCP,
        CANOpen,
        EtherCAT
    }
}
