/*
 * Decodes the fixed-layout message from the lower-level controller into named integer fields and
 * bit flags, and turns them into display values for two motors, M1 and M2. ReceiveFromPlcData
 * converts the byte buffer to an int array, checks the first int against the fixed header, and
 * copies the remaining words into the properties. It must run before the other members can report
 * fresh data. Each flag property tests one bit of a control or exception word when read, and sets
 * or clears that bit in place when written. ToRealTimeData scales the stored raw words into two
 * RtReadData records, and ToString writes raw words and flags out as text.
 */
using System;
using System.Collections.Generic;
using ZenreVex.Core.Tool;
using ZenreVex.Core.MotorModel;

namespace ZenreVex.DorraVio.MotorModel
{
    #region DATAFORMAT
    /// 1PC -> Device   [60 Bytes]
    ///    D0    = 2139062143(固定值)
    ///    D1    = M1控制字
    ///       D1.0 = 缷绳到位请求
    ///       D1.1 = 卷绳到位请求
    ///       D1.2 = M1速度+1
    ///       D1.3 = M1速度-1
    ///       D1.4 = M1拉力+1
    ///       D1.5 = M1拉力-1
    ///       D1.6 = M1放绳使能
    ///       D1.7 保留
    ///       D1.8 开启 "出绳起点" 功能，需要在10秒内将电机拉到出绳最小位置；
    ///       D1.9 开启 "出绳终点" 功能，需要在10秒内将电机拉到出绳最大位置。
    ///       D1.10 开启 "收绳起点" 功能，需要在10秒内将电機拉到收绳最小位置；
    ///       D1.11 开启 "收绳终点" 功能，需要在10秒内将电机拉到收绳最大位置。
    ///       D1.12 保留
    ///       D1.13 开启或关闭 "原点设置完成" 功能（用于上位机重启或重新设置起始位置使用）。
    ///       D1.14 设置电机驱动器原点为IO-pose
    ///       D1.15 清除计数计划1完成
    ///    D2    = M2控制字
    ///       D2.0 = 缷绳到位请求
    ///       D2.1 = 卷绳到位请求
    ///       D2.2 = M2速度+1
    ///       D2.3 = M2速度-1
    ///       D2.4 = M2拉力+1
    ///       D2.5 = M2拉力-1
    ///       D2.6 = M2放绳使能
    ///       D2.7 保留
    ///       D2.8 开启 "出绳起点" 功能，需要在10秒内将电机拉到出绳最小位置；
    ///       D2.9 开启 "出绳终点" 功能，需要在10秒内将电机拉到出绳最大位置。
    ///       D2.10 开启 "收绳起点" 功能，需要在10秒内将电機拉到收绳最小位置；
    ///       D2.11 开启 "收绳终点" 功能，需要在10秒内将电机拉到收绳最大位置。
    ///       D2.12 保留
    ///       D2.13 开启或关闭 "原点设置完成" 功能（用于上位机重启或重新设置起始位置使用）。
    ///       D2.14 设置电机驱动器原点为IO-pose
    ///       D2.15 清除计数计划1完成
    ///    D3    = M1应答信息/异常代码
    ///      D3.0  收绳超过量程
    ///      D3.1  收绳/拉升力度超过最大值
    ///      D3.2  当前进入训练模式的门已打开
    ///      D3.3  PLC 数据异常
    ///      D3.4 	电机数据通信异常 (EtherCAT 通讯异常)
    ///      D3.5  急停
    ///      D3.6  回归运动有限时间超时
    ///    D4    = M2应答信息/异常代码
    ///      D4.0  收绳超过量程
    ///      D4.1  收绳/拉升力度超过最大值
    ///      D4.2  当前进入训练模式的门已打开
    ///      D4.3  PLC 数据异常
    ///      D4.4 	电机数据通信异常 (EtherCAT 通讯异常)
    ///      D4.5  急停
    ///      D4.6  回归运动有限时间超时
    ///    D5    = M1反馈信息实际绳子拉动的位置量（单位：0.1mm）
    ///    D6    = M1反馈信息实际绳子拉动的速度-编码器转速（单位：0.1mm/s）
    ///    D7    = M1反馈信息实际拉力（单位：0.1克）
    ///    D8    = M1反馈信息实际功率（单位：0.1瓦）
    ///    D9    = M1反馈信息训练类型： 0初始化，1：放绳，2：收绳
    ///    D10   = M1反馈信息本轮训练的放绳平均速度 (单位: 0.1mm/s)
    ///    D11   = M1反馈信息本轮训练的收绳平均速度 (单位: 0.1mm/s)
    ///    D12   = M1反馈信息本轮训练的放绳拉力   (单位: 0.1gf)。如果是收绳，此值为0。
    ///    D13   = M1反馈信息本轮训练的收绳拉力   (单位: 0.1gf)。如果是放绳，此值为0。
    ///    D14   = M1反馈信息本轮训练的放绳能量   (单位: 0.1焦耳)
    ///    D15   = M1反馈信息本轮训练的收绳能量  (单位: 0.1焦耳)
    ///    D16   = M1反馈信息计数的次数（在每轮训练结束后，值加一）
    ///    D17   = M1反馈信息每轮训练开始点（单位：0.1mm）
    ///    D18   = M1反馈信息每轮训练完成点距离出绳较大侧的距离（单位：0.1）
    ///    D19   = M1反馈信息每轮训练完成点（单位：0.1mm）
    ///    D20   = M1反馈信息电机运动位置（单位：0.1um）

