/*
 * Holds one real-time sample of time flag, strength, displacement, count and speed, with a
 * ToString for logging.
 */
using ZenreVex.Core;
using ZenreVex.Core.DbModel;
using ZenreVex.Core.Device;

using System.Diagnostics.CodeAnalysis;

namespace ZenreVex.DorraVio.Model
{
    public class DDT_RT_Data
    {
        public float timeFlag { get; set; }
        public float strength { get; set; }
        public float disp { get; set; }
        public int count { get; set; }
        public float speed { get; set; }

        /// <summary>
        /// The f2 format gives two decimals using the current culture, so the decimal separator
        /// follows the machine's settings.
        /// </summary>
        public override String ToString()
        {
            return $"timeFlag:{timeFlag.ToString("f2")}  " +
                $"strength:{strength.ToString("f2")}     " + $"disp:{disp.ToString("f2")}     " + $"count:{count.ToString()}     " +
                $"speed:{speed.ToString("f2")}     ";
        }
    }
}
