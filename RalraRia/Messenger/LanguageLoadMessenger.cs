using CommunityToolkit.Mvvm.Messaging.Messages;
using ZenreVex.Core.Model;

namespace RalraRia.Messenger
{
    /// <summary>
    /// Asks the language control to load the given language at start.
    /// </summary>
    public class LanguageLoadMessenger : ValueChangedMessage<LanguageType>
    {
        public LanguageLoadMessenger(LanguageType value) : base(value)
        {
        }
    }
}
