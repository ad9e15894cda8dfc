using System.Buffers.Binary;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using RalraRia.ViewModel.Swim;
using Xunit;
using ZenreVex.Core.MotorModel;
using ZenreVex.DorraVio.MotorModel;

namespace SwimTraining.Tests;

// The driver's commands as the frame it sends next holds them. Its socket loop publishes through
// the WPF dispatcher, so it cannot run here; the frame and the read are reached directly.
public class PowerUnitCommandTests
{
    [Fact]
    public void SettingPanelSendsItsValuesAndTellsTheView()
    {
        var unit = new HC_PowerUnit();
        unit.Set_StartPos(Enum_Motor_Index_Flag.Motor1, 50);
        var panel = new HCSettingPanelViewModel(unit, Enum_Motor_Index_Flag.Motor2);
        var changed = new List<string?>();
        panel.PropertyChanged += (_, e) => changed.Add(e.PropertyName);

        panel.ConStartPoint = 120.7;
        panel.IsAutoCalib = true;

        Assert.Equal(new[] { "ConStartPoint", "IsAutoCalib" }, changed);
        Assert.Equal((120, true), (unit.Get_StartConPos(Enum_Motor_Index_Flag.Motor2), unit.Get_AutoCalibFlag(Enum_Motor_Index_Flag.Motor2)));
        Assert.Equal((50, false), (unit.Get_StartConPos(Enum_Motor_Index_Flag.Motor1), unit.Get_AutoCalibFlag(Enum_Motor_Index_Flag.Motor1)));
    }
}
