/*
 * Tests for the core helpers: alarm codes split into flags and names, rising and falling edge
 * detection, enum description lookup with its cache, tab-separated number parsing, whole-file
 * writes and QR code output. Each test builds its own inputs and shares no state with the others.
 * The alarm test chains set, analyse and clear calls on one code value. The edge test depends on
 * the order of its calls, because each detect call updates the previous sample it keeps by
 * reference.
 */
using System.ComponentModel;
using System.Text;
using Xunit;
using ZenreVex.Core.MotorModel;
using ZenreVex.Core.Tool;
using ZenreVex.Core.Tool.Attributes;
using ZenreVex.DorraVio.MotorModel;

namespace SwimTraining.Tests;

public class CoreToolTests
{
    [Fact]
    public void AlarmCodeSplitsIntoItsFlagsAndTheirNames()
    {
        // Starting from zero means only the three set flags count: 0x04 | 0x20 | 0x40 = 0x64.
        uint code = 0;
        MotorErrorCodeAnalyzer.SetErrorFlag(ref code, Enum_Motor_Alarm.Motor_Alarm_EmergencyStop);
        MotorErrorCodeAnalyzer.SetErrorFlag(ref code, Enum_Motor_Alarm.Motor_Alarm_OverStrength);
        MotorErrorCodeAnalyzer.SetErrorFlag(ref code, Enum_Motor_Alarm.Motor_Alarm_OffLine);
        Assert.Equal(0x04u | 0x20u | 0x40u, code);

        var flags = MotorErrorCodeAnalyzer.AnalyzeErrorCode(code, true);

        // EmergencyStop comes last here although its bit 0x04 is the lowest, so the analyzer does
        // not return flags in plain bit order.
        Assert.Equal(new[] { "Motor_Alarm_OverStrength", "Motor_Alarm_OffLine", "Motor_Alarm_EmergencyStop" },
            flags.Select(MotorErrorCodeAnalyzer.GetErrorDescription));

        // ClearErrorFlag returns the new code instead of taking it by ref, so the result has to be
        // assigned back.
        code = MotorErrorCodeAnalyzer.ClearErrorFlag(code, Enum_Motor_Alarm.Motor_Alarm_OffLine);
        Assert.Equal(new[] { Enum_Motor_Alarm.Motor_Alarm_OverStrength, Enum_Motor_Alarm.Motor_Alarm_EmergencyStop },
            MotorErrorCodeAnalyzer.AnalyzeErrorCode(code, false));
    }

    /// <summary>
    /// A zero code gives a single None only when haveNoError is true and an empty list otherwise;
    /// the 0x01 row shows that a non-zero code without alarm bits gives an empty list even with the
    /// flag set.
    /// </summary>
    [Theory]
    [InlineData(0u, true, new[] { Enum_Motor_Alarm.Motor_Alarm_None })]
    [InlineData(0u, false, new Enum_Motor_Alarm[0])]
    [InlineData(0x01u, true, new Enum_Motor_Alarm[0])] // bit 0 is no alarm, and not "None" either
    public void AlarmCodeWithoutAlarmBits(uint code, bool haveNoError, Enum_Motor_Alarm[] expected)
    {
        Assert.Equal(expected, MotorErrorCodeAnalyzer.AnalyzeErrorCode(code, haveNoError));
    }

    [Fact]
    public void UnlistedAlarmValueIsNamedUnknown()
    {
        // The OR of two flags matches no single listed member, so it gets the unknown name instead
        // of a combined one.
        Assert.Equal("Motor_Alarm_UnKnowError", MotorErrorCodeAnalyzer.GetErrorDescription(
            Enum_Motor_Alarm.Motor_Alarm_OverSpeed | Enum_Motor_Alarm.Motor_Alarm_OverStrength));
    }

    [Fact]
    public void EdgesAreReportedOnceAndGetBitTakesAMask()
    {
        // Each detector keeps its own previous sample, so rising and falling detection never share
        // state.
        uint prevR = 0, prevF = 0;
        // Per the control-bit layout tests this mask is 1 << 2 = 4, the speed +1 bit.
        uint speedAdd = (uint)new HC_In_Message().GetControlBitMask(Enum_Motor_Control_Bit_Type.SpeedAdd);

        // Against a zero previous sample, every set bit counts as a rising edge and none as a
        // falling edge.
        Assert.Equal(0b0101u, TrigCheck.DetectRTrigFlag(0b0101, ref prevR));
        Assert.Equal(0u, TrigCheck.DetectFTrigFlag(0b0101, ref prevF));

        // Bit 0 falls, bit 2 (speed +1) stays, bit 1 rises.
        uint rising = TrigCheck.DetectRTrigFlag(0b0110, ref prevR);
        uint falling = TrigCheck.DetectFTrigFlag(0b0110, ref prevF);
        // From 0b0101 to 0b0110, bit 1 rises (0b0010) and bit 0 falls (0b0001), and both stored
        // samples become 0b0110.
        Assert.Equal((0b0010u, 0b0001u, 0b0110u, 0b0110u), (rising, falling, prevR, prevF));

        // Same sample again: no edge.
        Assert.Equal(0u, TrigCheck.DetectRTrigFlag(0b0110, ref prevR));
        Assert.Equal(0u, TrigCheck.DetectFTrigFlag(0b0110, ref prevF));

        // GetBit tests against a mask: 0b0010 & 4 is 0.
        Assert.False(TrigCheck.GetBit(rising, (int)speedAdd));
        // Going from 0b0110 to 0b0010 drops the bit with mask 4, so the falling result holds the
        // speed +1 bit.
        Assert.True(TrigCheck.GetBit(TrigCheck.DetectFTrigFlag(0b0010, ref prevF), (int)speedAdd));
        Assert.True(TrigCheck.GetBit(0x8000, 0x8000));
        Assert.False(TrigCheck.GetBit(0b0100, 2)); // 2 is the mask of bit 1, not "bit 2"
    }