    ///    D21    = M2反馈信息实际绳子拉动的位置量（单位：0.1mm）
    ///    D22    = M2反馈信息实际绳子拉动的速度-编码器转速（单位：0.1mm/s）
    ///    D23    = M2反馈信息实际拉力（单位：0.1克）
    ///    D24    = M2反馈信息实际功率（单位：0.1瓦）
    ///    D25    = M2反馈信息训练类型： 0初始化，1：放绳，2：收绳
    ///    D26    = M2反馈信息本轮训练的放绳平均速度 (单位: 0.1mm/s)
    ///    D27    = M2反馈信息本轮训练的收绳平均速度 (单位: 0.1mm/s)
    ///    D28    = M2反馈信息本轮训练的放绳拉力   (单位: 0.1gf)。如果是收绳，此值为0。
    ///    D29    = M2反馈信息本轮训练的收绳拉力   (单位: 0.1gf)。如果是放绳，此值为0。
    ///    D30    = M2反馈信息本轮训练的放绳能量   (单位: 0.1焦耳)
    ///    D31    = M2反馈信息本轮训练的收绳能量  (单位: 0.1焦耳)
    ///    D32    = M2反馈信息计数的次数（在每轮训练结束后，值加一）
    ///    D33    = M2反馈信息每轮训练开始点（单位：0.1mm）
    ///    D34    = M2反馈信息每轮训练完成点距离出绳较大侧的距离（单位：0.1）
    ///    D35    = M2反馈信息每轮训练完成点（单位：0.1mm）
    ///    D36    = M2反馈信息电机运动位置（单位：0.1um）
    #endregion
    public class HC_In_Message
    {
        #region Const
        /// <summary>
        /// ToRealTimeData divides by this to get St from the pull words. As a float it widens to
        /// about 9.8000002 in the double division, so a raw 980 gives 98.0 / 9.8000002 ≈ 9.9999998,
        /// which Math.Round(…, 2) brings back to 10.0.
        /// </summary>
        private const float gValue = 9.8f;//gf的值
        #endregion Const

        #region 协议第1组数据
        
        /// <summary>
        /// Single-bit masks for the M1 control word. Each value is 2 raised to its bit number, so 1
        /// is bit 0 and 32768 is bit 15. Bits 7 and 12 have no mask. These fields are private and
        /// never reassigned, so the bit layout is the same for every instance, and changing a value
        /// here moves the bit that the matching property reads and writes.
        /// </summary>
        private int _D1b0_In = 1;
        private int _D1b1_Out = 2;
        private int _D1b2_SpeedAdd = 4;
        private int _D1b3_SpeedMinus = 8;
        private int _D1b4_StrengthAdd = 16;
        private int _D1b5_StrengthMinus = 32;
        private int _D1b6_PullEnable = 64;
        /// <summary>
        /// Bits 8 to 11 continue the doubling: 256, 512, 1024 and 2048.
        /// </summary>
        private int _D1b8_SetStartIn = 256;
        private int _D1b9_SetStartOut = 512;
        private int _D1b10_SetStartInEnd = 1024;
        private int _D1b11_SetStartOutEnd = 2048;
        /// <summary>
        /// 8192 and 16384 are bits 13 and 14. The next mask, 32768, is bit 15, the highest bit
        /// used. It is still positive in a 32-bit int, so the '&gt; 0' tests in the getters stay
        /// valid for it.
        /// </summary>
        private int _D1b13_OrigSetFinished = 8192;
        private int _D1b14_MotorOrigSetFinished = 16384;
        private int _D1b15_ResetCountPlanFinished = 32768;

        private bool _bIn;
        private bool _bOut;
        private bool _bSetStartIn;
        private bool _bSpeedAdd;
        private bool _bSpeedReduce;
        private bool _bStrengthAdd;
        private bool _bStrengthReduce;
        private bool _bPullEnable;
        private bool _bSetStartOut;
        private bool _bSetStartInEnd;
        private bool _bSetStartOutEnd;
        private bool _bSetOrigFinished;
        private bool _bSetMotorOrigFinished;
        private bool _bSetCountPlanFinished;

