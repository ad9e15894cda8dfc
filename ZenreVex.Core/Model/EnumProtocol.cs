namespace ZenreVex.Core.Model
{
    /// <summary>
    /// Transport kinds.
    /// </summary>
    public enum EnumProtocol
    {
        ModbusRTU,
        ModbusTCP,
        CANOpen,
        EtherCAT
    }
}
