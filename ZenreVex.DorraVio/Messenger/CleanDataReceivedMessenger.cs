/*
 * Wraps a received CleanDeviceData in a toolkit ValueChangedMessage so messenger subscribers can
 * receive it.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

using ZenreVex.Core.Device;

namespace ZenreVex.DorraVio.Messenger
{
    public class CleanDataReceivedMessenger : ValueChangedMessage<CleanDeviceData>
    {
        public CleanDataReceivedMessenger(CleanDeviceData value) : base(value)
        {
        }
    }
}