        /// <summary>
        /// Assigned from the first received word before the header check. After a rejected buffer
        /// it holds the value that failed the check, not the last accepted one.
        /// </summary>
        public int iD0_Header { get; set; }
        /// <summary>
        /// Backing word for every D1 flag property. Assigning it directly, as ReceiveFromPlcData
        /// does, changes all of those flags at once.
        /// </summary>
        public int iD1_ControlWord { get; set; }
        public bool bIn { 
            // Bit 0. Any nonzero result of the AND counts as true.
            get => (iD1_ControlWord & _D1b0_In) > 0; 
            // Setting ORs the mask in, and clearing ANDs with its complement, so other bits are
            // left alone. Word 6 with bIn = true becomes 7, and word 7 with bIn = false becomes 6.
            set {
                _bIn = value;
                if (_bIn)
                {
                    iD1_ControlWord |= _D1b0_In;
                }
                else
                {
                    // ~1 is -2 in two's complement, so the AND clears bit 0 only.
                    iD1_ControlWord &= ~_D1b0_In;
                }
            }
        }
        /// <summary>
        /// Bit 1 (mask 2). ToRealTimeData pairs this with bIn to choose the M1 direction, so
        /// setting both bits makes that record Standby.
        /// </summary>
        public bool bOut { 
            get => (iD1_ControlWord & _D1b1_Out) > 0;
            set
            {
                _bOut = value;
                if (_bOut)
                {
                    // Word 1 with bOut = true becomes 3, which reads back as both bIn and bOut
                    // true.
                    iD1_ControlWord |= _D1b1_Out;
                }
                else
                {
                    iD1_ControlWord &= ~_D1b1_Out;
                }
            }
        }
        /// <summary>
        /// Bit 2 (mask 4). GetControlBitMask returns the same mask for SpeedAdd.
        /// </summary>
        public bool bSpeedAdd {
            get => (iD1_ControlWord & _D1b2_SpeedAdd) > 0;
            set
            {
                _bSpeedAdd = value;
                if (_bSpeedAdd)
                {
                    iD1_ControlWord |= _D1b2_SpeedAdd;
                }
                else
                {
                    iD1_ControlWord &= ~_D1b2_SpeedAdd;
                }
            }
        }
        /// <summary>
        /// Bit 3 (mask 8). GetControlBitMask returns this mask for SpeedMinus.
        /// </summary>
        public bool bSpeedReduce {
            get => (iD1_ControlWord & _D1b3_SpeedMinus) > 0;
            set
            {
                _bSpeedReduce = value;
                if (_bSpeedReduce)
                {
                    iD1_ControlWord |= _D1b3_SpeedMinus;
                }
                else
                {
                    iD1_ControlWord &= ~_D1b3_SpeedMinus;
                }
            }
        }
        /// <summary>
        /// Bit 4 (mask 16), the same mask as the StrengthAdd case of GetControlBitMask.
        /// </summary>
        public bool bStrengthAdd {
            get => (iD1_ControlWord & _D1b4_StrengthAdd) > 0;
            set
            {
                _bStrengthAdd = value;
                if (_bStrengthAdd)
                {
                    iD1_ControlWord |= _D1b4_StrengthAdd;
                }
                else
                {
                    iD1_ControlWord &= ~_D1b4_StrengthAdd;
                }
            }
        }
        /// <summary>
        /// Bit 5 (mask 32), the same mask as the StrengthMinus case of GetControlBitMask.
        /// </summary>
        public bool bStrengthReduce {
            get => (iD1_ControlWord & _D1b5_StrengthMinus) > 0;
            set
            {
                _bStrengthReduce = value;
                if (_bStrengthReduce)
                {
                    iD1_ControlWord |= _D1b5_StrengthMinus;
                }
                else
                {
                    iD1_ControlWord &= ~_D1b5_StrengthMinus;
                }
            }
        }
        /// <summary>
        /// Bit 6 (mask 64), the same mask as the PullEnable case of GetControlBitMask.
        /// </summary>
        public bool bPullEnable {
            get => (iD1_ControlWord & _D1b6_PullEnable) > 0;
            set
            {
                _bPullEnable = value;
                if (_bPullEnable)
                {
                    iD1_ControlWord |= _D1b6_PullEnable;
                }
                else
                {
                    iD1_ControlWord &= ~_D1b6_PullEnable;
                }
            }
        }
        /// <summary>
        /// Bit 8 (mask 256). Setting it on word 0 gives 256. Bits 7 and 12 have no property and
        /// change only when iD1_ControlWord is written directly.
        /// </summary>
        public bool bSetStartIn
        {
            get => (iD1_ControlWord & _D1b8_SetStartIn) > 0;
            set
            {
                _bSetStartIn = value;
                if (_bSetStartIn)
                {
                    iD1_ControlWord |= _D1b8_SetStartIn;
                }
                else
                {
                    iD1_ControlWord &= ~_D1b8_SetStartIn;
                }
            }
        }
        /// <summary>
        /// Bit 9 (mask 512). Setting it on word 256 gives 768, and bSetStartIn stays true.
        /// </summary>
        public bool bSetStartOut
        {
            get => (iD1_ControlWord & _D1b9_SetStartOut) > 0;
            set
            {
                _bSetStartOut = value;
                if (_bSetStartOut)
                {
                    iD1_ControlWord |= _D1b9_SetStartOut;
                }
                else
                {
                    iD1_ControlWord &= ~_D1b9_SetStartOut;
                }
            }
        }
        /// <summary>
        /// Bit 10 (mask 1024).
        /// </summary>
        public bool bSetStartInEnd
        {
            get => (iD1_ControlWord & _D1b10_SetStartInEnd) > 0;
            set
            {
                _bSetStartInEnd = value;
                if (_bSetStartInEnd)
                {
                    iD1_ControlWord |= _D1b10_SetStartInEnd;
                }
                else
                {
                    iD1_ControlWord &= ~_D1b10_SetStartInEnd;
                }
            }
        }
        /// <summary>
        /// Bit 11 (mask 2048).
        /// </summary>
        public bool bSetStartOutEnd
        {
            get => (iD1_ControlWord & _D1b11_SetStartOutEnd) > 0;
            set
            {
                _bSetStartOutEnd = value;
                if (_bSetStartOutEnd)
                {
                    iD1_ControlWord |= _D1b11_SetStartOutEnd;
                }
                else
                {
                    iD1_ControlWord &= ~_D1b11_SetStartOutEnd;
                }
            }
        }

        /// <summary>
        /// Bit 13 (mask 8192).
        /// </summary>
        public bool bSetOrigFinished
        {
            get => (iD1_ControlWord & _D1b13_OrigSetFinished) > 0;
            set
            {
                _bSetOrigFinished = value;
                if (_bSetOrigFinished)
                {
                    iD1_ControlWord |= _D1b13_OrigSetFinished;
                }
                else
                {
                    iD1_ControlWord &= ~_D1b13_OrigSetFinished;
                }
            }
        }

        /// <summary>
        /// Bit 14 (mask 16384).
        /// </summary>
        public bool bSetMotorOrigFinished
        {
            get => (iD1_ControlWord & _D1b14_MotorOrigSetFinished) > 0;
            set
            {
                _bSetMotorOrigFinished = value;
                if (_bSetMotorOrigFinished)
                {
                    iD1_ControlWord |= _D1b14_MotorOrigSetFinished;
                }
                else
                {
                    iD1_ControlWord &= ~_D1b14_MotorOrigSetFinished;
                }
            }
        }
        /// <summary>
        /// Bit 15 (mask 32768). GetControlBitMask returns this mask for GroupIndexCleared.
        /// </summary>
        public bool bSetCountPlanFinished
        {
            get => (iD1_ControlWord & _D1b15_ResetCountPlanFinished) > 0;
            set
            {
                _bSetCountPlanFinished = value;
                if (_bSetCountPlanFinished)
                {
                    iD1_ControlWord |= _D1b15_ResetCountPlanFinished;
                }
                else
                {
                    iD1_ControlWord &= ~_D1b15_ResetCountPlanFinished;
                }
            }
        }

        #endregion

        #region 协议第2组数据
        /// <summary>
        /// Masks for the M2 control word, with the same values as the matching D1 masks. Bits 2 to
        /// 7 and bit 12 have no mask here, so the speed, strength and pull-enable bits of this word
        /// have no property and can be read only from iD2_ControlWord itself.
        /// </summary>
        private int _D2b0_In = 1;
        private int _D2b1_Out = 2;
        private int _D2b8_SetStartIn = 256;
        private int _D2b9_SetStartOut = 512;
        private int _D2b10_SetStartInEnd = 1024;
        private int _D2b11_SetStartOutEnd = 2048;
        private int _D2b13_OrigSetFinished = 8192;
        private int _D2b14_MotorOrigSetFinished = 16384;
        private int _D2b15_ResetCountPlanFinished = 32768;

        private bool _bIn2;
        private bool _bOut2;
        private bool _bSetStartIn2;
        private bool _bSetStartOut2;
        private bool _bSetStartInEnd2;
        private bool _bSetStartOutEnd2;
        private bool _bSetOrigFinished2;
        private bool _bSetMotorOrigFinished2;
        private bool _bSetCountPlanFinished2;

