/*
 * Decodes one status frame received from the motor driver into force, speed, distance, pull count,
 * error and temperature values for two motors plus driver state, and turns either motor's values
 * into a real-time data record. ReceiveFromDeviceData must run first to fill the fields;
 * ToRealTimeData and ToString only read what it last stored. Two-byte values in the frame are
 * big-endian and are scaled by radiusFactor as they are read, so the properties hold scaled
 * numbers rather than raw frame values. Setting a property directly bypasses that scaling.
 */
using System;

namespace ZenreVex.DorraVio.Model
{
    public class DDTRecvData
    {
        /// <summary>
        /// Scale applied while decoding: force readings are divided by it, speed and distance
        /// readings are multiplied by it.
        /// </summary>
        const byte radiusFactor = 2;
        /// <summary>
        /// 电机ID
        /// </summary>
        byte b0_mc_Id = 0;
        public byte MC_ID
        {
            get { return b0_mc_Id; }
            set { b0_mc_Id = value; }
        }
        byte b1_mc_Type = 0;
        public byte MC_Type
        {
            get { return b1_mc_Type; }
            set { b1_mc_Type = value; }
        }
        /// <summary>
        /// M1力量
        /// </summary>
        float f2_mForce = 0;
        /// <summary>
        /// Holds the decoded force already halved, so it can carry a .5 fraction that the two-byte
        /// frame value cannot.
        /// </summary>
        public float M0Force
        {
            get { return f2_mForce; }
            set { f2_mForce = value; }
        }
        /// <summary>
        /// M1速度
        /// </summary>
        short s4_m0Speed = 0;
        public short M0Speed
        {
            get { return s4_m0Speed; }
            set { s4_m0Speed = value; }
        }
        /// <summary>
        /// M1位移
        /// </summary>
        ushort us6_m0Distance = 0;
        /// <summary>
        /// The frame value is doubled, so a distance filled by ReceiveFromDeviceData is always
        /// even.
        /// </summary>
        public ushort M0Distance
        {
            get { return us6_m0Distance; }
            set { us6_m0Distance = value; }
        }
        /// <summary>
        /// M1拉力次数
        /// </summary>
        byte b8_m0PullNum = 0;
        public byte M0PullNum
        {
            get { return b8_m0PullNum; }
            set { b8_m0PullNum = value; }
        }
        /// <summary>
        /// M1错误代码
        /// </summary>
        byte b9_m0ErrorCode = 0;
        public byte M0ErrorCode
        {
            get { return b9_m0ErrorCode; }
            set { b9_m0ErrorCode = value; }
        }
        /// <summary>
        /// M2力量
        /// </summary>
        float f10_m1Force = 0;
        public float M1Force
        {
            get { return f10_m1Force; }
            set { f10_m1Force = value; }
        }
        /// <summary>
        /// M2位移
        /// </summary>
        ushort us14_m1Distance = 0;
        public ushort M1Distance
        {
            get { return us14_m1Distance; }
            set { us14_m1Distance = value; }
        }
        /// <summary>
        /// M2速度
        /// </summary>
        short s12_m1Speed = 0;
        /// <summary>
        /// Declared after the M2 distance field but read from frame bytes 12 and 13, which come
        /// before the distance at bytes 14 and 15.
        /// </summary>
        public short M1Speed
        {
            get { return s12_m1Speed; }
            set { s12_m1Speed = value; }
        }
        /// <summary>
        /// M2拉力次数
        /// </summary>
        byte b16_m1PullNum = 0;
        public byte M1PullNum
        {
            get { return b16_m1PullNum; }
            set { b16_m1PullNum = value; }
        }
        /// <summary>
        /// 驱动器温度
        /// </summary>
        byte b17_driverTemp = 0;
        public byte DriverTemp
        {
            get { return b17_driverTemp; }
            set { b17_driverTemp = value; }
        }
        /// <summary>
        /// M2错误代码
        /// </summary>
        byte b18_m1ErrorCode = 0;
        public byte M1ErrorCode
        {
            get { return b18_m1ErrorCode; }
            set { b18_m1ErrorCode = value; }
        }
        /// <summary>
        /// 模式20
        /// </summary>
        byte b19_mode = 0;
        public byte Mode
        {
            get { return b19_mode; }
            set { b19_mode = value; }
        }
        /// <summary>
        /// M1温度
        /// </summary>
        byte b20_m0Temp = 0;
        public byte M0Temp
        {
            get { return b20_m0Temp; }
            set { b20_m0Temp = value; }
        }
        /// <summary>
        /// M2温度
        /// </summary>
        byte b21_m1Temp = 0;
        public byte M1Temp
        {
            get { return b21_m1Temp; }
            set { b21_m1Temp = value; }
        }
        /// <summary>
        /// 驱动器电源状态
        /// </summary>
        byte b22_driverStatus = 0;
        public byte DriverStatus
        {
            get { return b22_driverStatus; }
            set { b22_driverStatus = value; }
        }
        /// <summary>
        /// Reads fixed offsets 0 through 22. A buffer shorter than 24 bytes is ignored and leaves
        /// every field at its previous value. A null buffer throws on the length check.
        /// </summary>
        public void ReceiveFromDeviceData(byte[] buffer)
        {
            if (buffer.Length < 24) { return; }
            b0_mc_Id = buffer[0];
            b1_mc_Type = buffer[1];
            // One two-byte scratch array is reused for every 16-bit field; each copy overwrites
            // both bytes before they are reversed, so nothing carries over between fields.
            byte[] tempBuffer = new byte[2];
            Buffer.BlockCopy(buffer, 2, tempBuffer, 0, 2);
            // The frame sends the high byte first; reversing on little-endian hosts lets
            // BitConverter read it as big-endian, so bytes 0x01 0x2D give 301.
            if (BitConverter.IsLittleEndian) { Array.Reverse(tempBuffer); }
            // The raw value is halved as a float, so raw 301 becomes 150.5.
            f2_mForce = BitConverter.ToUInt16(tempBuffer, 0) / (float)radiusFactor;

            Buffer.BlockCopy(buffer, 4, tempBuffer, 0, 2);
            if (BitConverter.IsLittleEndian) { Array.Reverse(tempBuffer); }
            // Speed is signed: raw -150 is doubled to -300, and the product is cast back to a
            // 16-bit short.
            s4_m0Speed = (short)(BitConverter.ToInt16(tempBuffer, 0) * radiusFactor);

            Buffer.BlockCopy(buffer, 6, tempBuffer, 0, 2);
            if (BitConverter.IsLittleEndian) { Array.Reverse(tempBuffer); }
            // Distance is unsigned; raw 1000 is stored as 2000.
            us6_m0Distance = (ushort)(BitConverter.ToUInt16(tempBuffer, 0) * radiusFactor);
            // Single-byte fields are copied without scaling or byte-order handling.
            b8_m0PullNum = buffer[8];
            b9_m0ErrorCode = buffer[9];

            // The second motor's block at offsets 10 to 15 repeats the force, speed and distance
            // layout of offsets 2 to 7.
            Buffer.BlockCopy(buffer, 10, tempBuffer, 0, 2);
            if (BitConverter.IsLittleEndian) { Array.Reverse(tempBuffer); }
            f10_m1Force = BitConverter.ToUInt16(tempBuffer, 0) / (float)radiusFactor;

            Buffer.BlockCopy(buffer, 12, tempBuffer, 0, 2);
            if (BitConverter.IsLittleEndian) { Array.Reverse(tempBuffer); }
            s12_m1Speed = (short)(BitConverter.ToInt16(tempBuffer, 0) * radiusFactor);

            Buffer.BlockCopy(buffer, 14, tempBuffer, 0, 2);
            if (BitConverter.IsLittleEndian) { Array.Reverse(tempBuffer); }
            us14_m1Distance = (ushort)(BitConverter.ToUInt16(tempBuffer, 0) * radiusFactor);
            b16_m1PullNum = buffer[16];
            // Unlike the first motor's block, byte 17 sits between the second motor's pull count
            // and error code and holds the driver temperature.
            b17_driverTemp = buffer[17];
            b18_m1ErrorCode = buffer[18];
            b19_mode = buffer[19];
            b20_m0Temp = buffer[20];
            b21_m1Temp = buffer[21];
            b22_driverStatus = buffer[22];
        }
        /// <summary>
        /// 实时数据
        /// </summary>
        public void ToRealTimeData(out DDT_RT_Data data, bool m0)
        {
            // A new record is created on every call, so the caller's previous record is replaced
            // rather than updated.
            data = new DDT_RT_Data();
            // True selects the first motor's values and false the second's; only speed, strength,
            // distance and count are filled.
            if (m0)
            {
                // Speed is divided by 100 and rounded to three decimals, so a stored speed of 300
                // (raw 150) becomes 3.0 and -1234 becomes -12.34.
                data.speed =  (float)Math.Round(M0Speed / 100.0, 3);
                // Force and distance are passed on with the decoding scale already applied.
                data.strength = M0Force;
                data.disp = M0Distance;
                data.count = M0PullNum;
            }
            else
            {
                data.speed = (float)Math.Round(M1Speed / 100.0 , 3);
                data.strength = M1Force;
                data.disp = M1Distance;
                data.count = M1PullNum;
            }


        }

