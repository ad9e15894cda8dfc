/*
 * Holds the settings for the main control frame sent to the motor driver and serialises them into
 * a 12-byte message. UpdateSettingValue copies in only the values whose enable flags are set.
 * GetWriteBytes then writes three header bytes, the two forces as scaled 16-bit values, and five
 * single-byte settings. Fields start from fixed defaults, so a frame can be built before any
 * settings arrive, and the stored forces stay unscaled until serialisation.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ZenreVex.DorraVio.Model
{
    public class DDTSendData_Main
    {
        const byte radiusFactor = 2;
        /// <summary>
        /// Forces are divided by this after doubling, which multiplies them by 200 on the wire.
        /// </summary>
        const float strengthFactor = 0.01f;
        const byte defaultStrength = 4;
        byte b0_mId = 3;
        /// <summary>
        /// 电机ID
        /// </summary>
        public byte B0_MId
        {
            get { return b0_mId; }
            set { b0_mId = value; }
        }
        byte b1_Type = 100;
        public byte B1_Type
        {
            get { return b1_Type; }
            set { b1_Type = value; }
        }
        byte b2_McMode = 100;
        /// <summary>
        /// 电机工作模式
        /// </summary>
        public byte B2_McMode
        {
            get { return b2_McMode; }
            set { b2_McMode = value; }
        }
        /// <summary>
        /// Stored in the caller's units; only GetWriteBytes applies the scaling.
        /// </summary>
        ushort us34_RetrievalForce = defaultStrength;

        public ushort US34_RetrievalForce
        {
            get { return us34_RetrievalForce; }
            set { us34_RetrievalForce = value; }
        }
        ushort us56_PullForce = defaultStrength;
        /// <summary>
        /// 拉力值
        /// </summary>
        public ushort US56_PullForce
        {
            get { return us56_PullForce; }
            set { us56_PullForce = value; }
        }
        byte b7_IsokineticRatio = 0;
        public byte B7_IsokineticRatio { get => b7_IsokineticRatio; set => b7_IsokineticRatio = value; }
        /// <summary>
        /// UpdateSettingValue fills this field and the next one from the settings' OriginPos and
        /// BirdPos values.
        /// </summary>
        byte b8_resv = 0;
        public byte B8_resv { get => b8_resv; set => b8_resv = value; }
        byte b9_resv = 0;
        public byte B9_resv { get => b9_resv; set => b9_resv = value; }

        byte b10_ElasticRatio = 20;
        /// <summary>
        /// 弹性补偿系数
        /// </summary>
        public byte B10_ElasticRatio
        {
            get => b10_ElasticRatio;
            set => b10_ElasticRatio = value;
        }
        byte b11_ResetPullCount = 0;
        public byte B11_ResetPullCount { get => b11_ResetPullCount; set => b11_ResetPullCount = value; }

        /// <summary>
        /// A setting whose enable flag is false leaves its field unchanged, so a partial update
        /// keeps earlier or default values.
        /// </summary>
        public void UpdateSettingValue(DDTSettingsDataModel data)
        {
            if (data.MId_Enable) { b0_mId = data.MId; }
            if (data.Type_Enable) { B1_Type = data.Type; }
            if (data.McMode_Enable) { B2_McMode = data.McMode; }
            if (data.RetrievalForce_Enable) { US34_RetrievalForce = data.RetrievalForce; }
            if (data.PullForce_Enable) { US56_PullForce = data.PullForce; }
            if (data.Isokinetic_Enable) { B7_IsokineticRatio = data.Isokinetic; }
            if (data.OriginPos_Enable) { B8_resv = data.OriginPos; }
            if (data.BirdPos_Enable) { B9_resv = data.BirdPos; }
            if (data.ElasticRatio_Enable) { B10_ElasticRatio = data.ElasticRatio; }
            if (data.ResetPullCount_Enable) { B11_ResetPullCount = data.ResetPullCount; }
        }

        public byte[] GetWriteBytes()
        {
            byte[] tempBytes;
            int dataLength = 3;
            List<byte> bs = new List<byte>(dataLength);
            // SetCount makes the three header slots part of the list, so the span below can write
            // them directly.
            CollectionsMarshal.SetCount(bs, dataLength);

             // The span views the list's current backing array, so the header bytes must be
             // written before AddRange, which can move the data to a larger array and leave the
             // span stale.
             Span<byte> span = CollectionsMarshal.AsSpan(bs);
            int index  = 0;
            span[index] = b0_mId;
            index++;
            span[index] = b1_Type;
            index++;
            span[index] = b2_McMode;
            // Force is doubled and divided by 0.01, so the default 4 becomes 800; forces above
            // 327 would pass the 16-bit range and are sent as its largest value.
            tempBytes = BitConverter.GetBytes((ushort)Math.Min(ushort.MaxValue, us34_RetrievalForce * radiusFactor / strengthFactor));
            // GetBytes follows the host's byte order and is not reversed, so on little-endian
            // machines the low byte goes first: 800 is sent as 0x20 0x03.
            bs.AddRange(tempBytes);
            tempBytes = BitConverter.GetBytes((ushort)Math.Min(ushort.MaxValue, us56_PullForce * radiusFactor / strengthFactor));
            bs.AddRange(tempBytes);
            bs.Add(b7_IsokineticRatio);
            bs.Add(b8_resv);
            bs.Add(b9_resv);
            bs.Add(b10_ElasticRatio);
            bs.Add(b11_ResetPullCount);
            // The finished frame is 12 bytes: three header bytes, two two-byte forces and five
            // single bytes.
            return bs.ToArray();
        }
        public override string ToString()
        {
            // Shows the stored, unscaled forces, not the values GetWriteBytes sends.
            return Environment.NewLine + "设置生效值0.01Kg报文：" + Environment.NewLine +
            $"MId:              {b0_mId}{Environment.NewLine}" +
             $"Type:             {b1_Type}{Environment.NewLine}"+
             $"McMode:           {b2_McMode}{Environment.NewLine}"+
             $"RetrievalForce:   {us34_RetrievalForce}{Environment.NewLine}"+
             $"PullForce:        {us56_PullForce}{Environment.NewLine}"+
             $"IsokineticRatio:  {b7_IsokineticRatio}{Environment.NewLine}"+
           $"OriginPos:        {b8_resv}{Environment.NewLine}"+
           $"BirdPos:          {b9_resv}{Environment.NewLine}"+
           $"ElasticRatio:     {b10_ElasticRatio}{Environment.NewLine}"+
           $"ResetPullCount:   {b11_ResetPullCount}{Environment.NewLine}";
        }

    }
}