        /// <summary>
        /// Backing word for the M2 flag properties. ReceiveFromPlcData overwrites it whole.
        /// </summary>
        public int iD2_ControlWord { get; set; }
        public bool bIn2
        {
            // Bit 0 of the M2 word. Together with bOut2 it selects the M2 direction in
            // ToRealTimeData.
            get => (iD2_ControlWord & _D2b0_In) > 0;
            set
            {
                _bIn2 = value;
                if (_bIn2)
                {
                    iD2_ControlWord |= _D2b0_In;
                }
                else
                {
                    iD2_ControlWord &= ~_D2b0_In;
                }
            }
        }
        public bool bOut2
        {
            // Bit 1 of the M2 word (mask 2).
            get => (iD2_ControlWord & _D2b1_Out) > 0;
            set
            {
                _bOut2 = value;
                if (_bOut2)
                {
                    iD2_ControlWord |= _D2b1_Out;
                }
                else
                {
                    iD2_ControlWord &= ~_D2b1_Out;
                }
            }
        }
        public bool bSetStartIn2
        {
            // Bit 8 of the M2 word (mask 256).
            get => (iD2_ControlWord & _D2b8_SetStartIn) > 0;
            set
            {
                _bSetStartIn2 = value;
                if (_bSetStartIn2)
                {
                    iD2_ControlWord |= _D2b8_SetStartIn;
                }
                else
                {
                    iD2_ControlWord &= ~_D2b8_SetStartIn;
                }
            }
        }
        public bool bSetStartOut2
        {
            // Bit 9 of the M2 word (mask 512).
            get => (iD2_ControlWord & _D2b9_SetStartOut) > 0;
            set
            {
                _bSetStartOut2 = value;
                if (_bSetStartOut2)
                {
                    iD2_ControlWord |= _D2b9_SetStartOut;
                }
                else
                {
                    iD2_ControlWord &= ~_D2b9_SetStartOut;
                }
            }
        }
        public bool bSetStartInEnd2
        {
            // Bit 10 of the M2 word (mask 1024).
            get => (iD2_ControlWord & _D2b10_SetStartInEnd) > 0;
            set
            {
                _bSetStartInEnd2 = value;
                if (_bSetStartInEnd2)
                {
                    iD2_ControlWord |= _D2b10_SetStartInEnd;
                }
                else
                {
                    iD2_ControlWord &= ~_D2b10_SetStartInEnd;
                }
            }
        }
        public bool bSetStartOutEnd2
        {
            // Bit 11 of the M2 word (mask 2048).
            get => (iD2_ControlWord & _D2b11_SetStartOutEnd) > 0;
            set
            {
                _bSetStartOutEnd2 = value;
                if (_bSetStartOutEnd2)
                {
                    iD2_ControlWord |= _D2b11_SetStartOutEnd;
                }
                else
                {
                    iD2_ControlWord &= ~_D2b11_SetStartOutEnd;
                }
            }
        }

        public bool bSetOrigFinished2
        {
            // Bit 13 of the M2 word (mask 8192).
            get => (iD2_ControlWord & _D2b13_OrigSetFinished) > 0;
            set
            {
                _bSetOrigFinished2 = value;
                if (_bSetOrigFinished2)
                {
                    iD2_ControlWord |= _D2b13_OrigSetFinished;
                }
                else
                {
                    iD2_ControlWord &= ~_D2b13_OrigSetFinished;
                }
            }
        }

        public bool bSetMotorOrigFinished2
        {
            // Bit 14 of the M2 word (mask 16384).
            get => (iD2_ControlWord & _D2b14_MotorOrigSetFinished) > 0;
            set
            {
                _bSetMotorOrigFinished2 = value;
                if (_bSetMotorOrigFinished2)
                {
                    iD2_ControlWord |= _D2b14_MotorOrigSetFinished;
                }
                else
                {
                    iD2_ControlWord &= ~_D2b14_MotorOrigSetFinished;
                }
            }
        }

        public bool bSetCountPlanFinished2
        {
            // Bit 15 of the M2 word (mask 32768). Setting it on word 0 gives 32768.
            get => (iD2_ControlWord & _D2b15_ResetCountPlanFinished) > 0;
            set
            {
                _bSetCountPlanFinished2 = value;
                if (_bSetCountPlanFinished2)
                {
                    iD2_ControlWord |= _D2b15_ResetCountPlanFinished;
                }
                else
                {
                    iD2_ControlWord &= ~_D2b15_ResetCountPlanFinished;
                }
            }
        }
        #endregion

        #region 协议第3、4组数据
        /// <summary>
        /// Masks for the M1 exception word, bits 0 to 6 (1 through 64). Bits 7 and above have no
        /// property, so any value there is visible only in iD3_Exception.
        /// </summary>
        private int _D3b0_RopeOverStroke = 1;
        private int _D3b1_StrengthBeyondLimit = 2;
        private int _D3b2_DoorOpened = 4;
        private int _D3b3_PlcDataException = 8;
        private int _D3b4_EthercatCommunicationAbnormal = 16;
        private int _D3b5_EmergencyStop = 32;
        private int _D3b6_GoHomeTimeOut = 64;

        /// <summary>
        /// Masks for the M2 exception word. Their values match the D3 masks bit for bit.
        /// </summary>
        private int _D4b0_RopeOverStroke = 1;
        private int _D4b1_StrengthBeyondLimit = 2;
        private int _D4b2_DoorOpened = 4;
        private int _D4b3_PlcDataException = 8;
        private int _D4b4_EthercatCommunicationAbnormal = 16;
        private int _D4b5_EmergencyStop = 32;
        private int _D4b6_GoHomeTimeOut = 64;

        private bool _bRopeOverStroke;
        private bool _bStrengthBeyondLimit;
        private bool _bDoorOpened;
        private bool _bPlcDataException;
        private bool _bEthercatCommunicationAbnormal;
        private bool _bEmergencyStop;
        private bool _bGoHomeTimeOut;

        private bool _bRopeOverStroke2;
        private bool _bStrengthBeyondLimit2;
        private bool _bDoorOpened2;
        private bool _bPlcDataException2;
        private bool _bEthercatCommunicationAbnormal2;
        private bool _bEmergencyStop2;
        private bool _bGoHomeTimeOut2;

