using System;

namespace ZenreVex.Core.Tool
{
    /// <summary>
    /// CRC-8 with polynomial 0x31, initial value 0, reflected input and output, and no final XOR.
    /// </summary>
    public class CRC8MAXIM
    {
        private const byte CRC8_POLY = 0x31;
        private const byte INITIAL_VALUE = 0x00;
        private const byte FINAL_XOR_VALUE = 0x00;

        private static readonly byte[] crcTable;

        static CRC8MAXIM()
        {
            crcTable = new byte[256];
            GenerateCRCTable();
        }

        private static byte ReverseByte(byte b)
        {
            byte reversedByte = 0;
            for (int i = 0; i < 8; i++)
            {
                reversedByte <<= 1;
                reversedByte |= (byte)(b & 1);
                b >>= 1;
            }
            return reversedByte;
        }

        /// <summary>
        /// Builds an MSB-first table; reflection is handled by reversing each input byte and the
        /// final CRC instead.
        /// </summary>
        private static void GenerateCRCTable()
        {
            for (int i = 0; i < 256; i++)
            {
                byte crc = (byte)i;
                for (int j = 0; j < 8; j++)
                {
                    if ((crc & 0x80) != 0)
                    {
                        // 左移一位并与CRC8_POLY进行异或
                        crc = (byte)((crc << 1) ^ CRC8_POLY);
                    }
                    else
                    {
                        // 仅左移一位
                        crc <<= 1;
                    }
                }
                crcTable[i] = crc;
            }
        }

        /// <summary>
        /// An empty array gives 0.
        /// </summary>
        public static byte Calculate(byte[] data)
        {
            byte crc = INITIAL_VALUE;
            foreach (byte b in data)
            {
                byte reversedByte = ReverseByte(b);
                // 输入数据、输出数据的高低位对换
                crc = crcTable[crc ^ reversedByte];
            }
            // 高低位对换
            crc = ReverseByte(crc);
            // 最终与FINAL_XOR_VALUE异或
            crc ^= FINAL_XOR_VALUE;
            return crc;
        }

        /// <summary>
        /// Returns a new array with the CRC byte appended at the end; the input is left unchanged.
        /// </summary>
        public static byte[] AddChecksum(byte[] data)
        {
            byte checksum = Calculate(data);
            byte[] result = new byte[data.Length + 1];
            Array.Copy(data, result, data.Length);
            result[data.Length] = checksum;
            return result;
        }

        /// <summary>
        /// 判断CRC8值是否正确
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static bool CheckCrc8(byte[] data)
        {
            // At least one data byte plus the CRC byte is required.
            if (data.Length < 2)
            {
                return false;
            }
            // 截取除最后一个字节外的所有数据
            byte[] dataWithoutCrc = new byte[data.Length - 1];
            Array.Copy(data, dataWithoutCrc, data.Length - 1);
            // 计算数据的 CRC 校验码
            byte calculatedCrc = Calculate(dataWithoutCrc);
            LogHelper.Trace("计算CRC：" + string.Format("{0:X2} ", calculatedCrc));
            // 比较计算得到的 CRC 值与数据中最后一个字节的 CRC 值
            return calculatedCrc == data[data.Length - 1];
        }
    }
}
