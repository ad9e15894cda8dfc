/*
 * Plain per-motor data sample with a one-line text form.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ZenreVex.Core.MotorModel;

namespace ZenreVex.Core.Device
{
    public class CleanDeviceData
    {
        public Enum_Motor_Index_Flag motorId { get; set; }
        public float timeFlag { get; set; }
        public float strength { get; set; }
        public float disp { get; set; }
        public int count { get; set; }
        public float speed { get; set; }
        public bool isCon { get; set; }
        public float power { get; set; }

        /// <summary>
        /// The floats timeFlag, strength, disp and speed print with two decimals in the current
        /// culture, for example 3.14159 gives 3.14. Power uses default formatting. Fields are
        /// separated by runs of spaces.
        /// </summary>
        public override string ToString()
        {
            return $"motorId:{motorId}  " 
                + $"timeFlag:{timeFlag.ToString("f2") }     " 
                + $"strength:{strength.ToString("f2") }     "
                + $"disp:{disp.ToString("f2") }     "
                + $"count:{count.ToString()}     "
                + $"isCon:{isCon}     "
                + $"power:{power}     "
                + $"speed:{speed.ToString("f2") }     ";
        }
    }
}
