using CommunityToolkit.Mvvm.Messaging.Messages;
using RalraRia.Model;

namespace RalraRia.Messenger
{
    /// <summary>
    /// Returns to the page below the current one on the page stack.
    /// </summary>
    public class GoBackViewMessage : ValueChangedMessage<EnumUcType>
    {
        public GoBackViewMessage(EnumUcType value) : base(value)
        {
        }
    }
}
