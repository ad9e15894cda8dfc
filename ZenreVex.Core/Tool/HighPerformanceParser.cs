using System;
using System.Buffers;
using System.Buffers.Text;

namespace ZenreVex.Core.Tool
{
    public static class HighPerformanceParser
    {
        /// <summary>
        /// Parses tab-separated numbers into values, at most values.Length of them. Empty fields
        /// between tabs are skipped, and parsing stops at the first field that is neither a number
        /// nor a tab. Returns true if at least one value was parsed; e.g. "1.5\t\t2" gives 1.5 and
        /// 2.
        /// </summary>
        public static bool TryParseLine(ReadOnlySpan<byte> utf8Line, Span<double> values, out int valuesCount)
        {
            valuesCount = 0;
            while (!utf8Line.IsEmpty && valuesCount < values.Length)
            {
                // 使用Utf8Parser直接解析浮点数
                if (!Utf8Parser.TryParse(utf8Line, out double value, out int consumed))
                {
                    if (utf8Line[0] != (byte)'\t')
                        break;
                    utf8Line = utf8Line.Slice(1);
                    continue;
                }

                values[valuesCount++] = value;
                utf8Line = utf8Line.Slice(consumed);

                // 跳过分隔符\t
                if (!utf8Line.IsEmpty && utf8Line[0] == (byte)'\t')
                    utf8Line = utf8Line.Slice(1);
            }

            return valuesCount > 0;
        }
    }
}