        /// <summary>
        /// Exception word for M1. The flags below are views of its low seven bits, so a received 33
        /// reads as bRopeOverStroke and EmergencyStop true and the rest false.
        /// </summary>
        public int iD3_Exception { get; set; }
        public bool bRopeOverStroke
        {
            // Bit 0 (mask 1) of iD3_Exception.
            get => (iD3_Exception & _D3b0_RopeOverStroke) > 0;
            set
            {
                _bRopeOverStroke = value;
                if (_bRopeOverStroke)
                {
                    iD3_Exception |= _D3b0_RopeOverStroke;
                }
                else
                {
                    iD3_Exception &= ~_D3b0_RopeOverStroke;
                }
            }
        }
        public bool bStrengthBeyondLimit
        {
            // Bit 1 (mask 2) of iD3_Exception.
            get => (iD3_Exception & _D3b1_StrengthBeyondLimit) > 0;
            set
            {
                _bStrengthBeyondLimit = value;
                if (_bStrengthBeyondLimit)
                {
                    iD3_Exception |= _D3b1_StrengthBeyondLimit;
                }
                else
                {
                    iD3_Exception &= ~_D3b1_StrengthBeyondLimit;
                }
            }
        }
        public bool bDoorOpened
        {
            // Bit 2 (mask 4) of iD3_Exception.
            get => (iD3_Exception & _D3b2_DoorOpened) > 0;
            set
            {
                _bDoorOpened = value;
                if (_bDoorOpened)
                {
                    iD3_Exception |= _D3b2_DoorOpened;
                }
                else
                {
                    iD3_Exception &= ~_D3b2_DoorOpened;
                }
            }
        }
        public bool bPlcDataException
        {
            // Bit 3 (mask 8) of iD3_Exception.
            get => (iD3_Exception & _D3b3_PlcDataException) > 0;
            set
            {
                _bPlcDataException = value;
                if (_bPlcDataException)
                {
                    iD3_Exception |= _D3b3_PlcDataException;
                }
                else
                {
                    iD3_Exception &= ~_D3b3_PlcDataException;
                }
            }
        }
        public bool bEthercatCommunicationAbnormal
        {
            // Bit 4 (mask 16) of iD3_Exception.
            get => (iD3_Exception & _D3b4_EthercatCommunicationAbnormal) > 0;
            set
            {
                _bEthercatCommunicationAbnormal = value;
                if (_bEthercatCommunicationAbnormal)
                {
                    iD3_Exception |= _D3b4_EthercatCommunicationAbnormal;
                }
                else
                {
                    iD3_Exception &= ~_D3b4_EthercatCommunicationAbnormal;
                }
            }
        }
        public bool EmergencyStop
        {
            // Bit 5 (mask 32) of iD3_Exception.
            get => (iD3_Exception & _D3b5_EmergencyStop) > 0;
            set
            {
                _bEmergencyStop = value;
                if (_bEmergencyStop)
                {
                    iD3_Exception |= _D3b5_EmergencyStop;
                }
                else
                {
                    iD3_Exception &= ~_D3b5_EmergencyStop;
                }
            }
        }
        public bool GoHomeTimeOut
        {
            // Bit 6 (mask 64), the highest masked bit of iD3_Exception.
            get => (iD3_Exception & _D3b6_GoHomeTimeOut) > 0;
            set
            {
                _bGoHomeTimeOut = value;
                if (_bGoHomeTimeOut)
                {
                    iD3_Exception |= _D3b6_GoHomeTimeOut;
                }
                else
                {
                    iD3_Exception &= ~_D3b6_GoHomeTimeOut;
                }
            }
        }

        /// <summary>
        /// Exception word for M2, read the same way as iD3_Exception. A value of 64 alone means
        /// only GoHomeTimeOut2 is true.
        /// </summary>
        public int iD4_Exception { get; set; }
        public bool bRopeOverStroke2
        {
            // Bit 0 (mask 1) of iD4_Exception.
            get => (iD4_Exception & _D4b0_RopeOverStroke) > 0;
            set
            {
                _bRopeOverStroke2 = value;
                if (_bRopeOverStroke2)
                {
                    iD4_Exception |= _D4b0_RopeOverStroke;
                }
                else
                {
                    iD4_Exception &= ~_D4b0_RopeOverStroke;
                }
            }
        }
        public bool bStrengthBeyondLimit2
        {
            // Bit 1 (mask 2) of iD4_Exception.
            get => (iD4_Exception & _D4b1_StrengthBeyondLimit) > 0;
            set
            {
                _bStrengthBeyondLimit2 = value;
                if (_bStrengthBeyondLimit2)
                {
                    iD4_Exception |= _D4b1_StrengthBeyondLimit;
                }
                else
                {
                    iD4_Exception &= ~_D4b1_StrengthBeyondLimit;
                }
            }
        }
        public bool bDoorOpened2
        {
            // Bit 2 (mask 4) of iD4_Exception.
            get => (iD4_Exception & _D4b2_DoorOpened) > 0;
            set
            {
                _bDoorOpened2 = value;
                if (_bDoorOpened2)
                {
                    iD4_Exception |= _D4b2_DoorOpened;
                }
                else
                {
                    iD4_Exception &= ~_D4b2_DoorOpened;
                }
            }
        }
        public bool bPlcDataException2
        {
            // Bit 3 (mask 8) of iD4_Exception.
            get => (iD4_Exception & _D4b3_PlcDataException) > 0;
            set
            {
                _bPlcDataException2 = value;
                if (_bPlcDataException2)
                {
                    iD4_Exception |= _D4b3_PlcDataException;
                }
                else
                {
                    iD4_Exception &= ~_D4b3_PlcDataException;
                }
            }
        }
        public bool bEthercatCommunicationAbnormal2
        {
            // Bit 4 (mask 16) of iD4_Exception.
            get => (iD4_Exception & _D4b4_EthercatCommunicationAbnormal) > 0;
            set
            {
                _bEthercatCommunicationAbnormal2 = value;
                if (_bEthercatCommunicationAbnormal2)
                {
                    iD4_Exception |= _D4b4_EthercatCommunicationAbnormal;
                }
                else
                {
                    iD4_Exception &= ~_D4b4_EthercatCommunicationAbnormal;
                }
            }
        }
        public bool EmergencyStop2
        {
            // Bit 5 (mask 32) of iD4_Exception.
            get => (iD4_Exception & _D4b5_EmergencyStop) > 0;
            set
            {
                _bEmergencyStop2 = value;
                if (_bEmergencyStop2)
                {
                    iD4_Exception |= _D4b5_EmergencyStop;
                }
                else
                {
                    iD4_Exception &= ~_D4b5_EmergencyStop;
                }
            }
        }
        public bool GoHomeTimeOut2
        {
            // Bit 6 (mask 64) of iD4_Exception.
            get => (iD4_Exception & _D4b6_GoHomeTimeOut) > 0;
            set
            {
                _bGoHomeTimeOut2 = value;
                if (_bGoHomeTimeOut2)
                {
                    iD4_Exception |= _D4b6_GoHomeTimeOut;
                }
                else
                {
                    iD4_Exception &= ~_D4b6_GoHomeTimeOut;
                }
            }
        }
        #endregion

