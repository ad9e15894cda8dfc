// Device stand-in for the two-motor power unit: both motors, the frames and the console commands.
using System.Buffers.Binary;

namespace PowerUnitDevice
{
    /// <summary>
    /// The power unit as HC_PowerUnit sees it. PC frames are 140 bytes (35 little-endian ints,
    /// laid out as HC_Out_Message.GetWriteBytes writes them); device frames are 148 bytes (37
    /// little-endian ints, read as HC_In_Message.ReceiveFromPlcData reads them). Both start with
    /// the header 0x7F7F7F7F.
    /// </summary>
    public class PowerUnit
    {
        public const int Header = 0x7F7F7F7F;
        public const int PcFrameLength = 140;
        public const int DeviceFrameLength = 148;

        public const string Help =
            "Commands (m is the motor, 1 or 2; default 1):\n" +
            "  alarm m b    raise alarm bit b of D3 (m=1) or D4 (m=2): 0 rope over-stroke,\n" +
            "               1 over-strength, 2 door open, 3 PLC data error, 4 EtherCAT error,\n" +
            "               5 emergency stop, 6 go-home timeout\n" +
            "  clear [m]    clear the alarm bits (of both motors when m is left out)\n" +
            "  speed+ m     press speed + (bit 2 of D1/D2 for a few frames; the program reads D1 only)\n" +
            "  speed- m     press speed - (bit 3)\n" +
            "  strength+ m  press strength + (bit 4)\n" +
            "  strength- m  press strength - (bit 5)\n" +
            "  pull m       press pull enable (bit 6)\n" +
            "  help         show this list\n" +
            "  quit         stop the stand-in";

        // PC D3 adjust bits, which HC_PowerUnit raises on a button's rising edge.
        private static readonly string[] AdjustNames = { "SpeedAdd", "SpeedMinus", "StrengthAdd", "StrengthMinus" };

        private readonly object _lock = new object();
        private readonly Motor[] _motors = { new Motor("M1"), new Motor("M2") };
        private int _adjust;

        public static bool StartsWithHeader(List<byte> buffer)
        {
            return buffer.Count >= 4 && buffer[0] == 0x7F && buffer[1] == 0x7F && buffer[2] == 0x7F && buffer[3] == 0x7F;
        }

        /// <summary>Takes one 140-byte PC frame: D1 and D8 to D19 for motor 1, D2 and D21 to D32 for motor 2.</summary>
        public void Apply(byte[] frame)
        {
            var pc = new int[frame.Length / 4];
            for (int i = 0; i < pc.Length; i++)
            {
                pc[i] = BinaryPrimitives.ReadInt32LittleEndian(frame.AsSpan(i * 4));
            }
            lock (_lock)
            {
                _motors[0].Apply(pc[1], pc, 8);
                _motors[1].Apply(pc[2], pc, 21);
                if (pc[3] != _adjust)
                {
                    var names = Enumerable.Range(0, AdjustNames.Length)
                        .Where(b => (pc[3] & (1 << b)) != 0)
                        .Select(b => AdjustNames[b]);
                    Program.Log($"PC adjust bits D3 = {pc[3]} ({(pc[3] == 0 ? "none" : string.Join(",", names))})");
                    _adjust = pc[3];
                }
            }
        }

        /// <summary>Moves both motors on by dt seconds and returns the next 148-byte device frame.</summary>
        public byte[] NextFrame(double dt)
        {
            var data = new int[DeviceFrameLength / 4];
            data[0] = Header;
            lock (_lock)
            {
                _motors[0].Tick(dt);
                _motors[1].Tick(dt);
                _motors[0].Write(data, 1, 3, 5);
                _motors[1].Write(data, 2, 4, 21);
            }
            var frame = new byte[DeviceFrameLength];
            for (int i = 0; i < data.Length; i++)
            {
                BinaryPrimitives.WriteInt32LittleEndian(frame.AsSpan(i * 4), data[i]);
            }
            return frame;
        }

        public void Disconnected()
        {
            lock (_lock)
            {
                _motors[0].Disconnected();
                _motors[1].Disconnected();
                _adjust = 0;
            }
        }

        /// <summary>Runs one console command and returns the text to print.</summary>
        public string Command(string line)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return string.Empty;
            }
            int motor = 0;
            if (words.Length > 1 && (!int.TryParse(words[1], out motor) || motor < 1 || motor > 2))
            {
                return "the motor must be 1 or 2";
            }
            int index = Math.Max(motor, 1) - 1;
            lock (_lock)
            {
                switch (words[0].ToLowerInvariant())
                {
                    case "help":
                        return Help;
                    case "alarm":
                        if (words.Length < 3 || !int.TryParse(words[2], out int bit) || bit < 0 || bit > 6)
                        {
                            return "usage: alarm m b, with b from 0 to 6";
                        }
                        _motors[index].Alarm |= 1 << bit;
                        return $"M{index + 1} alarm word D{index + 3} = 0x{_motors[index].Alarm:X2}";
                    case "clear":
                        foreach (var m in motor == 0 ? _motors : new[] { _motors[index] })
                        {
                            m.Alarm = 0;
                        }
                        return "alarm bits cleared";
                    case "speed+":
                        return Press(index, 2, "speed +");
                    case "speed-":
                        return Press(index, 3, "speed -");
                    case "strength+":
                        return Press(index, 4, "strength +");
                    case "strength-":
                        return Press(index, 5, "strength -");
                    case "pull":
                        return Press(index, 6, "pull enable");
                    default:
                        return "unknown command; type help";
                }
            }
        }

        private string Press(int index, int bit, string name)
        {
            _motors[index].Press(bit);
            return $"M{index + 1} {name} pressed (bit {bit} of D{index + 1})";
        }
    }
}
