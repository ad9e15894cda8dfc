using System;

namespace ZenreVex.DorraVio.Tool
{
    /// <summary>
    /// The power unit's address, read from the connection JSON given to HC_PowerUnit.Start.
    /// </summary>
    public class IpConfig
    {
        public string IpAddress { get; set; } = string.Empty;
        public int Port { get; set; }

        /// <summary>
        /// Hands the address and port to the callback.
        /// </summary>
        public void Let(Action<string, int> action)
        {
            action(IpAddress, Port);
        }
    }
}