        #region 协议第5组开始的数据
        /// <summary>
        /// Raw words for M1, stored as received except iD20_RealPos, which ReceiveFromPlcData
        /// divides by 10. ToRealTimeData applies the display scaling.
        /// </summary>
        public int iD5_RealConPos { get; set; }
        public int iD6_Speed { get; set; }
        public int iD7_Torque { get; set; }
        public int iD8_Power { get; set; }
        public int iD9_TrainingMode { get; set; }
        public int iD10_CoastIn { get; set; }
        public int iD11_CoastOut { get; set; }
        public int iD12_PosIn { get; set; }
        public int iD13_PosOut { get; set; }
        public int iD14_EnergyIn { get; set; }
        public int iD15_EnergyOut { get; set; }
        public int iD16_CountPlan { get; set; }
        public int iD17_PullIn { get; set; }
        public int iD18_RFD { get; set; }
        public int iD19_PullOut { get; set; }
        /// <summary>
        /// Holds the received word after integer division by 10, not the raw value.
        /// </summary>
        public int iD20_RealPos { get; set; }

        /// <summary>
        /// Raw words for M2. They follow the same order and handling as the M1 block, 16 positions
        /// further into the received array.
        /// </summary>
        public int iD21_RealConPos { get; set; }
        public int iD22_Speed { get; set; }
        public int iD23_Torque { get; set; }
        public int iD24_Power { get; set; }
        public int iD25_TrainingMode { get; set; }
        public int iD26_CoastIn { get; set; }
        public int iD27_CoastOut { get; set; }
        public int iD28_PosIn { get; set; }
        public int iD29_PosOut { get; set; }
        public int iD30_EnergyIn { get; set; }
        public int iD31_EnergyOut { get; set; }
        public int iD32_CountPlan { get; set; }
        public int iD33_PullIn { get; set; }
        public int iD34_RFD { get; set; }
        public int iD35_PullOut { get; set; }
        /// <summary>
        /// Also divided by 10 on receipt, like iD20_RealPos.
        /// </summary>
        public int iD36_RealPos { get; set; }
        #endregion

        #region 通讯报文处理
        /// <summary>
        /// 下位机发过来的消息处理
        /// </summary>
        /// <param name="buffer"></param>
        public void ReceiveFromPlcData(byte[] buffer)
        {
            // The indexing below reaches datas[36], so the converted array needs at least 37
            // elements. A shorter one throws IndexOutOfRangeException partway through: the fields
            // already assigned are updated and the rest keep their old values.
            int[] datas = ToolClass.bytesToIntArray(buffer);

            this.iD0_Header = datas[0];

            // Only a buffer whose first word equals the fixed header value is copied. Otherwise
            // every field except iD0_Header keeps the previous message's value.
            if (iD0_Header == 2139062143)
            {
                // Loading the control word replaces all of its flags at once, including any bits
                // set locally through the property setters.
                this.iD1_ControlWord = datas[1];

                this.iD2_ControlWord = datas[2];

                // The exception words are loaded whole, so a fault bit the device has cleared
                // reads false as soon as this message is accepted.
                this.iD3_Exception = datas[3];

                this.iD4_Exception = datas[4];

                // Words 5 to 19 are copied unchanged. Scaling and units are applied later by
                // ToRealTimeData.
                this.iD5_RealConPos = datas[5];

                this.iD6_Speed = datas[6];

                this.iD7_Torque = datas[7];

                this.iD8_Power = datas[8];

                // ToRealTimeData takes the direction from the control-word bits, not from this
                // word.
                this.iD9_TrainingMode = datas[9];

                this.iD10_CoastIn = datas[10];

                this.iD11_CoastOut = datas[11];

                this.iD12_PosIn = datas[12];

                this.iD13_PosOut = datas[13];

                this.iD14_EnergyIn = datas[14];

                this.iD15_EnergyOut = datas[15];

                this.iD16_CountPlan = datas[16];

                this.iD17_PullIn = datas[17];

                this.iD18_RFD = datas[18];

                this.iD19_PullOut = datas[19];

                // Integer division truncates toward zero: 12345 becomes 1234, and -7 becomes 0.
                this.iD20_RealPos = datas[20] / 10;

                #region 第二组数据
                // The second motor uses words 21 to 36 with the same mapping as words 5 to 20.
                this.iD21_RealConPos = datas[21];

                this.iD22_Speed = datas[22];

                this.iD23_Torque = datas[23];

                this.iD24_Power = datas[24];

                this.iD25_TrainingMode = datas[25];

                this.iD26_CoastIn = datas[26];

                this.iD27_CoastOut = datas[27];

                this.iD28_PosIn = datas[28];

                this.iD29_PosOut = datas[29];

                this.iD30_EnergyIn = datas[30];

                this.iD31_EnergyOut = datas[31];

                this.iD32_CountPlan = datas[32];

                this.iD33_PullIn = datas[33];

                this.iD34_RFD = datas[34];

                this.iD35_PullOut = datas[35];

                // Same truncating division as for iD20_RealPos: 999 becomes 99.
                this.iD36_RealPos = datas[36] / 10;
                #endregion
            }
            else
            {
                // A rejected buffer is logged twice: first a fixed message, then the whole buffer
                // as hex text from ToolClass.ToHexString.
                LogHelper.Error("Error MotorData");
                LogHelper.Error(ToolClass.ToHexString(buffer));
            }

        }
        #endregion

