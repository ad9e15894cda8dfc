using CommunityToolkit.Mvvm.Messaging.Messages;

namespace RalraRia.Messenger
{
    /// <summary>
    /// Text for the main window's dialog banner.
    /// </summary>
    public class MainFormPopupMessage : ValueChangedMessage<string>
    {
        public MainFormPopupMessage(string value) : base(value)
        {
        }
    }
}
