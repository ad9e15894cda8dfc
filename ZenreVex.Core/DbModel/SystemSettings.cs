/*
 * Holds the user's system settings. When no row is stored, the loader returns a new instance, so
 * these initialisers supply start positions of 50 and a history limit of 120.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace ZenreVex.Core.DbModel
{
    public class SystemSettings : ObservableObject
    {
        public int settingsId { get; set; }

        public int motor1_ConStartPos { get; set; } = 50;
        public int motor2_ConStartPos { get; set; } = 50;
        public int maxHistoryRecord { get; set; } = 120;

        public bool motor1_AutoCalib { get; set; }
        public bool motor2_AutoCalib { get; set; }
    }
}
