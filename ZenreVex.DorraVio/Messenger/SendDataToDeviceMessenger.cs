/*
 * Wraps a DDTSettingsDataModel in a ValueChangedMessage so it can be sent through the toolkit
 * messenger.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace ZenreVex.DorraVio.Messenger
{
    public class SendDataToDeviceMessenger:ValueChangedMessage<Model.DDTSettingsDataModel>
    {
        public SendDataToDeviceMessenger(Model.DDTSettingsDataModel value) : base(value)
        {
        }
    }
}