        public override string ToString()
        {
            // Dumps every field on its own line with most values left-aligned in 40-character
            // columns; labels count motors from 1 where field names count from 0.
            return Environment.NewLine +
                $"接收数据:{Environment.NewLine}" +
                $"Mc_Id:                    {b0_mc_Id}{Environment.NewLine}" +
                $"Mc_Type:                  {b1_mc_Type,-40}{Environment.NewLine}" +
                $"M1_Force:                 {f2_mForce,-40}{Environment.NewLine}" +
                $"M1_Speed:                 {s4_m0Speed,-40}{Environment.NewLine}" +
                $"M1_Distance:              {us6_m0Distance,-40} {Environment.NewLine}" +
                $"M1_PullNum:               {b8_m0PullNum,-40} {Environment.NewLine}" +
                $"M1_ErrorCode:             {b9_m0ErrorCode,-40} {Environment.NewLine}" +
                $"M2_Force:                 {f10_m1Force,-40} {Environment.NewLine}" +
                $"M2_Speed:                 {s12_m1Speed,-40} {Environment.NewLine}" +
                $"M2_Distance:              {us14_m1Distance,-40} {Environment.NewLine}" +
                $"M2_PullNum:               {b16_m1PullNum,-40} {Environment.NewLine}" +
                $"Mos1_Temp:                {b17_driverTemp,-40} {Environment.NewLine}" +
                $"M2_ErrorCode:             {b18_m1ErrorCode,-40} {Environment.NewLine}" +
                $"Mode:                     {b19_mode,-40} {Environment.NewLine}" +
                $"M1_Temp:                  {b20_m0Temp,-40} {Environment.NewLine}" +
                $"M2_temp:                  {b21_m1Temp,-40} {Environment.NewLine}" +
                $"DrivePowerStatus:         {b22_driverStatus,-40} {Environment.NewLine}";
        }
    }
}
