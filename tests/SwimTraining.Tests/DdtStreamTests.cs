/*
 * Tests for the DDT link: settings encoded into a checksummed frame written to a stream, force
 * scaling and saturation in two frame types, the CRC-8/MAXIM helper, and decoding of the 24-byte
 * status packet for two motors. RefCrc computes checksums bitwise, so results do not depend on the
 * helper under test. AllEnabled and AllEnabledBody pair one settings model with its expected frame
 * body. In the frame tests, UpdateSendData has to run before WriteData, and the handler keeps its
 * settings even after its stream is replaced.
 */
using System.Text;
using Xunit;
using ZenreVex.Core.Tool;
using ZenreVex.DorraVio.Model;

namespace SwimTraining.Tests;

public class DdtStreamTests
{
    // WriteData sets WriteTimeout, which a plain MemoryStream rejects.
    private sealed class TimeoutMemoryStream : MemoryStream
    {
        /// <summary>
        /// The overridable timeouts let WriteData set WriteTimeout and let the test read back the
        /// value it was given.
        /// </summary>
        public override bool CanTimeout => true;
        public override int WriteTimeout { get; set; }
        public override int ReadTimeout { get; set; }
    }

    // Bitwise CRC-8/MAXIM (reflected poly 0x8C, init 0), independent of the table version.
    private static byte RefCrc(IEnumerable<byte> data)
    {
        byte crc = 0;
        foreach (byte b in data)
        {
            crc ^= b;
            for (int i = 0; i < 8; i++)
            {
                // Reflected form: the low bit picks whether the value shifted right is XORed with
                // 0x8C, once for each of the 8 bits.
                crc = (crc & 1) != 0 ? (byte)((crc >> 1) ^ 0x8C) : (byte)(crc >> 1);
            }
        }
        return crc;
    }

    /// <summary>
    /// With every enable flag set, every field of the frame takes the value given here.
    /// </summary>
    private static DDTSettingsDataModel AllEnabled() => new()
    {
        MId = 1, Type = 2, McMode = 3, RetrievalForce = 10, PullForce = 25, Isokinetic = 7,
        OriginPos = 8, BirdPos = 9, ElasticRatio = 30, ResetPullCount = 1,
        MId_Enable = true, Type_Enable = true, McMode_Enable = true, RetrievalForce_Enable = true,
        PullForce_Enable = true, Isokinetic_Enable = true, OriginPos_Enable = true, BirdPos_Enable = true,
        ElasticRatio_Enable = true, ResetPullCount_Enable = true,
    };

    // Forces go out as kg * 2 (radius) in 0.01 units, uint16 little-endian:
    // 10 -> 2000 = 0x07D0, 25 -> 5000 = 0x1388.
    private static readonly byte[] AllEnabledBody = { 1, 2, 3, 0xD0, 0x07, 0x88, 0x13, 7, 8, 9, 30, 1 };

    [Fact]
    public void UpdatedSettingsAreWrittenAsOneFrameWithItsCrc()
    {
        var stream = new TimeoutMemoryStream();
        // 1234 becomes the stream's WriteTimeout, which is checked below.
        var handler = new StreamDataHandler(stream, 1234);

        handler.UpdateSendData(AllEnabled());
        var written = handler.WriteData();

        // The checksum byte is written as a literal here, so this test does not rely on RefCrc.
        var expected = AllEnabledBody.Append((byte)0x44).ToArray();
        Assert.Equal(expected, stream.ToArray());
        Assert.Equal(expected, written);
        Assert.Equal(1234, stream.WriteTimeout);
        // The target training mode comes from McMode, which is 3.
        Assert.Equal(3, (int)handler.GetTargetTrainingMode());
    }

    [Fact]
    public void OnlyEnabledSettingsChangeTheFrame()
    {
        var handler = new StreamDataHandler(new TimeoutMemoryStream());
        handler.UpdateSendData(AllEnabled());

        // Every value differs, but only PullForce is enabled: 50 -> 10000 = 0x2710.
        handler.UpdateSendData(new DDTSettingsDataModel
        {
            MId = 99, Type = 99, McMode = 99, RetrievalForce = 99, PullForce = 50, Isokinetic = 99,
            OriginPos = 99, BirdPos = 99, ElasticRatio = 99, ResetPullCount = 99, PullForce_Enable = true,
        });
        var stream = new TimeoutMemoryStream();
        // The stream is swapped after both updates, so it receives only the frame from this single
        // write.
        handler.Stream = stream;
        handler.WriteData();

        // The shared body is cloned so that the static array stays unchanged for the other tests.
        var body = (byte[])AllEnabledBody.Clone();
        // PullForce takes bytes 5 and 6, low byte first.
        body[5] = 0x10;
        body[6] = 0x27;
        Assert.Equal(body.Append(RefCrc(body)), stream.ToArray());
    }

