using CommunityToolkit.Mvvm.Messaging.Messages;
using ZenreVex.Core.Model;

namespace RalraRia.Messenger
{
    /// <summary>
    /// Tells that the user switched to the given language.
    /// </summary>
    public class LanguageChangedMessenger : ValueChangedMessage<LanguageType>
    {
        public LanguageChangedMessenger(LanguageType value) : base(value)
        {
        }
    }
}