    /// <summary>
    /// The first member reuses a member name from Enum_Calib_Status but has a different
    /// description, so a cache keyed only by member name would return the wrong text.
    /// </summary>
    private enum OtherStatus
    {
        [Description("Other_Key")]
        Calib_NotStart,
        NoDescription,
    }

    [Fact]
    public void DescriptionFallsBackToTheNameAndTheCacheKeepsEnumTypesApart()
    {
        Assert.Equal("Notice_Calib_NotStart", Enum_Calib_Status.Calib_NotStart.GetCachedDescription());
        Assert.Equal("Other_Key", OtherStatus.Calib_NotStart.GetCachedDescription());

        Assert.Equal("NoDescription", OtherStatus.NoDescription.GetDescription());
        Assert.Equal("NoDescription", OtherStatus.NoDescription.GetCachedDescription());
        // A value no member defines falls back to its number as text, with or without the cache.
        Assert.Equal("99", ((Enum_Calib_Status)99).GetDescription());
        Assert.Equal("99", ((Enum_Calib_Status)99).GetCachedDescription());

        // The reverse lookup is case-sensitive: changing the first letter to lower case throws
        // instead of matching.
        Assert.Throws<ArgumentException>(() =>
            DescriptionAttributeHelper.GetEnumByDescription<Enum_Calib_Status>("notice_Calib_NotStart"));
    }

    /// <summary>
    /// The array's size sets the span's capacity; ok is true only when at least one value was
    /// parsed.
    /// </summary>
    [Theory]
    [InlineData("1.5\t\t2", 8, new[] { 1.5, 2.0 })]         // empty fields are skipped
    [InlineData("1\t-2.5\t3e2\t4", 3, new[] { 1.0, -2.5, 300.0 })] // stops at the span's size
    [InlineData("3\tabc\t4", 8, new[] { 3.0 })]              // stops at a non-number
    [InlineData("", 8, new double[0])]
    public void TabSeparatedLineParses(string line, int capacity, double[] expected)
    {
        var values = new double[capacity];

        bool ok = HighPerformanceParser.TryParseLine(Encoding.UTF8.GetBytes(line), values, out int count);

        Assert.Equal(expected.Length > 0, ok);
        // Only the first count slots are compared; the rest of the buffer stays zero.
        Assert.Equal(expected, values[..count]);
    }

    [Fact]
    public void WrittenFileHoldsTheLastMessageAlone()
    {
        // A GUID file name keeps runs from sharing a file.
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        try
        {
            ToolClass.WriteStringToFile(path, "{\"IpAddress\":\"127.0.0.1\",\"Port\":6000}");
            // The second text is shorter than the first, so a read that showed any leftover tail
            // of the first would fail the check below.
            ToolClass.WriteStringToFile(path, "{\"Port\":1}");

            Assert.Equal("{\"Port\":1}", ToolClass.ReadStringFromFile(path));
        }
        finally
        {
            File.Delete(path);
        }
    }

    // 30 bytes in byte mode need version 4 (33 x 33 modules) at ECC level H; at level L version 2
    // (25 x 25) would do.
    private const string ReportUrl = "https://example.com/report.pdf";

    [Fact]
    public void QrCodeIsHighEccWithItsBorderAndColours()
    {
        string svg = QrCodeGenerator.GenerateSvgQrCode(ReportUrl);
        Assert.Contains("viewBox=\"0 0 37 37\"", svg);   // 33 + 2 * 2 border
        // Both colours must appear in the SVG; the test does not check which one is used for
        // modules and which for the background.
        Assert.Contains("#FF0000", svg);
        Assert.Contains("#FFFFFF", svg);

        // GenerateQrCode returns only the path data, which is why no svg element is expected in
        // it.
        string path = QrCodeGenerator.GenerateQrCode(ReportUrl);
        Assert.StartsWith("M1,1h7", path);               // finder pattern's top row, 1-module border
        Assert.DoesNotContain("<svg", path);
        // One more input character must change the path data.
        Assert.NotEqual(path, QrCodeGenerator.GenerateQrCode(ReportUrl + "x"));
    }
}
