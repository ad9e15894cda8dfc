using CommunityToolkit.Mvvm.Messaging.Messages;

namespace RalraRia.Messenger
{
    /// <summary>
    /// Asks the history page to print the session with the given guid.
    /// </summary>
    public class PrintHistoryRecordMessage : ValueChangedMessage<string>
    {
        public PrintHistoryRecordMessage(string value) : base(value)
        {
        }
    }
}
