using CommunityToolkit.Mvvm.Messaging.Messages;

namespace RalraRia.Messenger
{
    /// <summary>
    /// Asks for the settings to be saved.
    /// </summary>
    public class SaveConfigToFileMessenger : ValueChangedMessage<bool>
    {
        public SaveConfigToFileMessenger(bool value) : base(value)
        {
        }
    }
}
