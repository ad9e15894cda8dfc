using CommunityToolkit.Mvvm.Messaging.Messages;

namespace RalraRia.Messenger
{
    /// <summary>
    /// Asks the history page to delete the session with the given guid.
    /// </summary>
    public class DeleteHistoryRecordMessage : ValueChangedMessage<string>
    {
        public DeleteHistoryRecordMessage(string value) : base(value)
        {
        }
    }
}