        #region 方法
        /// <summary>
        /// Maps a control command to its single-bit mask in the D1 layout, so callers can test or
        /// change that bit without knowing bit numbers. For example, StrengthAdd gives 16 and
        /// GroupIndexCleared gives 32768. A null argument or an enum of another type fails the 'is'
        /// test and yields 0.
        /// </summary>
        public int GetControlBitMask(Enum controlBitType)
        {
            int controlBitMask = 0;
            if (controlBitType is Enum_Motor_Control_Bit_Type)
            {
                switch ((Enum_Motor_Control_Bit_Type)controlBitType)
                {
                    // In and Out fall through with the mask still 0, the same result as the
                    // default case.
                    case Enum_Motor_Control_Bit_Type.In:
                        break;
                    case Enum_Motor_Control_Bit_Type.Out:
                        break;
                    case Enum_Motor_Control_Bit_Type.PullEnable:
                        controlBitMask = _D1b6_PullEnable;
                        break;
                    case Enum_Motor_Control_Bit_Type.SpeedMinus:
                        controlBitMask = _D1b3_SpeedMinus;
                        break;
                    case Enum_Motor_Control_Bit_Type.SpeedAdd:
                        controlBitMask = _D1b2_SpeedAdd;
                        break;
                    case Enum_Motor_Control_Bit_Type.StrengthAdd:
                        controlBitMask = _D1b4_StrengthAdd;
                        break;
                    case Enum_Motor_Control_Bit_Type.StrengthMinus:
                        controlBitMask = _D1b5_StrengthMinus;
                        break;
                    // GroupIndexCleared maps to bit 15, the same bit that bSetCountPlanFinished
                    // reads.
                    case Enum_Motor_Control_Bit_Type.GroupIndexCleared:
                        controlBitMask = _D1b15_ResetCountPlanFinished;
                        break;
                    default:
                        break;
                }
            }
            return controlBitMask;
        }

        /// <summary>
        /// Converts the stored raw words into one display record per motor. The list is always new
        /// and always holds two entries: M1 at index 0 and M2 at index 1. The method only reads
        /// properties, so it reflects the last accepted ReceiveFromPlcData call plus any values set
        /// since.
        /// </summary>
        public void ToRealTimeData(out List<RtReadData> data)
        {
            data = new List<RtReadData>();

            // Both records start with their type's defaults, and any field not assigned below
            // keeps its default.
            RtReadData d1 = new RtReadData();
            RtReadData d2 = new RtReadData();
            // The direction comes from the In and Out bits of the M1 control word. When both bits
            // are set, or neither is, TS is Standby and En, St and Ti keep their default values.
            if (bIn && !bOut)
            {
                d1.TS = Enum_Rt_Data_Type.Con;
                // Abs is applied after rounding, so a raw -1234 gives -123.4 and then 123.4.
                // Math.Round with a digit count rounds midpoints to even.
                d1.En = (float)Math.Abs(Math.Round(iD14_EnergyIn * 0.1, 2));
                // Scales by 0.1 and divides by gValue: a raw 980 gives 98.0 / 9.8, which rounds to
                // 10.0.
                d1.St = (float)Math.Round((iD17_PullIn * 0.1) / gValue, 2);
                // Multiplies by 10 and divides by 1000 in float arithmetic, so a raw 250 gives
                // 2500 / 1000 = 2.5.
                d1.Ti = (float)Math.Round((iD10_CoastIn * 10.0f) / 1000.0f, 2);
            }
            else if (!bIn && bOut)
            {
                // Ecc reads the out-side words: energy from word 15, pull from word 19 and coast
                // from word 11.
                d1.TS = Enum_Rt_Data_Type.Ecc;
                d1.En = (float)Math.Abs(Math.Round(iD15_EnergyOut * 0.1, 2));
                d1.St = (float)Math.Round((iD19_PullOut * 0.1) / gValue, 2);
                d1.Ti = (float)Math.Round((iD11_CoastOut * 10.0f) / 1000.0f, 2);
            }
            else
            {
                d1.TS = Enum_Rt_Data_Type.Standby;
            }
            // Divides by 10 and then by 1000 in double arithmetic: 12345 gives 1.2345, which
            // rounds to 1.23.
            d1.Pos = (float)Math.Round(iD5_RealConPos / 10.0 / 1000.0, 2);
            // Abs is applied before rounding, so the sign of the RFD word is dropped: -37 gives
            // 3.7.
            d1.RFD = (float)Math.Round(Math.Abs(iD18_RFD * 0.1), 2);
            // Power is scaled by 0.1: 1505 gives 150.5.
            d1.Po = (float)Math.Round(iD8_Power * 0.1, 2);
            // Speed is scaled by 0.1 and then divided by 1000: 5000 gives 0.5, while 4 gives
            // 0.0004, which rounds to 0.
            d1.Sp = (float)Math.Round((iD6_Speed * 0.1) / 1000.0, 2);
            // The count is copied without scaling.
            d1.Co = iD16_CountPlan;

            // M2 repeats the M1 rules, using bits 0 and 1 of iD2_ControlWord and words 21 to 36.
            if (bIn2 && !bOut2)
            {
                d2.TS = Enum_Rt_Data_Type.Con;
                d2.En = (float)Math.Abs(Math.Round(iD30_EnergyIn * 0.1, 2));
                d2.St = (float)Math.Round((iD33_PullIn * 0.1) / gValue, 2);
                d2.Ti = (float)Math.Round((iD26_CoastIn * 10.0f) / 1000.0f, 2);
            }
            else if (!bIn2 && bOut2)
            {
                // Out-side M2 words: energy from word 31, pull from word 35 and coast from word
                // 27.
                d2.TS = Enum_Rt_Data_Type.Ecc;
                d2.En = (float)Math.Abs(Math.Round(iD31_EnergyOut * 0.1, 2));
                d2.St = (float)Math.Round((iD35_PullOut * 0.1) / gValue, 2);
                d2.Ti = (float)Math.Round((iD27_CoastOut * 10.0f) / 1000.0f, 2);
            }
            else
            {
                d2.TS = Enum_Rt_Data_Type.Standby;
            }
            // The position, RFD, power, speed and count fields are filled whatever the direction,
            // even when TS is Standby.
            d2.Pos = (float)Math.Round(iD21_RealConPos / 10.0 / 1000.0, 2);
            d2.RFD = (float)Math.Round(Math.Abs(iD34_RFD * 0.1), 2);
            d2.Po = (float)Math.Round(iD24_Power * 0.1, 2);
            d2.Sp = (float)Math.Round((iD22_Speed * 0.1) / 1000.0, 2);
            d2.Co = iD32_CountPlan;
            // M1 is added first, so callers can rely on index 0 for M1 and index 1 for M2.
            data.Add(d1);
            data.Add(d2);
        }
        #endregion

