/*
 * Static helpers for JSON pretty-printing, hex dumps, struct/byte marshalling, little-endian int
 * packing, whole-file text reads and writes, date strings, deep cloning by JSON round trip, kg/lb
 * conversion and folder cleanup. Apart from the array int packers calling their single-value forms
 * and ClearLogs using TimeDiff, the methods stand alone. WriteStringToFile and the two read
 * methods all use Encoding.Default, so text written by one reads back through the others. The read
 * and write helpers log their paths and contents through LogHelper.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace ZenreVex.Core.Tool
{
    public class ToolClass
    {

        //仓储字典
        private static Dictionary<string, object> _Dic = new Dictionary<string, object>();
        /// <summary>
        /// 86,400,000 ms, one day; ClearLogs deletes files last accessed longer ago than this.
        /// </summary>
        const int logSavedTime = 1000 * 3600 * 24;
        //字符串转成Json
        public static string ConvertJsonString(string str)
        {
            // Deserializing into object yields a generic JSON token tree, which is written back
            // indented by four spaces, so {"a":1} becomes three lines with "a": 1 indented;
            // malformed JSON throws from Deserialize.
            JsonSerializer serializer = new JsonSerializer();
            JsonTextReader jtr = new JsonTextReader(new StringReader(str));
            object obj = serializer.Deserialize(jtr);
            if (obj != null)
            {
                StringWriter stringWriter = new StringWriter();
                JsonTextWriter jsonWriter = new JsonTextWriter(stringWriter)
                {
                    Formatting = Formatting.Indented,
                    Indentation = 4,
                    IndentChar = ' '
                };
                serializer.Serialize(jsonWriter, obj);
                return stringWriter.ToString();
            }
            // Input that reads as nothing, such as an empty string or the literal null, comes back
            // unchanged.
            return str;
        }
        //字节数组格式化成Json
        public static string ConvertJsonString(byte[] dataByte)
        {
            // Decodes with Encoding.Default, then follows the same steps as the string overload.
            string str = Encoding.Default.GetString(dataByte);
            //格式化json字符串
            JsonSerializer serializer = new JsonSerializer();
            JsonTextReader jtr = new JsonTextReader(new StringReader(str));
            object obj = serializer.Deserialize(jtr);
            if (obj != null)
            {
                StringWriter stringWriter = new StringWriter();
                JsonTextWriter jsonWriter = new JsonTextWriter(stringWriter)
                {
                    Formatting = Formatting.Indented,
                    Indentation = 4,
                    IndentChar = ' '
                };
                serializer.Serialize(jsonWriter, obj);
                return stringWriter.ToString();
            }
            return str;
        }
        //翻译字符串
        public static string ToHexString(byte[] bytes) // 0xae00cf => "AE00CF "
        {
            // Null gives an empty string; every byte becomes two uppercase hex digits plus a
            // space, so {0xAE, 0x00, 0xCF} gives "AE 00 CF " with a trailing space.
            string hexString = string.Empty;
            if (bytes != null)
            {
                StringBuilder strB = new StringBuilder();

                for (int i = 0; i < bytes.Length; i++)
                {
                    strB.Append(bytes[i].ToString("X2") + " ");
                }
                hexString = strB.ToString();
            }

            return hexString;
        }
        /// <summary>
        /// 结构体转byte数组
        /// </summary>
        /// <param name="structure">要转换的结构体</param>       
        /// <returns>转换后的byte数组</returns> 
        public static byte[] StructToBytes(object structure)
        {
            // The size comes from the struct's unmanaged layout, which can differ from its managed
            // size; the buffer is freed in finally even if marshalling throws.
            int size = Marshal.SizeOf(structure);
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                // false because the freshly allocated buffer holds no earlier structure to
                // release.
                Marshal.StructureToPtr(structure, buffer, false);
                byte[] bytes = new byte[size];
                Marshal.Copy(buffer, bytes, 0, size);
                return bytes;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// byte数组转结构体
        /// </summary>
        /// <param name="bytes">byte数组</param>
        /// <param name="structType">结构体类型</param>
        /// <returns>转换后的结构体</returns>
        public static object BytesToStruct(byte[] bytes, Type structType)
        {
            int size = Marshal.SizeOf(structType);
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                // Exactly the struct's unmanaged size is copied: extra bytes are ignored and a
                // shorter array throws. The result is boxed and must be cast to structType.
                Marshal.Copy(bytes, 0, buffer, size);
                return Marshal.PtrToStructure(buffer, structType);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
        public static int[] bytesToIntArray(byte[] src)
        {
            int count = src.Length / 4;
            // Lengths not divisible by 4 give null rather than an array, and an empty input gives
            // an empty array; each 4-byte group is read little-endian by bytesToInt.
            if (src.Length % 4 != 0)
            {
                return null;
            }
            int[] dest = new int[count];
            for (int i = 0; i < src.Length; i = i + 4)
            {
                dest[i / 4] = bytesToInt(src.Skip(i).Take(4).ToArray());
            }
            return dest;
        }
        public static int bytesToInt(byte[] src)
        {
            // Little-endian: src[0] is the lowest byte, so {0x78, 0x56, 0x34, 0x12} gives
            // 0x12345678; only the first four bytes are read, and fewer than four throws.
            return (src[0] & 0xFF) | ((src[1] & 0xFF) << 8) | ((src[2] & 0xFF) << 16) | ((src[3] & 0xFF) << 24);
        }
        public static byte[] IntsToByteArray(int[] value)
        {
            List<byte> byteList = new List<byte>();
            for (int i = 0; i < value.Length; i++)
            {
                // Each int adds four bytes, so the output is four times the input length.
                byteList.AddRange(IntToBytes(value[i]));
            }
            return byteList.ToArray();
        }
        public static byte[] IntToBytes(int value)
        {
            // Inverse of bytesToInt: 0x12345678 becomes {0x78, 0x56, 0x34, 0x12}.
            byte[] src = new byte[4];
            src[3] = (byte)((value >> 24) & 0xFF);
            src[2] = (byte)((value >> 16) & 0xFF);
            src[1] = (byte)((value >> 8) & 0xFF);
            src[0] = (byte)(value & 0xFF);
            return src;
        }
        //获取时间差
        public static int TimeDiff(DateTime timeBefore)
        {
            // Spans longer than about 24.8 days give int.MaxValue, since the conversion saturates.
            return (int)(DateTime.Now - timeBefore).TotalMilliseconds; //返回执行相隔的毫秒数
        }
        public static void WriteStringToFile(string filePath, string Message)
        {
            // The whole message is logged before writing, so large payloads also end up in the
            // log.
            LogHelper.Debug($"Write String To File:Path:{filePath}{Environment.NewLine}Message:{Message}");
            // Create empties an existing file, so the file holds the message alone.
            using (FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite))
            {
                byte[] messageBytes = Encoding.Default.GetBytes(Message);
                fs.Write(messageBytes, 0, messageBytes.Length);
                fs.Close();
                LogHelper.Debug($"Write Success");
            }
        }
        public static string ReadStringFromFile(string filePath)
        {
            LogHelper.Debug($"ReadStringFromFile:{filePath}");
            // OpenOrCreate means a missing file is created empty and an empty string is returned
            // instead of an exception.
            using (FileStream fs = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.Read))
            {
                int length = (int)fs.Length;
                byte[] bytes = new byte[length];
                fs.Read(bytes, 0, length);
                var result = Encoding.Default.GetString(bytes);
                LogHelper.Debug($"ReadStringFromFile Result:{result}");
                return result;
            }
        }
        public static string ReadStringFromFileNotCreate(string filePath)
        {
            LogHelper.Debug($"ReadStringFromFile:{filePath}");
            // Same as ReadStringFromFile, except that a missing file throws FileNotFoundException
            // instead of being created.
            using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                int length = (int)fs.Length;
                byte[] bytes = new byte[length];
                fs.Read(bytes, 0, length);
                var result = Encoding.Default.GetString(bytes);
                LogHelper.Debug($"ReadStringFromFile Result:{result}");
                return result;
            }
        }
        public static void EmptyTxtFile(string filePath)
        {

            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
            // File.Create returns an open stream; closing it at once leaves a zero-length file
            // that is not held open.
            File.Create(filePath).Close();
        }
        /// <summary>
        /// DateTime转化为数据库.NET中使用的存储方式.
        /// </summary>
        /// <param name="dt">DateTime时间格式</param>
        /// <returns>string格式时间字符串yyyy-MM-ddTHH:mm:ss</returns>
        public static string DateTimeToDBStr(DateTime dt)
        {
            // The sortable "s" pattern is culture-independent and drops fractional seconds and any
            // time zone.
            return dt.ToString("s");
        }
        public static string DateTimeToDBStr2(DateTime dt)
        {
            // Same fields as DateTimeToDBStr, but with a space instead of the T separator.
            return dt.ToString("yyyy-MM-dd HH:mm:ss");
        }
        /// <summary>
        /// Deletes top-level files in the log folder under the application base directory whose
        /// last access time is more than a day old; GetFiles throws if that folder does not exist.
        /// </summary>
        private static void ClearLogs()
        {
            //删除1天前的log
            DirectoryInfo root = new DirectoryInfo($"{AppDomain.CurrentDomain.BaseDirectory}log");
            FileInfo[] files = root.GetFiles();
            for (int i = 0; i < files.Length; i++)
            {
                if (ToolClass.TimeDiff(files[i].LastAccessTime) > logSavedTime)
                {
                    files[i].Delete();
                }

            }

        }
        public static T Clone<T>(T source)
        {
            // A JSON round trip gives a deep copy of public serializable members only; null yields
            // default.
            if (source == null) return default;

            // Replace makes deserialization assign fresh collections instead of appending to ones
            // the constructor already filled, which would duplicate their items.
            var serializeSettings = new JsonSerializerSettings(){ObjectCreationHandling = ObjectCreationHandling.Replace};

            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source), serializeSettings);
        }
        /// <summary>
        /// KG转LB
        /// </summary>
        /// <param name="kg"></param>
        /// <returns></returns>
        public static double KgToLb(double kg)
        {
            // Rounded to one decimal: 10 kg gives 22.046, returned as 22.0.
            return Math.Round(kg * 2.2046, 1);
        }
        /// <summary>
        /// LB转KG
        /// </summary>
        /// <param name="lb"></param>
        /// <returns></returns>
        public static double LbToKg(double lb)
        {
            // Rounded to two decimals, so conversions do not round-trip: 22.0 lb gives 9.98 kg
            // rather than 10.
            return Math.Round(lb / 2.2046, 2);
        }

        public static void CheckFolderExist(string path)
        {
            if (!Directory.Exists(path))
            {
                try
                {
                    Directory.CreateDirectory(path);
                }
                catch (Exception ex)
                {
                    // Failure is only logged; the caller is not told that the folder is missing.
                    LogHelper.Error($"Folder {path} could not be created: {ex.Message}");
                }
            }
        }
        public static void DeleteFile(int beforeDays, string folderPath)
        {
            // beforeDays is added as given, so -7 puts the cutoff seven days back and removes
            // files created before it; a missing folder does nothing.
            var expire = DateTime.Now.AddDays(beforeDays);
            var root = new DirectoryInfo(folderPath);
            if (root.Exists)
            {
                FileInfo[] files = root.GetFiles();
                foreach (var f in files)
                {
                    // Errors on a single file, such as a locked one, are swallowed so the
                    // remaining files are still processed.
                    try
                    {
                        //判断文件的生成日期是否小于扫描的日期
                        if (f.CreationTime < expire)
                        {
                            f.Delete();
                        }
                    }
                    catch (Exception e)
                    {
                    }

                }
            }

        }
        public static string PrintByteArray(byte[] bytes)
        {
            var hex = "";

            // Same output format as ToHexString, but a null array throws here instead of giving an
            // empty string.
            foreach (byte b in bytes)
            {

                hex += string.Format("{0:X2} ", b);

            }
            return hex;
        }

    }
}
