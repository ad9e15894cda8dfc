/*
 * Reads and writes fixed-format frames on a Stream. UpdateSendData merges a DDTSettingsDataModel
 * into the main send buffer and mirrors it into a position-setting buffer. WriteData appends a
 * CRC8 checksum to the main buffer's bytes and writes them. ReadBytes returns whatever one Read
 * call yields. The send and receive buffers are static, so every instance shares them.
 */
using System.IO;

using ZenreVex.Core;
using ZenreVex.Core.Tool;
using ZenreVex.Core.MotorModel;

namespace ZenreVex.DorraVio.Model
{
    public class StreamDataHandler
    {
        private Stream stream;

        private readonly int timeout;

        private const int ReadLength = 24;
        private const int WriteLength = 10;
        private const int strengthFactor = 50;

        public Stream Stream { get => stream; set => stream = value; }

        /// <summary>
        /// 收发数据，做共用
        /// </summary>
        private static DDTRecvData RecvData = new DDTRecvData();
        private static DDTSendData_PosSetting SendData_PosSetting = new DDTSendData_PosSetting();
        private static DDTSendData_Main SendData_Main = new DDTSendData_Main();

        /// <summary>
        /// UpdateSendData takes this lock around both buffer updates; the lock is per instance,
        /// while the buffers are static.
        /// </summary>
        private object _writeObject = new object();
        /// <summary>
        /// 创建对象
        /// 指定一个Stream
        /// </summary>
        /// <param name="stream"></param>
        public StreamDataHandler(Stream stream, int timeout = 5000)
        {
            this.Stream = stream;
            this.timeout = timeout;
        }

        /// <summary>
        /// 同步写数据
        /// </summary> 
        public byte[] WriteData()
        {
            // WriteTimeout is in milliseconds; it is set from the constructor value (5000 by
            // default) before each write.
            Stream.WriteTimeout = timeout;

            byte[] btData = CRC8MAXIM.AddChecksum(SendData_Main.GetWriteBytes());
            Stream.Write(btData, 0, btData.Length);

            LogHelper.Debug("写入数据(0.01):" + ToolClass.PrintByteArray(btData));
            LogHelper.Debug("写入数据(0.01):" + SendData_Main.ToString());
            return btData;
        }

        /// <summary>
        /// 同步读数据
        /// </summary>
        /// <returns>返回值为读取的数据</returns>
        public byte[] ReadBytes()
        {
            byte[] btData = new byte[ReadLength];
            // One Read may return fewer than 24 bytes, or 0 at end of stream; the result is
            // trimmed to the count actually read.
            int iBufLength = Stream.Read(btData, 0, ReadLength);
            byte[] btResult = new byte[iBufLength];
            Array.Copy(btData, btResult, iBufLength);
            return btResult;
        }

        public bool CanRead => Stream != null && Stream.CanRead;

        #region Device Execute

        public void UpdateSendData(DDTSettingsDataModel data)
        {
            lock (_writeObject)
            {
                SendData_Main.UpdateSettingValue(data);
                CopySettingToSendDataPosSetting();
            }
        }
        public Enum_Motor_WorkMode GetTargetTrainingMode()
        {
            // Casts the raw McMode byte straight to the enum; a byte with no matching member still
            // yields that numeric value.
            return (Enum_Motor_WorkMode)SendData_Main.B2_McMode;
        }

        /// <summary>
        /// 将主设置数据复制到位置设置数据
        /// </summary>
        private void CopySettingToSendDataPosSetting()
        {
            SendData_PosSetting.B0_MId = SendData_Main.B0_MId;
            SendData_PosSetting.B1_Type = SendData_Main.B1_Type;
            SendData_PosSetting.B2_McMode = SendData_Main.B2_McMode;
            // The ushort force is divided by 50 and cast to byte. Example: 400 becomes 8, and 49
            // becomes 0 because integer division truncates.
            SendData_PosSetting.B3_RetrievalForce = (byte)(SendData_Main.US34_RetrievalForce / strengthFactor);
            SendData_PosSetting.B4_PullForce = (byte)(SendData_Main.US56_PullForce / strengthFactor);

            SendData_PosSetting.B5_IsokineticRatio = SendData_Main.B7_IsokineticRatio;
            SendData_PosSetting.B8_ElasticRatio = SendData_Main.B10_ElasticRatio;
        }
        #endregion
    }
}
