/*
 * Holds serial port settings whose defaults are COM1, 115200 baud, 8 data bits, one stop bit,
 * Parity.None (the enum's zero value) and a 5000 ms read timeout; ToString leaves out the timeout.
 */
using System.IO.Ports;

namespace ZenreVex.Core.Model;

public class SerialPortConfig
{
    public string PortName { get; set; } = "COM1"; // 默认 COM1
    public int DataBits { get; set; } = 8;            // 数据位
    public StopBits StopBits { get; set; } = StopBits.One; // 停止位
    public Parity Parity { get; set; }                // 校验位
    public int BaudRate { get; set; } = 115200;        // 波特率
    public int ReadTimeout { get; set; } = 5000;       // 超时时间（单位：ms）

    public override string ToString()
    {
        return $"PortName: {PortName}, BaudRate: {BaudRate}, DataBits: {DataBits}, StopBits: {StopBits}, Parity: {Parity}";
    }
}
