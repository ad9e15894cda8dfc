/*
 * Event payload carrying an array of doubles, null until assigned.
 */
namespace ZenreVex.Core.MotorModel;

public class CommunicationDataEvent
{
    public double[] Data { get; set; }
}
