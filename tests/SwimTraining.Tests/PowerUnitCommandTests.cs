/*
 * The tests reach private members by name through reflection: _motorOutMessage, _tcpClient,
 * _stream and ReadData. Renaming any of these breaks the tests only at run time. The panel test
 * goes through the public view model alone. The read test connects a loopback socket pair, so
 * ReadData works on a real stream holding exactly one frame.
 */
using System.Buffers.Binary;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using RalraRia.ViewModel.Swim;
using Xunit;
using ZenreVex.Core.MotorModel;
using ZenreVex.DorraVio.MotorModel;

namespace SwimTraining.Tests;

// Commands to the power unit's driver, seen in the frame it sends next, and its frame read. The
// driver's socket loop publishes through the WPF dispatcher, so it cannot run here; the frame and
// the read are reached directly.
public class PowerUnitCommandTests
{
    /// <summary>
    /// Flags for the non-public instance fields and methods that are looked up by name below.
    /// </summary>
    private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

    [Fact]
    public void SettingPanelSendsItsValuesAndTellsTheView()
    {
        var unit = new HC_PowerUnit();
        // Motor1 is set first so the test can show that a panel for Motor2 leaves it alone.
        unit.Set_StartPos(Enum_Motor_Index_Flag.Motor1, 50);
        var panel = new HCSettingPanelViewModel(unit, Enum_Motor_Index_Flag.Motor2);
        var changed = new List<string?>();
        panel.PropertyChanged += (_, e) => changed.Add(e.PropertyName);

        // 120.7 is stored as 120, truncated rather than rounded.
        panel.ConStartPoint = 120.7;
        panel.IsAutoCalib = true;

        // Each setter raises PropertyChanged exactly once, with its own name, in the order of the
        // calls.
        Assert.Equal(new[] { "ConStartPoint", "IsAutoCalib" }, changed);
        Assert.Equal((120, true), (unit.Get_StartConPos(Enum_Motor_Index_Flag.Motor2), unit.Get_AutoCalibFlag(Enum_Motor_Index_Flag.Motor2)));
        Assert.Equal((50, false), (unit.Get_StartConPos(Enum_Motor_Index_Flag.Motor1), unit.Get_AutoCalibFlag(Enum_Motor_Index_Flag.Motor1)));
    }

    [Fact]
    public void CountResetIsRaisedAndConfirmedPerMotor()
    {
        var unit = new HC_PowerUnit();
        // The unit keeps this same frame object, so its flags show what the next write would send.
        var frame = (HC_Out_Message)typeof(HC_PowerUnit).GetField("_motorOutMessage", Private)!.GetValue(unit)!;

        unit.Set_GroupIndexClear(Enum_Motor_Index_Flag.Motor1, true);
        Assert.Equal((true, false), (frame.bResetCountPlan, frame.bResetCountPlan2));
        unit.Set_GroupIndexClear(Enum_Motor_Index_Flag.Motor2, true);
        Assert.Equal((true, true), (frame.bResetCountPlan, frame.bResetCountPlan2));

        // The unit confirms motor 2 first: motor 1's request stays until its own confirmation.
        unit.Set_GroupIndexClear(Enum_Motor_Index_Flag.Motor2, false);
        Assert.Equal((true, false), (frame.bResetCountPlan, frame.bResetCountPlan2));
        unit.Set_GroupIndexClear(Enum_Motor_Index_Flag.Motor1, false);
        Assert.Equal((false, false), (frame.bResetCountPlan, frame.bResetCountPlan2));

        // All sets both motors' reset flags in one call.
        unit.Set_GroupIndexClear(Enum_Motor_Index_Flag.All, true);
        Assert.Equal((true, true), (frame.bResetCountPlan, frame.bResetCountPlan2));
    }

    [Fact]
    public void OneWholeFrameWaitingOnTheSocketIsRead()
    {
        // Port 0 lets the system pick a free port; the listener stops once the one connection has
        // been accepted.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        using var client = new TcpClient();
        client.Connect((IPEndPoint)listener.LocalEndpoint);
        using var device = listener.AcceptTcpClient();
        listener.Stop();

        var unit = new HC_PowerUnit();
        // The connected client and its stream are both injected, as a connected driver would hold
        // them.
        typeof(HC_PowerUnit).GetField("_tcpClient", Private)!.SetValue(unit, client);
        typeof(HC_PowerUnit).GetField("_stream", Private)!.SetValue(unit, client.GetStream());
        var bytes = new byte[148];
        BinaryPrimitives.WriteInt32LittleEndian(bytes, 2139062143);
        // Slot 9 starts at byte 36.
        BinaryPrimitives.WriteInt32LittleEndian(bytes.AsSpan(9 * 4), 12); // M1 reports mode 12
        device.GetStream().Write(bytes);
        // The wait lasts until all 148 bytes have arrived, with a limit of 5 seconds, so ReadData
        // sees a whole frame.
        Assert.True(SpinWait.SpinUntil(() => client.Available == 148, 5000));

        // ReadData's single out parameter is returned through this array after Invoke.
        var args = new object?[1];
        typeof(HC_PowerUnit).GetMethod("ReadData", Private)!.Invoke(unit, args);

        var read = (HC_In_Message)args[0]!;
        Assert.Equal((2139062143, 12), (read.iD0_Header, read.iD9_TrainingMode));
        // Nothing is left unread, so exactly one frame was consumed.
        Assert.Equal(0, client.Available);
    }
}
