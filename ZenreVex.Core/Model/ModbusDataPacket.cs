/*
 * Describes one Modbus request: slave id (starting at 1), function code, and unsigned 16-bit start
 * address and data length, plus a name, each a plain field behind a get/set property.
 */
namespace ZenreVex.Core.Model;

public class ModbusDataPacket
{


    private byte slaveId = 1;
    private string name;
    private int functionCode;
    private ushort startAddress;
    private ushort dataLength;

    public string Name { get {return name;} set { name = value; } }
    public byte SlaveId { get { return slaveId; } set { slaveId = value; } }
    public int FunctionCode { get { return functionCode; } set { functionCode = value; } }
    public ushort StartAddress { get { return startAddress; } set { startAddress = value; } }
    public ushort DataLength { get { return dataLength; } set { dataLength = value; } }

   
}