        #region override
        /// <summary>
        /// Builds a multi-line text of the control words, exception words and raw data words, with
        /// one labelled line each. Flag values come from the getters, so they reflect the current
        /// words. iD20_RealPos and iD36_RealPos show the values already divided by 10. iD0_Header
        /// is not included, and bit 6 of each exception word appears only inside its raw number.
        /// </summary>
        public override string ToString()
        {
            // The control-word sections list only the direction and setup flags. The speed,
            // strength and pull-enable bits show only in the raw M1 number.
            string strPC2Device = $"Device->PC{Environment.NewLine}M1_ControlWord:              {iD1_ControlWord}{Environment.NewLine}          In:                                 {bIn}{Environment.NewLine}          Out:                                {bOut}{Environment.NewLine}          SetStartIn:                         {bSetStartIn}{Environment.NewLine}          SetStartOut:                        {bSetStartOut}{Environment.NewLine}          SetStartInEnd:                      {bSetStartInEnd}{Environment.NewLine}          SetStartOutEnd:                     {bSetStartOutEnd}{Environment.NewLine}          OrigSetFinished:                    {bSetOrigFinished}{Environment.NewLine}          SetMotorOrigFinished:               {bSetMotorOrigFinished}{Environment.NewLine}          ResetCountPlanFinished:             {bSetCountPlanFinished}{Environment.NewLine}" +
                $"M2_ControlWord:              {iD2_ControlWord}{Environment.NewLine}          In:                                 {bIn2}{Environment.NewLine}          Out:                                {bOut2}{Environment.NewLine}          SetStartIn:                         {bSetStartIn2}{Environment.NewLine}          SetStartOut:                        {bSetStartOut2}{Environment.NewLine}          SetStartInEnd:                      {bSetStartInEnd2}{Environment.NewLine}          SetStartOutEnd:                     {bSetStartOutEnd2}{Environment.NewLine}          OrigSetFinished:                    {bSetOrigFinished2}{Environment.NewLine}          SetMotorOrigFinished:               {bSetMotorOrigFinished2}{Environment.NewLine}          ResetCountPlanFinished:             {bSetCountPlanFinished2}{Environment.NewLine}" +
                $"M1_Exception:                {iD3_Exception}{Environment.NewLine}          RopeOverStroke:                     {bRopeOverStroke}{Environment.NewLine}          StrengthBeyondLimit:                {bStrengthBeyondLimit}{Environment.NewLine}          DoorOpened:                         {bDoorOpened}{Environment.NewLine}          PlcDataException:                   {bPlcDataException}{Environment.NewLine}          EthercatCommunicationAbnormal:      {bEthercatCommunicationAbnormal}{Environment.NewLine}          EmergencyStop:                      {EmergencyStop}{Environment.NewLine}" +
                $"M2_Exception:                {iD4_Exception}{Environment.NewLine}          RopeOverStroke:                     {bRopeOverStroke2}{Environment.NewLine}          StrengthBeyondLimit:                {bStrengthBeyondLimit2}{Environment.NewLine}          DoorOpened:                         {bDoorOpened2}{Environment.NewLine}          PlcDataException:                   {bPlcDataException2}{Environment.NewLine}          EthercatCommunicationAbnormal:      {bEthercatCommunicationAbnormal2}{Environment.NewLine}          EmergencyStop:                      {EmergencyStop2}{Environment.NewLine}" +
                $"M1_ConPos:                   {iD5_RealConPos}{Environment.NewLine}" +
                $"M1_Speed:                    {iD6_Speed}{Environment.NewLine}" +
                $"M1_Torque:                   {iD7_Torque}{Environment.NewLine}" +
                $"M1_Power:                    {iD8_Power}{Environment.NewLine}" +
                $"M1_TrainingMode:             {iD9_TrainingMode}{Environment.NewLine}" +
                $"M1_CoastIn:                  {iD10_CoastIn}{Environment.NewLine}" +
                $"M1_CoastOut:                 {iD11_CoastOut}{Environment.NewLine}" +
                $"M1_PosIn:                    {iD12_PosIn}{Environment.NewLine}" +
                $"M1_PosOut:                   {iD13_PosOut}{Environment.NewLine}" +
                $"M1_EnergeIn:                 {iD14_EnergyIn}{Environment.NewLine}" +
                $"M1_EnergeOut:                {iD15_EnergyOut}{Environment.NewLine}" +
                $"M1_CountPlan:                {iD16_CountPlan}{Environment.NewLine}" +
                $"M1_PullIn:                   {iD17_PullIn}{Environment.NewLine}" +
                $"M1_RFD:                      {iD18_RFD}{Environment.NewLine}" +
                $"M1_PullOut:                  {iD19_PullOut}{Environment.NewLine}" +
                $"M1_ReadPos:                  {iD20_RealPos}{Environment.NewLine}{Environment.NewLine}" +
                $"--------------------------------------------------------------------------------{Environment.NewLine}" +
                $"M2_ConPos:                   {iD21_RealConPos}{Environment.NewLine}" +
                $"M2_Speed:                    {iD22_Speed}{Environment.NewLine}" +
                $"M2_Torque:                   {iD23_Torque}{Environment.NewLine}" +
                $"M2_Power:                    {iD24_Power}{Environment.NewLine}" +
                $"M2_TrainingMode:             {iD25_TrainingMode}{Environment.NewLine}" +
                $"M2_CoastIn:                  {iD26_CoastIn}{Environment.NewLine}" +
                $"M2_CoastOut:                 {iD27_CoastOut}{Environment.NewLine}" +
                $"M2_PosIn:                    {iD28_PosIn}{Environment.NewLine}" +
                $"M2_PosOut:                   {iD29_PosOut}{Environment.NewLine}" +
                $"M2_EnergeIn:                 {iD30_EnergyIn}{Environment.NewLine}" +
                $"M2_EnergeOut:                {iD31_EnergyOut}{Environment.NewLine}" +
                $"M2_CountPlan:                {iD32_CountPlan}{Environment.NewLine}" +
                $"M2_PullIn:                   {iD33_PullIn}{Environment.NewLine}" +
                $"M2_RFD:                      {iD34_RFD}{Environment.NewLine}" +
                $"M2_PullOut:                  {iD35_PullOut}{Environment.NewLine}" +
                $"M2_ReadPos:                  {iD36_RealPos}{Environment.NewLine}{Environment.NewLine}";

            return strPC2Device;
        }
        #endregion
    }
}
