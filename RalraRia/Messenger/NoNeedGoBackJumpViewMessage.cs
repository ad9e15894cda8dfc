using CommunityToolkit.Mvvm.Messaging.Messages;
using RalraRia.Model;

namespace RalraRia.Messenger
{
    /// <summary>
    /// Replaces the current page with the given one, so going back skips it.
    /// </summary>
    public class NoNeedGoBackJumpViewMessage : ValueChangedMessage<EnumUcType>
    {
        public NoNeedGoBackJumpViewMessage(EnumUcType value) : base(value)
        {
        }
    }
}
