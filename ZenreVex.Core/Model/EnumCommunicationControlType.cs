/*
 * Link states, with reconnecting and error kept apart from a plain disconnect.
 */
namespace ZenreVex.Core.Model
{
    public enum EnumCommunicationControlType
    {
        Connected,         
        Disconnected,         
        Reconnecting,         
        HaveError,         
    }
}
