/*
 * Tests for both directions of the driver protocol. InFrame packs 37 little-endian int32 slots
 * into a device frame, Motor fills each motor's direction-dependent fields with distinct raw
 * values, and Decode feeds the frame to HC_In_Message and then reads the real-time data back. The
 * checks cover unit scaling, the In, Out and Standby choice, rejection by header, the alarm words
 * and the control-bit masks. For PC-to-device frames, HC_Out_Message flags are set through
 * reflection by name and found again at their slot and bit, and the slot order and padding of the
 * written frame are checked.
 */
using System.Buffers.Binary;
using Xunit;
using ZenreVex.Core.MotorModel;
using ZenreVex.DorraVio.MotorModel;

namespace SwimTraining.Tests;

public class ProtocolFrameTests
{
    /// <summary>
    /// Frames with this header are decoded; a frame with any other header leaves the stored values
    /// unchanged.
    /// </summary>
    private const int Header = 2139062143;

    // Device -> PC frame: 37 little-endian int32 slots D0..D36 = 148 bytes.
    private static byte[] InFrame(Action<int[]> fill, int header = Header)
    {
        var d = new int[37];
        d[0] = header;
        // fill runs after the header is set, so it can still overwrite slot 0.
        fill(d);
        var bytes = new byte[148];
        for (int i = 0; i < d.Length; i++)
        {
            BinaryPrimitives.WriteInt32LittleEndian(bytes.AsSpan(i * 4), d[i]);
        }
        return bytes;
    }

    // Per motor (offset 0 = M1 at D5..D20, offset 16 = M2 at D21..D36): In fields and Out
    // fields hold different raw values so the direction decides what is read.
    private static void Motor(int[] d, int o)
    {
        d[10 + o] = 250;   // CoastIn   -> Ti 2.5
        d[11 + o] = 400;   // CoastOut  -> Ti 4.0
        d[14 + o] = -1234; // EnergyIn  -> En 123.4 (absolute)
        d[15 + o] = 500;   // EnergyOut -> En 50.0
        d[17 + o] = 980;   // PullIn    -> 98.0 / 9.8 = St 10.0
        d[19 + o] = 1960;  // PullOut   -> St 20.0
    }

    private static List<RtReadData> Decode(HC_In_Message msg, byte[] frame)
    {
        // Receive stores the values and ToRealTimeData reads them back, so a rejected frame makes
        // this return the last good data.
        msg.ReceiveFromPlcData(frame);
        msg.ToRealTimeData(out var data);
        return data;
    }

    [Fact]
    public void DeviceFrameDecodesIntoBothMotorsRealTimeData()
    {
        var frame = InFrame(d =>
        {
            // In selects Con and the In fields; Out selects Ecc and the Out fields.
            d[1] = 1; // M1 In bit
            d[2] = 2; // M2 Out bit
            Motor(d, 0);
            Motor(d, 16);
            // Positions 12345 and 20000 give 1.23 and 2.0; speeds 2500 and 5000 give 0.25 and 0.5;
            // power and RFD are divided by 10; D16 and D32 are the counts.
            d[5] = 12345; d[6] = 2500; d[8] = 1505; d[16] = 7; d[18] = -456; d[20] = 12345;
            d[21] = 20000; d[22] = 5000; d[24] = -300; d[32] = 3; d[34] = 789; d[36] = -15;
        });

        var data = Decode(new HC_In_Message(), frame);

        // There is one entry per motor, with motor 1 first.
        Assert.Equal(2, data.Count);
        var m1 = data[0];
        Assert.Equal(Enum_Rt_Data_Type.Con, m1.TS);
        Assert.Equal(10.0, m1.St, 2);
        Assert.Equal(2.5, m1.Ti, 2);
        Assert.Equal(123.4, m1.En, 2);
        Assert.Equal(1.23, m1.Pos, 2);   // 12345 * 0.1 mm / 1000
        Assert.Equal(0.25, m1.Sp, 2);    // 2500 * 0.1 / 1000
        Assert.Equal(150.5, m1.Po, 2);
        Assert.Equal(45.6, m1.RFD, 2);   // absolute value
        Assert.Equal(7, m1.Co);

        var m2 = data[1];
        Assert.Equal(Enum_Rt_Data_Type.Ecc, m2.TS);
        Assert.Equal(20.0, m2.St, 2);
        Assert.Equal(4.0, m2.Ti, 2);
        Assert.Equal(50.0, m2.En, 2);
        Assert.Equal(2.0, m2.Pos, 2);
        Assert.Equal(0.5, m2.Sp, 2);
        Assert.Equal(-30.0, m2.Po, 2);   // power keeps its sign
        Assert.Equal(78.9, m2.RFD, 2);
        Assert.Equal(3, m2.Co);
    }

