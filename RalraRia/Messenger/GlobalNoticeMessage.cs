using CommunityToolkit.Mvvm.Messaging.Messages;

namespace RalraRia.Messenger
{
    /// <summary>
    /// Text for the main window's notice banner.
    /// </summary>
    public class GlobalNoticeMessage : ValueChangedMessage<string>
    {
        public GlobalNoticeMessage(string value) : base(value)
        {
        }
    }
}
