/*
 * Event payload carrying a single communication control type.
 */
using ZenreVex.Core.Model;

namespace ZenreVex.Core.MotorModel;

public class CommunicationControlEvent
{
    public EnumCommunicationControlType ControlType { get; set; }
}