    [Theory]
    [InlineData(2, 1, Enum_Rt_Data_Type.Ecc, Enum_Rt_Data_Type.Con)]
    [InlineData(0, 3, Enum_Rt_Data_Type.Standby, Enum_Rt_Data_Type.Standby)]
    public void DirectionBitsPickTheInOrOutFields(int word1, int word2, Enum_Rt_Data_Type ts1, Enum_Rt_Data_Type ts2)
    {
        var data = Decode(new HC_In_Message(), InFrame(d =>
        {
            d[1] = word1; d[2] = word2;
            Motor(d, 0); Motor(d, 16);
            d[5] = 4000; d[21] = 4000; // position is filled whatever the direction
        }));

        (double st, double ti, double en) Expected(Enum_Rt_Data_Type ts) => ts switch
        {
            Enum_Rt_Data_Type.Con => (10.0, 2.5, 123.4),
            Enum_Rt_Data_Type.Ecc => (20.0, 4.0, 50.0),
            _ => (0, 0, 0),
        };
        // Each motor is checked against the fields its own direction selects.
        foreach (var (rt, ts) in new[] { (data[0], ts1), (data[1], ts2) })
        {
            var (st, ti, en) = Expected(ts);
            Assert.Equal(ts, rt.TS);
            Assert.Equal(st, rt.St, 2);
            Assert.Equal(ti, rt.Ti, 2);
            Assert.Equal(en, rt.En, 2);
            Assert.Equal(0.4, rt.Pos, 2);
        }
    }

    [Fact]
    public void FrameWithWrongHeaderLeavesTheLastGoodValues()
    {
        var msg = new HC_In_Message();
        // D3 = 32 sets bit 5, emergency stop; D20 = 12345 and D36 = -15 feed the stored positions
        // checked below.
        Decode(msg, InFrame(d => { d[1] = 1; Motor(d, 0); d[5] = 12345; d[16] = 7; d[3] = 32; d[20] = 12345; d[36] = -15; }));

        // Every changed slot in this frame has to be ignored because the header is wrong.
        var data = Decode(msg, InFrame(d => { d[1] = 2; d[5] = 99999; d[16] = 99; d[3] = 0; d[20] = 1; }, header: 0x12345678));

        Assert.Equal(Enum_Rt_Data_Type.Con, data[0].TS);
        Assert.Equal(1.23, data[0].Pos, 2);
        Assert.Equal(7, data[0].Co);
        Assert.True(msg.EmergencyStop);
        // D20/D36 are stored divided by 10, truncating toward zero.
        Assert.Equal(1234, msg.iD20_RealPos);
        Assert.Equal(-1, msg.iD36_RealPos);
    }

    [Fact]
    public void FaultWordsDecodeIntoEachMotorsAlarmFlags()
    {
        var msg = new HC_In_Message();
        // D3: bit0 rope over stroke, bit3 PLC data, bit5 emergency stop.
        // D4: bit1 pull over limit, bit2 door open, bit4 EtherCAT, bit6 go-home timeout.
        msg.ReceiveFromPlcData(InFrame(d => { d[3] = 0b0101001; d[4] = 0b1010110; }));

        // Motor 1's flags come from D3 and motor 2's from D4, whose bits 1, 2, 4 and 6 give the
        // pattern in the second array.
        Assert.Equal(
            new[] { true, false, false, true, false, true, false },
            new[] { msg.bRopeOverStroke, msg.bStrengthBeyondLimit, msg.bDoorOpened, msg.bPlcDataException,
                msg.bEthercatCommunicationAbnormal, msg.EmergencyStop, msg.GoHomeTimeOut });
        Assert.Equal(
            new[] { false, true, true, false, true, false, true },
            new[] { msg.bRopeOverStroke2, msg.bStrengthBeyondLimit2, msg.bDoorOpened2, msg.bPlcDataException2,
                msg.bEthercatCommunicationAbnormal2, msg.EmergencyStop2, msg.GoHomeTimeOut2 });
    }

    [Theory]
    [InlineData(Enum_Motor_Control_Bit_Type.SpeedAdd, 1 << 2)]
    [InlineData(Enum_Motor_Control_Bit_Type.SpeedMinus, 1 << 3)]
    [InlineData(Enum_Motor_Control_Bit_Type.StrengthAdd, 1 << 4)]
    [InlineData(Enum_Motor_Control_Bit_Type.StrengthMinus, 1 << 5)]
    [InlineData(Enum_Motor_Control_Bit_Type.PullEnable, 1 << 6)]
    [InlineData(Enum_Motor_Control_Bit_Type.GroupIndexCleared, 1 << 15)]
    [InlineData(Enum_Motor_Control_Bit_Type.In, 0)]
    [InlineData(Enum_Motor_Control_Bit_Type.Out, 0)]
    public void ControlBitMaskFollowsTheD1Layout(Enum_Motor_Control_Bit_Type type, int mask)
    {
        // In and Out map to mask 0 in this table.
        Assert.Equal(mask, new HC_In_Message().GetControlBitMask(type));
    }

