/*
 * Holds the settings for the position-setting frame sent to the motor driver and serialises them
 * into nine single-byte values. UpdateSettingValue copies the enabled settings in, and
 * GetWriteBytes scales the two forces by four before building the frame. Unlike DDTSendData_Main
 * there is no reset-count byte and no two-byte field, so byte order does not come into it.
 */
using System;
using System.Collections.Generic;

namespace ZenreVex.DorraVio.Model
{
    public class DDTSendData_PosSetting
    {
        const byte radiusFactor = 2;
        /// <summary>
        /// Dividing by 0.5 after doubling makes the wire force four times the stored value.
        /// </summary>
        const float strengthFactor = 0.5f;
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
        /// Stored in the caller's units; only GetWriteBytes applies the fourfold scaling.
        /// </summary>
        byte b3_RetrievalForce = 16;
        public byte B3_RetrievalForce
        {
            get { return b3_RetrievalForce; }
            set { b3_RetrievalForce = value; }
        }

        byte b4_PullForce = 16;
        /// <summary>
        /// 拉力值
        /// </summary>
        public byte B4_PullForce
        {
            get { return b4_PullForce; }
            set { b4_PullForce = value; }
        }

        byte b5_IsokineticRatio = 0;
        public byte B5_IsokineticRatio { get => b5_IsokineticRatio; set => b5_IsokineticRatio = value; }
        byte b6_OriginPos = 0;
        public byte B6_OriginPos { get => b6_OriginPos; set => b6_OriginPos = value; }
        byte b7_BirdPos = 0;
        public byte B7_BirdPos { get => b7_BirdPos; set => b7_BirdPos = value; }

        /// <summary>
        /// Defaults to 0, unlike the 20 used by DDTSendData_Main.
        /// </summary>
        byte b8_ElasticRatio = 0;
        /// <summary>
        /// 弹性补偿系数
        /// </summary>
        public byte B8_ElasticRatio
        {
            get => b8_ElasticRatio;
            set => b8_ElasticRatio = value;
        }

        /// <summary>
        /// Only settings with their enable flag set are copied; this frame does not read the
        /// reset-pull-count setting.
        /// </summary>
        public void UpdateSettingValue(DDTSettingsDataModel data)
        {
            if (data.MId_Enable) { b0_mId = data.MId; }
            if (data.Type_Enable) { B1_Type = data.Type; }
            if (data.McMode_Enable) { B2_McMode = data.McMode; }
            // The force values are limited to one byte here.
            if (data.RetrievalForce_Enable) { B3_RetrievalForce = (byte)Math.Min(byte.MaxValue, data.RetrievalForce); }
            // A pull force of 300 is stored as 255, which GetWriteBytes also sends as 255 after
            // its own clamp.
            if (data.PullForce_Enable) { B4_PullForce = (byte)Math.Min(byte.MaxValue, data.PullForce); }
            if (data.Isokinetic_Enable) { B5_IsokineticRatio = data.Isokinetic; }
            if (data.OriginPos_Enable) { B6_OriginPos = data.OriginPos; }
            if (data.BirdPos_Enable) { B7_BirdPos = data.BirdPos; }
            if (data.ElasticRatio_Enable) { B8_ElasticRatio = data.ElasticRatio; }
        }

        /// <summary>
        /// Builds a fresh 9-byte array on each call, in field order: id, type, mode, the two
        /// forces, isokinetic ratio, origin position, bird position and elastic ratio.
        /// </summary>
        public byte[] GetWriteBytes()
        {
            // Each force is doubled and divided by 0.5, so the default 16 becomes 64, and any
            // force above 63 would pass the byte and is sent as 255.
            return new List<byte>() { b0_mId, b1_Type, b2_McMode, 
                (byte)Math.Min(byte.MaxValue, b3_RetrievalForce*radiusFactor/strengthFactor),
                (byte)Math.Min(byte.MaxValue, b4_PullForce *radiusFactor/strengthFactor),
                b5_IsokineticRatio,b6_OriginPos,b7_BirdPos,b8_ElasticRatio}.ToArray();
        }
        /// <summary>
        /// Prints the stored forces before the fourfold scaling.
        /// </summary>
        public override string ToString()
        {
            return Environment.NewLine + "设置生效值0.5kg报文：" + Environment.NewLine +
                $"MId:                  {b0_mId}{Environment.NewLine}" +
                 $"Type:                 {b1_Type}{Environment.NewLine}" +
                 $"McMode:               {b2_McMode}{Environment.NewLine}" +
                 $"RetrievalForce:       {b3_RetrievalForce}{Environment.NewLine}"+
                 $"PullForce:            {b4_PullForce}{Environment.NewLine}" +
                 $"IsokineticRatio:      {b5_IsokineticRatio}{Environment.NewLine}" +
                  $"OriginPos:            {b6_OriginPos}{Environment.NewLine}" +
                  $"BirdPos:              {b7_BirdPos}{Environment.NewLine}" +
                  $"ElasticRatio:         {b8_ElasticRatio}{Environment.NewLine}";
        }
    }
}