    [Fact]
    public void DefaultForcesFitAndForcesBeyondAFieldAreSentAsItsLargestValue()
    {
        // The 4 kg default goes out as 800 = 0x0320; 400 kg would be 80000, past 16 bits.
        var main = new DDTSendData_Main();
        // Bytes 3 to 6 hold RetrievalForce and then PullForce.
        Assert.Equal(new byte[] { 0x20, 0x03, 0x20, 0x03 }, main.GetWriteBytes()[3..7]);
        main.US56_PullForce = 400;
        // 400 kg gives 80000, so the field saturates at 0xFFFF and does not wrap around.
        Assert.Equal(new byte[] { 0x20, 0x03, 0xFF, 0xFF }, main.GetWriteBytes()[3..7]);

        // The one-byte frame: 40 kg is 160, 64 kg would be 256 and 300 kg no byte at all.
        var pos = new DDTSendData_PosSetting();
        // In this frame each force takes one byte at 3 and 4, scaled by 4: 40 gives 160, and 64
        // gives 256, which is capped at 255.
        pos.UpdateSettingValue(new DDTSettingsDataModel
        {
            RetrievalForce = 40, PullForce = 64, RetrievalForce_Enable = true, PullForce_Enable = true,
        });
        Assert.Equal(new byte[] { 160, 255 }, pos.GetWriteBytes()[3..5]);
        // Only PullForce is enabled, so the retrieval byte stays 160 from the earlier update.
        pos.UpdateSettingValue(new DDTSettingsDataModel { PullForce = 300, PullForce_Enable = true });
        Assert.Equal(255, pos.GetWriteBytes()[4]);
    }

    [Fact]
    public void Crc8MaximMatchesTheStandardAndRejectsDamagedFrames()
    {
        // 0xA1 is the published check value of CRC-8/MAXIM for the ASCII text "123456789".
        Assert.Equal(0xA1, CRC8MAXIM.Calculate(Encoding.ASCII.GetBytes("123456789")));

        var frame = CRC8MAXIM.AddChecksum(AllEnabledBody);
        Assert.Equal(AllEnabledBody.Append(RefCrc(AllEnabledBody)), frame);
        Assert.True(CRC8MAXIM.CheckCrc8(frame));

        // Flipping a single bit in the body has to make the check fail.
        frame[3] ^= 0x01;
        Assert.False(CRC8MAXIM.CheckCrc8(frame));
        // A lone zero byte is rejected, even though the CRC of an empty body is also zero with
        // init 0.
        Assert.False(CRC8MAXIM.CheckCrc8(new byte[] { 0x00 }));
    }

    // 24-byte status packet; 16-bit values big-endian.
    private static readonly byte[] StatusPacket =
    {
        5, 6,
        0x01, 0x2D, // M0 force 301 -> halved: 150.5
        0xFF, 0x9C, // M0 speed -100 -> doubled: -200
        0x03, 0xE8, // M0 distance 1000 -> doubled: 2000
        12, 3,      // M0 pull count, M0 error
        0x00, 0x64, // M1 force 100 -> 50
        0x02, 0x69, // M1 speed 617 -> 1234
        0x00, 0x0A, // M1 distance 10 -> 20
        4, 40, 2, 100, 30, 31, 1, // M1 pull count, driver temp, M1 error, mode, M0 temp, M1 temp, power
        0xAA,
    };

    [Fact]
    public void StatusPacketDecodesIntoBothMotors()
    {
        var recv = new DDTRecvData();
        recv.ReceiveFromDeviceData(StatusPacket);

        // true selects motor 0 and false selects motor 1; speed ends in hundredths, so -100
        // doubled to -200 reads as -2.0.
        recv.ToRealTimeData(out var m0, true);
        recv.ToRealTimeData(out var m1, false);

        Assert.Equal((150.5f, 2000f, 12, -2.0f), (m0.strength, m0.disp, m0.count, m0.speed));
        Assert.Equal((50f, 20f, 4, 12.34f), (m1.strength, m1.disp, m1.count, m1.speed));
        Assert.Equal(new byte[] { 5, 6, 3, 40, 2, 100, 30, 31, 1 },
            new[] { recv.MC_ID, recv.MC_Type, recv.M0ErrorCode, recv.DriverTemp, recv.M1ErrorCode,
                recv.Mode, recv.M0Temp, recv.M1Temp, recv.DriverStatus });
    }

    [Fact]
    public void ShortStatusPacketLeavesThePreviousValues()
    {
        var recv = new DDTRecvData();
        recv.ReceiveFromDeviceData(StatusPacket);

        // 23 bytes is one short of a full packet, so it is ignored and the first packet's values
        // remain.
        recv.ReceiveFromDeviceData(new byte[23]);

        recv.ToRealTimeData(out var m0, true);
        Assert.Equal((150.5f, 12), (m0.strength, m0.count));
        Assert.Equal(5, recv.MC_ID);
    }
}