    [Fact]
    public void ControlBitMaskOfAForeignEnumIsZero()
    {
        // Same underlying value as SpeedAdd (0), but not a control-bit type.
        Assert.Equal(0, new HC_In_Message().GetControlBitMask(Enum_Rt_Data_Type.Standby));
    }

    // PC -> device control words, as the protocol lays them out.
    public static TheoryData<string, int, int> OutFlags()
    {
        var t = new TheoryData<string, int, int>();
        string[] d1 =
        {
            "Start", "Stop", "SysMode", "InertiaCompensationFlag", "AutoCalibFlag", "TestMode_Strength",
            "TestMode_Speed", "Pause", "StartInEnd", "StartOutEnd", "TestMode_Power", "SetOrig",
            "SetMotorOrig", "ResetCountPlan",
        };
        for (int bit = 0; bit < d1.Length; bit++)
        {
            t.Add("b" + d1[bit], 1, bit);
            t.Add("b" + d1[bit] + "2", 2, bit);
        }
        string[] d3 = { "SpeedAdd", "SpeedMinus", "StrengthAdd", "StrengthMinus" };
        for (int bit = 0; bit < d3.Length; bit++)
        {
            t.Add("b" + d3[bit], 3, bit);
        }
        return t;
    }

    private static int Slot(byte[] frame, int slot) => BinaryPrimitives.ReadInt32LittleEndian(frame.AsSpan(slot * 4));

    [Theory]
    [MemberData(nameof(OutFlags))]
    public void OutFlagLandsInItsControlWordBitAlone(string flag, int slot, int bit)
    {
        var msg = new HC_Out_Message();
        var prop = typeof(HC_Out_Message).GetProperty(flag)!;
        // The control word is found by name, so the slot number has to match an iD{slot}ControlInt
        // property.
        var word = typeof(HC_Out_Message).GetProperty($"iD{slot}ControlInt")!;

        prop.SetValue(msg, true);
        // A requested length of 0 still gives the whole frame, so slots 1 to 3 can be read from
        // it.
        var frame = msg.GetWriteBytes(0);
        for (int s = 1; s <= 3; s++)
        {
            Assert.Equal(s == slot ? 1 << bit : 0, Slot(frame, s));
        }
        Assert.True((bool)prop.GetValue(msg)!);

        // Clearing touches that bit only.
        word.SetValue(msg, -1);
        prop.SetValue(msg, false);
        Assert.Equal(~(1 << bit), Slot(msg.GetWriteBytes(0), slot));
        Assert.False((bool)prop.GetValue(msg)!);
    }

    [Fact]
    public void WriteBytesKeepTheSlotOrder()
    {
        // Each slot s gets 1000 + s, so a field in the wrong slot shows up by its value.
        var msg = new HC_Out_Message
        {
            iD1ControlInt = 1001, iD2ControlInt = 1002, iD3ControlInt = 1003, iD5Product = 1005,
            iD8StrengthIn = 1008, iD9StrengthOut = 1009, iD10SpeedIn = 1010, iD11SpeedOut = 1011,
            iD12TrainingMode = 1012, iD13StartInPos = 1013, iD14StartOutPos = 1014, iD15PlanCount = 1015,
            iD16inertiaCompensationLevel = 1016, iD17ElasticRatio = 1017, iD18ResistanceRatio = 1018,
            iD19EccSpeedLevel = 1019,
            iD21StrengthIn = 1021, iD22StrengthOut = 1022, iD23SpeedIn = 1023, iD24SpeedOut = 1024,
            iD25TrainingMode = 1025, iD26StartInPos = 1026, iD27StartOutPos = 1027, iD28PlanCount = 1028,
            iD29inertiaCompensationLevel = 1029, iD30ElasticRatio = 1030, iD31ResistanceRatio = 1031,
            iD32EccSpeedLevel = 1032,
        };

        // The driver writes 140 bytes: 33 slots and zero padding.
        var frame = msg.GetWriteBytes(140);

        Assert.Equal(140, frame.Length);
        Assert.Equal(Header, Slot(frame, 0));
        for (int s = 1; s <= 32; s++)
        {
            // Slots 4, 6, 7 and 20 are not set here and come out zero.
            int expected = s is 4 or 6 or 7 or 20 ? 0 : 1000 + s;
            Assert.True(expected == Slot(frame, s), $"slot D{s}: expected {expected}, got {Slot(frame, s)}");
        }
        // 33 slots fill 132 bytes; the bytes up to 140 are zero.
        Assert.All(frame[132..], b => Assert.Equal(0, b));
        // A smaller request never cuts the frame.
        Assert.Equal(frame[..132], msg.GetWriteBytes(100));
    }
}
