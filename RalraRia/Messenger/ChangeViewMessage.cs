using CommunityToolkit.Mvvm.Messaging.Messages;
using RalraRia.Model;

namespace RalraRia.Messenger
{
    /// <summary>
    /// Opens the given page and pushes it on the page stack.
    /// </summary>
    public class ChangeViewMessage : ValueChangedMessage<EnumUcType>
    {
        public ChangeViewMessage(EnumUcType value) : base(value)
        {
        }
    }
}
