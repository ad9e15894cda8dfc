/*
 * Builds the outgoing PC-to-device message as a set of 32-bit slots named D0 to D32 and turns them
 * into a byte array for sending. The D1 and D2 words each pack fourteen on/off flags, and the D3
 * word packs four more; the bool properties set and read single bits inside those words. The plain
 * int properties hold the per-motor settings, split into an M1 block (D8 to D19) and an M2 block
 * (D21 to D32). GetWriteBytes writes every slot in D-number order, puts zeros in the unused slots,
 * and pads the result to a requested length. ToString prints the same state for logging.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

// ReSharper disable once CheckNamespace
namespace ZenreVex.DorraVio.MotorModel
{
    /// <summary>
    /// One mutable instance holds the whole message. The field initializers are the values sent if
    /// a caller changes nothing. Each int property fills exactly one 4-byte slot, and its D-number
    /// gives its position in GetWriteBytes.
    /// </summary>
    public class HC_Out_Message
    {
        /// <summary>
        /// Exposed only through the read-only iD0Heart property and never assigned after
        /// initialization, so slot D0 always carries this value.
        /// </summary>
        private int _iD0Heart = 2139062143;

        #region Control Word
        /// <summary>
        /// The D1 control word is the only storage the M1 flag getters read. It starts at zero, so
        /// every D1 flag reads false until it is set.
        /// </summary>
        private int _iD1ControlInt;
        /// <summary>
        /// Only this mask carries the Description attribute. The masks are single bits from 0x01
        /// (bit 0) to 0x2000 (bit 13) and are never reassigned, so each flag property affects only
        /// its own bit.
        /// </summary>
        [Description("Control Word D1b0")]
        private int _D1b0_Start = 0x01;//D1b0 Start/I/O Light
        private int _D1b1_End = 0x02;//D1b1End
        private int _D1b2_SysMode = 0x04;//D1b2
        private int _D1b3_InertiaCompensationFlag = 0x08;//D1b3
        private int _D1b4_AutoCalibFlag = 0x10;//D1b4
        private int _D1b5_TestMode_Strength = 0x20;//D1b5
        private int _D1b6_TestMode_Speed = 0x40;//D1b6
        private int _D1b7_Pause = 0x80;//D1b7
        private int _D1b8_StartInEnd = 0x100;//D1b8
        private int _D1b9_StartOutEnd = 0x200;//D1b9
        private int _D1b10_TestMode_Power = 0x400;//D1b10
        private int _D1b11_SetOrig = 0x800;//D1b11
        private int _D1b12_SetMotorOrig = 0x1000;//D1b12
        private int _D1b13_ResetCountPlan = 0x2000;//D1b13
        /// <summary>
        /// Each D1 flag setter also copies its value into one of these fields, but the getters
        /// ignore them and read the bit from _iD1ControlInt.
        /// </summary>
        private bool _bStart;
        private bool _bStop;
        private bool _bSysMode = true;
        private bool _bInertiaCompensationFlag = true;
        private bool _bAutoCalibFlag;
        private bool _bTestMode_Strength;
        private bool _bTestMode_Speed;
        private bool _bPause;
        private bool _bStartInEnd;
        private bool _bStartOutEnd;
        private bool _bTestMode_Power;
        private bool _bSetOrig;
        private bool _bSetMotorOrig;
        private bool _bResetCountPlan;
        public int iD0Heart => _iD0Heart;
        /// <summary>
        /// Assigning the whole word replaces all fourteen D1 flags in one step. Bits above bit 13
        /// are neither masked nor checked, so they are stored and sent as given.
        /// </summary>
        public int iD1ControlInt
        {
            get => _iD1ControlInt;
            set =>_iD1ControlInt=value;
        }

        /// <summary>
        /// Worked example on a zero word: setting bStart to true gives 0x01, setting bStop to true
        /// then gives 0x03, and setting bStart to false gives 0x03 &amp; ~0x01 = 0x02.
        /// </summary>
        public bool bStart
        {
            // The AND yields either 0 or the mask itself, and every mask is at most 0x2000. The
            // result is never negative, so "> 0" is a plain bit test.
            get => (_iD1ControlInt & _D1b0_Start) > 0;
            // OR turns the bit on and AND with the complement turns it off. The other thirteen
            // flags in the word are left as they are, so flags can be set in any order.
            set { _bStart = value;
                if (_bStart)
                    _iD1ControlInt |= _D1b0_Start;
                else
                    _iD1ControlInt &= ~ _D1b0_Start;
            }
        }

        /// <summary>
        /// Bit 1 (0x02). It is separate from bit 0, so start and stop can both read true at the
        /// same time if both were set.
        /// </summary>
        public bool bStop
        {
            get => (_iD1ControlInt & _D1b1_End) > 0;
            set { _bStop = value;
            if (_bStop)
                _iD1ControlInt |= _D1b1_End;
            else
                _iD1ControlInt &= ~ _D1b1_End;
            }
        }

        // ReSharper disable once InconsistentNaming
        public bool bSysMode
        {
            // Bit 2 (0x04). Like every D1 getter, it reports the word's current bit, not the value
            // last passed to the setter, if the whole word was replaced in between.
            get => (_iD1ControlInt & _D1b2_SysMode) > 0;
            set { _bSysMode = value;
                if (_bSysMode)
                    _iD1ControlInt |= _D1b2_SysMode;
                else
                    _iD1ControlInt &= ~ _D1b2_SysMode;
            }
        }

        /// <summary>
        /// Bit 3 (0x08). It is independent of the D16 inertia compensation level, which is sent in
        /// its own slot.
        /// </summary>
        public bool bInertiaCompensationFlag
        {
            get => (_iD1ControlInt & _D1b3_InertiaCompensationFlag) > 0;
            set { _bInertiaCompensationFlag = value;
                if (_bInertiaCompensationFlag)
                    _iD1ControlInt |= _D1b3_InertiaCompensationFlag;
                else
                    _iD1ControlInt &= ~ _D1b3_InertiaCompensationFlag;
            }
        }

        /// <summary>
        /// The setter stores its value in _bAutoCalibFlag, but the getter, like all the others,
        /// reads the D1b4 bit from the word.
        /// </summary>
        public bool bAutoCalibFlag
        {
            get => (_iD1ControlInt & _D1b4_AutoCalibFlag) > 0;
            set { _bAutoCalibFlag = value;
                if (_bAutoCalibFlag)
                    _iD1ControlInt |= _D1b4_AutoCalibFlag;
                else
                    _iD1ControlInt &= ~ _D1b4_AutoCalibFlag;
            }
        }

        /// <summary>
        /// The D1 test mode flags use bits 5 (0x20), 6 (0x40) and 10 (0x400). Nothing here stops
        /// more than one of them from being set at once.
        /// </summary>
        public bool bTestMode_Strength
        {
            get => (_iD1ControlInt & _D1b5_TestMode_Strength) > 0;
            set { _bTestMode_Strength = value;
                if (_bTestMode_Strength)
                    _iD1ControlInt |= _D1b5_TestMode_Strength;
                else
                    _iD1ControlInt &= ~ _D1b5_TestMode_Strength;
            }
        }

        public bool bTestMode_Speed
        {
            get => (_iD1ControlInt & _D1b6_TestMode_Speed) > 0;
            set { _bTestMode_Speed = value;
                if (_bTestMode_Speed)
                    _iD1ControlInt |= _D1b6_TestMode_Speed;
                else
                    _iD1ControlInt &= ~ _D1b6_TestMode_Speed;
            }
        }

        /// <summary>
        /// Bit 7 (0x80). Setting it leaves the start and stop bits unchanged.
        /// </summary>
        public bool bPause
        {
            get => (_iD1ControlInt & _D1b7_Pause) > 0;
            set { _bPause = value;
                if (_bPause)
                    _iD1ControlInt |= _D1b7_Pause;
                else
                    _iD1ControlInt &= ~ _D1b7_Pause;
            }
        }

        /// <summary>
        /// Bits 8 (0x100) and 9 (0x200) are the first D1 flags above the low byte. On a
        /// little-endian machine they end up in the second byte of slot D1.
        /// </summary>
        public bool bStartInEnd
        {
            get => (_iD1ControlInt & _D1b8_StartInEnd) > 0;
            set { _bStartInEnd = value;
                if (_bStartInEnd)
                    _iD1ControlInt |= _D1b8_StartInEnd;
                else
                    _iD1ControlInt &= ~ _D1b8_StartInEnd;
            }
        }

        public bool bStartOutEnd
        {
            get => (_iD1ControlInt & _D1b9_StartOutEnd) > 0;
            set { _bStartOutEnd = value;
                if (_bStartOutEnd)
                    _iD1ControlInt |= _D1b9_StartOutEnd;
                else
                    _iD1ControlInt &= ~ _D1b9_StartOutEnd;
            }
        }

        public bool bTestMode_Power
        {
            get => (_iD1ControlInt & _D1b10_TestMode_Power) > 0;
            set { _bTestMode_Power = value;
                if (_bTestMode_Power)
                    _iD1ControlInt |= _D1b10_TestMode_Power;
                else
                    _iD1ControlInt &= ~ _D1b10_TestMode_Power;
            }
        }

        /// <summary>
        /// Bits 11 (0x800) and 12 (0x1000) are separate flags that can be set and cleared
        /// independently.
        /// </summary>
        public bool bSetOrig
        {
            get => (_iD1ControlInt & _D1b11_SetOrig) > 0;
            set { _bSetOrig = value;
                if (_bSetOrig)
                    _iD1ControlInt |= _D1b11_SetOrig;
                else
                    _iD1ControlInt &= ~ _D1b11_SetOrig;
            }
        }

        public bool bSetMotorOrig
        {
            get => (_iD1ControlInt & _D1b12_SetMotorOrig) > 0;
            set { _bSetMotorOrig = value;
                if (_bSetMotorOrig)
                    _iD1ControlInt |= _D1b12_SetMotorOrig;
                else
                    _iD1ControlInt &= ~ _D1b12_SetMotorOrig;
            }
        }

        /// <summary>
        /// Bit 13 (0x2000) is the highest D1 flag. With every flag set, the word is 0x3FFF.
        /// </summary>
        public bool bResetCountPlan
        {
            get => (_iD1ControlInt & _D1b13_ResetCountPlan) > 0;
            set { _bResetCountPlan = value;
                if (_bResetCountPlan)
                    _iD1ControlInt |= _D1b13_ResetCountPlan;
                else
                    _iD1ControlInt &= ~ _D1b13_ResetCountPlan;
            }
        }
        #endregion
        #region Control Word
        /// <summary>
        /// The D2 control word has the same fourteen-flag layout as D1 and feeds the properties
        /// ending in 2. ToString labels them as the M2 flags.
        /// </summary>
        private int _iD2ControlInt;
        /// <summary>
        /// These masks have the same values as the D1 masks, so a given flag sits at the same bit
        /// position in both words.
        /// </summary>
        [Description("Control Word D2b0")]
        private int _D2b0_Start = 0x01;//D2b0 Start/I/O Light
        private int _D2b1_End = 0x02;//D2b1End
        private int _D2b2_SysMode = 0x04;//D2b2
        private int _D2b3_InertiaCompensationFlag = 0x08;//D2b3
        private int _D2b4_AutoCalibFlag = 0x10;//D2b4
        private int _D2b5_TestMode_Strength = 0x20;//D2b5
        private int _D2b6_TestMode_Speed = 0x40;//D2b6
        private int _D2b7_Pause = 0x80;//D2b7
        private int _D2b8_StartInEnd = 0x100;//D2b8
        private int _D2b9_StartOutEnd = 0x200;//D2b9
        private int _D2b10_TestMode_Power = 0x400;//D2b10
        private int _D2b11_SetOrig = 0x800;//D2b11
        private int _D2b12_SetMotorOrig = 0x1000;//D2b12
        private int _D2b13_ResetCountPlan = 0x2000;//D2b13
        /// <summary>
        /// Each D2 flag setter copies its value here as well. The D2 getters read only
        /// _iD2ControlInt.
        /// </summary>
        private bool _bStart2;
        private bool _bStop2;
        private bool _bSysMode2 = true;
        private bool _bInertiaCompensationFlag2 = true;
        private bool _bAutoCalibFlag2;
        private bool _bTestMode_Strength2;
        private bool _bTestMode_Speed2;
        private bool _bPause2;
        private bool _bStartInEnd2;
        private bool _bStartOutEnd2;
        private bool _bTestMode_Power2;
        private bool _bSetOrig2;
        private bool _bSetMotorOrig2;
        private bool _bResetCountPlan2;
        /// <summary>
        /// Replacing this word changes all fourteen D2 flag getters at once and leaves D1
        /// untouched.
        /// </summary>
        public int iD2ControlInt
        {
            get => _iD2ControlInt;
            set =>_iD2ControlInt=value;
        }

        /// <summary>
        /// Worked example: with iD2ControlInt at 0x04, setting bStart2 to true gives 0x05. bStart2
        /// then reads true, while bStart still reflects only D1.
        /// </summary>
        public bool bStart2
        {
            get => (_iD2ControlInt & _D2b0_Start) > 0;
            set
            {
                // The stored bool is set first and then decides which branch runs. The visible
                // effect is the bit change in the D2 word.
                _bStart2 = value;
                if (_bStart2)
                    _iD2ControlInt |= _D2b0_Start;
                else
                    _iD2ControlInt &= ~_D2b0_Start;
            }
        }

        public bool bStop2
        {
            // Bit 1 of D2. The test is the same as in D1, so 0x02 & 0x02 = 2 > 0 reads true.
            get => (_iD2ControlInt & _D2b1_End) > 0;
            set
            {
                _bStop2 = value;
                if (_bStop2)
                    _iD2ControlInt |= _D2b1_End;
                else
                    _iD2ControlInt &= ~_D2b1_End;
            }
        }

        // ReSharper disable once InconsistentNaming
        public bool bSysMode2
        {
            get => (_iD2ControlInt & _D2b2_SysMode) > 0;
            set
            {
                _bSysMode2 = value;
                if (_bSysMode2)
                    _iD2ControlInt |= _D2b2_SysMode;
                else
                    _iD2ControlInt &= ~_D2b2_SysMode;
            }
        }

        public bool bInertiaCompensationFlag2
        {
            get => (_iD2ControlInt & _D2b3_InertiaCompensationFlag) > 0;
            set
            {
                _bInertiaCompensationFlag2 = value;
                if (_bInertiaCompensationFlag2)
                    _iD2ControlInt |= _D2b3_InertiaCompensationFlag;
                else
                    _iD2ControlInt &= ~_D2b3_InertiaCompensationFlag;
            }
        }

        public bool bAutoCalibFlag2
        {
            // Same bit as the D1 flag at 0x10, but in the D2 word. ToString prints this bit on the
            // M2 line labelled StartPositionFlag.
            get => (_iD2ControlInt & _D2b4_AutoCalibFlag) > 0;
            set
            {
                _bAutoCalibFlag2 = value;
                if (_bAutoCalibFlag2)
                    _iD2ControlInt |= _D2b4_AutoCalibFlag;
                else
                    _iD2ControlInt &= ~_D2b4_AutoCalibFlag;
            }
        }

        public bool bTestMode_Strength2
        {
            get => (_iD2ControlInt & _D2b5_TestMode_Strength) > 0;
            set
            {
                _bTestMode_Strength2 = value;
                if (_bTestMode_Strength2)
                    _iD2ControlInt |= _D2b5_TestMode_Strength;
                else
                    _iD2ControlInt &= ~_D2b5_TestMode_Strength;
            }
        }

        public bool bTestMode_Speed2
        {
            get => (_iD2ControlInt & _D2b6_TestMode_Speed) > 0;
            set
            {
                _bTestMode_Speed2 = value;
                if (_bTestMode_Speed2)
                    _iD2ControlInt |= _D2b6_TestMode_Speed;
                else
                    _iD2ControlInt &= ~_D2b6_TestMode_Speed;
            }
        }

        public bool bPause2
        {
            // Bit 7 of D2 (0x80). Pausing through this property changes only the D2 word.
            get => (_iD2ControlInt & _D2b7_Pause) > 0;
            set
            {
                _bPause2 = value;
                if (_bPause2)
                    _iD2ControlInt |= _D2b7_Pause;
                else
                    _iD2ControlInt &= ~_D2b7_Pause;
            }
        }

        public bool bStartInEnd2
        {
            get => (_iD2ControlInt & _D2b8_StartInEnd) > 0;
            set
            {
                _bStartInEnd2 = value;
                if (_bStartInEnd2)
                    _iD2ControlInt |= _D2b8_StartInEnd;
                else
                    _iD2ControlInt &= ~_D2b8_StartInEnd;
            }
        }

        public bool bStartOutEnd2
        {
            get => (_iD2ControlInt & _D2b9_StartOutEnd) > 0;
            set
            {
                _bStartOutEnd2 = value;
                if (_bStartOutEnd2)
                    _iD2ControlInt |= _D2b9_StartOutEnd;
                else
                    _iD2ControlInt &= ~_D2b9_StartOutEnd;
            }
        }

        public bool bTestMode_Power2
        {
            get => (_iD2ControlInt & _D2b10_TestMode_Power) > 0;
            set
            {
                _bTestMode_Power2 = value;
                if (_bTestMode_Power2)
                    _iD2ControlInt |= _D2b10_TestMode_Power;
                else
                    _iD2ControlInt &= ~_D2b10_TestMode_Power;
            }
        }

        public bool bSetOrig2
        {
            get => (_iD2ControlInt & _D2b11_SetOrig) > 0;
            set
            {
                _bSetOrig2 = value;
                if (_bSetOrig2)
                    _iD2ControlInt |= _D2b11_SetOrig;
                else
                    _iD2ControlInt &= ~_D2b11_SetOrig;
            }
        }

        public bool bSetMotorOrig2
        {
            get => (_iD2ControlInt & _D2b12_SetMotorOrig) > 0;
            set
            {
                _bSetMotorOrig2 = value;
                if (_bSetMotorOrig2)
                    _iD2ControlInt |= _D2b12_SetMotorOrig;
                else
                    _iD2ControlInt &= ~_D2b12_SetMotorOrig;
            }
        }

        public bool bResetCountPlan2
        {
            // Bit 13 of D2 (0x2000), the highest D2 flag. With all D2 flags set, the word is
            // 0x3FFF.
            get => (_iD2ControlInt & _D2b13_ResetCountPlan) > 0;
            set
            {
                _bResetCountPlan2 = value;
                if (_bResetCountPlan2)
                    _iD2ControlInt |= _D2b13_ResetCountPlan;
                else
                    _iD2ControlInt &= ~_D2b13_ResetCountPlan;
            }
        }
        #endregion

        #region SW

        //D3b0	Speed_Add
        //D3b1    Speed_Minus
        //D3b2	Strength_Add
        //D3b3	Strength_Minus
        private int _iD3ControlInt;
        /// <summary>
        /// The D3 setters copy their values into these four fields. The D3 getters read the bits
        /// from the word instead.
        /// </summary>
        private bool _bSpeedAdd;
        private bool _bSpeedMinus;
        private bool _bStrengthAdd;
        private bool _bStrengthMinus;
        /// <summary>
        /// Slot D3 holds four bits: 0x01, 0x02, 0x04 and 0x08. Setting the whole word replaces all
        /// four at once.
        /// </summary>
        public int iD3ControlInt
        {
            get => _iD3ControlInt;
            set => _iD3ControlInt = value;
        }

        /// <summary>
        /// Each D3 mask is declared just above the property that uses it. Together the masks cover
        /// bits 0 to 3.
        /// </summary>
        private int _D3b0_SpeedAdd = 0x01;
        public bool bSpeedAdd
        {
            // Unlike the D1 and D2 getters, the D3 getters read through the iD3ControlInt property
            // rather than the field. The result is the same, because that property's getter
            // returns the field unchanged.
            get => (iD3ControlInt & _D3b0_SpeedAdd) > 0;
            set
            {
                // The compound assignment calls the iD3ControlInt getter and then its setter, so
                // the new word is written back through the property.
                _bSpeedAdd = value;
                if (_bSpeedAdd)
                    iD3ControlInt |= _D3b0_SpeedAdd;
                else
                    iD3ControlInt &= ~_D3b0_SpeedAdd;
            }
        }


        private int _D3b1_SpeedMinus = 0x02;
        public bool bSpeedMinus
        {
            get => (iD3ControlInt & _D3b1_SpeedMinus) > 0;
            set
            {
                // Setting bSpeedMinus does not clear bSpeedAdd. Both bits can be on together, for
                // example giving a word of 0x03.
                _bSpeedMinus = value;
                if (_bSpeedMinus)
                    iD3ControlInt |= _D3b1_SpeedMinus;
                else
                    iD3ControlInt &= ~_D3b1_SpeedMinus;
            }
        }

        private int _D3b2_StrengthAdd = 0x04;
        public bool bStrengthAdd
        {
            get => (iD3ControlInt & _D3b2_StrengthAdd) > 0;
            set
            {
                // Worked example: with the word at 0x01, setting bStrengthAdd to true gives 0x05.
                _bStrengthAdd = value;
                if (_bStrengthAdd)
                    iD3ControlInt |= _D3b2_StrengthAdd;
                else
                    iD3ControlInt &= ~_D3b2_StrengthAdd;
            }
        }


        private int _D3b3_StrengthMinus = 0x08;
        public bool bStrengthMinus
        {
            get => (iD3ControlInt & _D3b3_StrengthMinus) > 0;
            set
            {
                // Clearing this flag ANDs the word with ~0x08. For a word of 0x0F that leaves
                // 0x07, keeping the other three bits.
                _bStrengthMinus = value;
                if (_bStrengthMinus)
                    iD3ControlInt |= _D3b3_StrengthMinus;
                else
                    iD3ControlInt &= ~_D3b3_StrengthMinus;
            }
        }
        #endregion
        /// <summary>
        /// Sent in slot D5 and starts at 1. The setter has no range check, so any int is written as
        /// given.
        /// </summary>
        private int _iD5Product = 1;
        public int iD5Product
        {
            get => _iD5Product;
            set => _iD5Product = value;
        }

        #region M1

        /// <summary>
        /// The M1 settings fill slots D8 to D19 in declaration order. None of the setters validate
        /// their value, so any int, including a negative one, is sent as is.
        /// </summary>
        private int _iD8StrengthIn=35;
        public int iD8StrengthIn
        {
            get => _iD8StrengthIn;
            set => _iD8StrengthIn=value;
        }

        /// <summary>
        /// Starts equal to the inward value at 35, so both directions begin at the same value.
        /// </summary>
        private int _iD9StrengthOut=35;
        public int iD9StrengthOut
        {
            get => _iD9StrengthOut;
            set => _iD9StrengthOut=value;
        }

        /// <summary>
        /// The inward and outward speed values start different, at 1 and 5.
        /// </summary>
        private int _iD10SpeedIn=1;
        public int iD10SpeedIn
        {
            get => _iD10SpeedIn;
            set => _iD10SpeedIn=value;
        }

        private int _iD11SpeedOut=5;
        public int iD11SpeedOut
        {
            get => _iD11SpeedOut;
            set => _iD11SpeedOut=value;
        }

        /// <summary>
        /// Starts at 100 and is sent in slot D12. It is a plain int, not a set of bit flags.
        /// </summary>
        private int _iD12TrainingMode=100;
        public int iD12TrainingMode
        {
            get => _iD12TrainingMode;
            set => _iD12TrainingMode=value;
        }

        /// <summary>
        /// The start positions default to 50 inward (D13) and 2000 outward (D14). Nothing checks
        /// how the two compare.
        /// </summary>
        private int _iD13StartInPos=50;
        public int iD13StartInPos
        {
            get => _iD13StartInPos;
            set => _iD13StartInPos=value;
        }

        private int _iD14StartOutPos=2000;
        public int iD14StartOutPos
        {
            get => _iD14StartOutPos;
            set => _iD14StartOutPos=value;
        }

        /// <summary>
        /// Left at the default int value 0, so slot D15 is sent as four zero bytes until it is set.
        /// </summary>
        private int _iD15PlanCount;
        public int iD15PlanCount
        {
            get => _iD15PlanCount;
            set => _iD15PlanCount=value;
        }

        /// <summary>
        /// Slots D16 to D19 all start at 3. Each one is written straight into its slot without
        /// conversion.
        /// </summary>
        private int _iD16inertiaCompensationLevel=3;
        public int iD16inertiaCompensationLevel
        {
            get => _iD16inertiaCompensationLevel;
            set => _iD16inertiaCompensationLevel=value;
        }

        private int _iD17ElasticRatio=3;
        public int iD17ElasticRatio
        {
            get => _iD17ElasticRatio;
            set => _iD17ElasticRatio=value;
        }

        private int _iD18ResistanceRatio=3;
        public int iD18ResistanceRatio
        {
            get => _iD18ResistanceRatio;
            set => _iD18ResistanceRatio=value;
        }

        private int _iD19EccSpeedLevel=3;
        public int iD19EccSpeedLevel
        {
            get => _iD19EccSpeedLevel;
            set => _iD19EccSpeedLevel=value;
        }
        #endregion

        #region M2
        /// <summary>
        /// The M2 settings use the same defaults as M1, but sit 13 slots higher (D21 to D32), so
        /// each M2 slot number equals the matching M1 slot number plus 13.
        /// </summary>
        private int _iD21StrengthIn=35;
        public int iD21StrengthIn
        {
            get => _iD21StrengthIn;
            set => _iD21StrengthIn=value;
        }

        private int _iD22StrengthOut=35;
        public int iD22StrengthOut
        {
            get => _iD22StrengthOut;
            set => _iD22StrengthOut=value;
        }

        private int _iD23SpeedIn=1;
        public int iD23SpeedIn
        {
            get => _iD23SpeedIn;
            set => _iD23SpeedIn=value;
        }

        private int _iD24SpeedOut=5;
        public int iD24SpeedOut
        {
            get => _iD24SpeedOut;
            set => _iD24SpeedOut=value;
        }

        /// <summary>
        /// Slot D25 is the M2 counterpart of D12 and starts at 100.
        /// </summary>
        private int _iD25TrainingMode=100;
        public int iD25TrainingMode
        {
            get => _iD25TrainingMode;
            set => _iD25TrainingMode=value;
        }

        private int _iD26StartInPos=50;
        public int iD26StartInPos
        {
            get => _iD26StartInPos;
            set => _iD26StartInPos=value;
        }

        /// <summary>
        /// Packed into slot D27, after iD26StartInPos.
        /// </summary>
        private int _iD27StartOutPos=2000;
        public int iD27StartOutPos
        {
            get => _iD27StartOutPos;
            set => _iD27StartOutPos=value;
        }

        /// <summary>
        /// Packed into slot D28. The following M2 members take the slots after it, up to D32.
        /// </summary>
        private int _iD28PlanCount;
        public int iD28PlanCount
        {
            get => _iD28PlanCount;
            set => _iD28PlanCount=value;
        }

        /// <summary>
        /// The M2 counterparts of D16 to D19. They start at 3 and are sent in slots D29 to D32.
        /// </summary>
        private int _iD29inertiaCompensationLevel=3;
        public int iD29inertiaCompensationLevel
        {
            get => _iD29inertiaCompensationLevel;
            set => _iD29inertiaCompensationLevel=value;
        }

        private int _iD30ElasticRatio=3;
        public int iD30ElasticRatio
        {
            get => _iD30ElasticRatio;
            set => _iD30ElasticRatio=value;
        }

        private int _iD31ResistanceRatio=3;
        public int iD31ResistanceRatio
        {
            get => _iD31ResistanceRatio;
            set => _iD31ResistanceRatio=value;
        }

        /// <summary>
        /// The last slot written by GetWriteBytes. It ends at byte offset 132.
        /// </summary>
        private int _iD32EccSpeedLevel=3;
        public int iD32EccSpeedLevel
        {
            get => _iD32EccSpeedLevel;
            set => _iD32EccSpeedLevel=value;
        }
        #endregion

        /// <summary>
        /// Writes each slot from D0 to D32 as a 4-byte int, in D-number order, so every value sits
        /// at byte offset 4 times its slot number. That makes 33 slots and 132 bytes before any
        /// padding. Worked example: a byteCount of 200 appends 68 zero bytes, while a byteCount of
        /// 100 or 0 returns the 132 bytes unchanged.
        /// </summary>
        public byte[] GetWriteBytes(int byteCount)
        {
            // The list grows as each slot is appended. Its count is what the padding step compares
            // against byteCount.
            List<byte> writeBytes = new List<byte>();
            // BitConverter.GetBytes uses the machine's byte order. On a little-endian machine, the
            // default D8 value 35 becomes 23 00 00 00.
            writeBytes.AddRange(System.BitConverter.GetBytes(iD0Heart));//D0
            writeBytes.AddRange(System.BitConverter.GetBytes(iD1ControlInt));//D1
            writeBytes.AddRange(System.BitConverter.GetBytes(iD2ControlInt));//D2
            writeBytes.AddRange(System.BitConverter.GetBytes(iD3ControlInt));//D3
            // Slot D4 has no property and is always sent as zero. It keeps the offsets of D5 and
            // later slots in place.
            writeBytes.AddRange(System.BitConverter.GetBytes(0));//D4
            
            

            writeBytes.AddRange(System.BitConverter.GetBytes(iD5Product));//D5
            // Slots D6 and D7 are always zero. Without them, D8 would move from byte offset 32 to
            // 24.
            writeBytes.AddRange(System.BitConverter.GetBytes(0));//D6
            writeBytes.AddRange(System.BitConverter.GetBytes(0));//D7
            writeBytes.AddRange(System.BitConverter.GetBytes(iD8StrengthIn));//D8
            writeBytes.AddRange(System.BitConverter.GetBytes(iD9StrengthOut));//D9
            writeBytes.AddRange(System.BitConverter.GetBytes(iD10SpeedIn));//D10
            writeBytes.AddRange(System.BitConverter.GetBytes(iD11SpeedOut));//D11

            writeBytes.AddRange(System.BitConverter.GetBytes(iD12TrainingMode));//D12
            writeBytes.AddRange(System.BitConverter.GetBytes(iD13StartInPos));//D13
            writeBytes.AddRange(System.BitConverter.GetBytes(iD14StartOutPos));//D14
            writeBytes.AddRange(System.BitConverter.GetBytes(iD15PlanCount));//D15
            writeBytes.AddRange(System.BitConverter.GetBytes(iD16inertiaCompensationLevel));//D16
            writeBytes.AddRange(System.BitConverter.GetBytes(iD17ElasticRatio));//D17
            writeBytes.AddRange(System.BitConverter.GetBytes(iD18ResistanceRatio));//D18
            writeBytes.AddRange(System.BitConverter.GetBytes(iD19EccSpeedLevel));//D19

            // Slot D20 is always zero and separates the M1 block from the M2 block. Removing it
            // would shift every M2 slot down by 4 bytes.
            writeBytes.AddRange(System.BitConverter.GetBytes(0));//D20

            writeBytes.AddRange(System.BitConverter.GetBytes(iD21StrengthIn));//D21
            writeBytes.AddRange(System.BitConverter.GetBytes(iD22StrengthOut));//D22
            writeBytes.AddRange(System.BitConverter.GetBytes(iD23SpeedIn));//D23
            writeBytes.AddRange(System.BitConverter.GetBytes(iD24SpeedOut));//D24

            writeBytes.AddRange(System.BitConverter.GetBytes(iD25TrainingMode));//D25
            writeBytes.AddRange(System.BitConverter.GetBytes(iD26StartInPos));//D26
            // Slot D27 is at byte offset 108.
            writeBytes.AddRange(System.BitConverter.GetBytes(iD27StartOutPos));//D27
            writeBytes.AddRange(System.BitConverter.GetBytes(iD28PlanCount));//D28
            writeBytes.AddRange(System.BitConverter.GetBytes(iD29inertiaCompensationLevel));//D29
            writeBytes.AddRange(System.BitConverter.GetBytes(iD30ElasticRatio));//D30
            writeBytes.AddRange(System.BitConverter.GetBytes(iD31ResistanceRatio));//D31
            writeBytes.AddRange(System.BitConverter.GetBytes(iD32EccSpeedLevel));//D32


            // Padding happens only when more bytes are requested than the list holds. Nothing is
            // removed when the request is smaller.
            if (byteCount > writeBytes.Count)
            {
                // The padding is a zero-filled array of exactly the missing length. For example,
                // byteCount 140 minus 132 gives 8 zero bytes.
                writeBytes.AddRange(new byte[byteCount - writeBytes.Count]);
            }
            // Each call returns a new array built from the current property values, so later
            // changes to the message do not affect arrays already returned.
            return writeBytes.ToArray();
        }

        /// <summary>
        /// Lists the D1 and D2 words with their fourteen decoded flags each, then the product
        /// value, then the M1 and M2 settings, one per line. The flag values come from the getters,
        /// so they show the current bits in the words. The D0 value and the D3 word are not
        /// printed.
        /// </summary>
        public override string ToString()
        {
            // The lines labelled StartPositionFlag show bAutoCalibFlag and bAutoCalibFlag2.
            return $@"PC->Device{Environment.NewLine}M1_ControlWord:              {iD1ControlInt}{Environment.NewLine}          Start:                  {bStart}{Environment.NewLine}          End:                    {bStop}{Environment.NewLine}          SysMode:                {bSysMode}{Environment.NewLine}          InertiaCompensationFlag:{bInertiaCompensationFlag}{Environment.NewLine}          StartPositionFlag:      {bAutoCalibFlag}{Environment.NewLine}          TestMode_Strength:      {bTestMode_Strength}{Environment.NewLine}          TestMode_Speed:         {bTestMode_Speed}{Environment.NewLine}          Pause:                  {bPause}{Environment.NewLine}          StartInEnd:             {bStartInEnd}{Environment.NewLine}          StartOutEnd:            {bStartOutEnd}{Environment.NewLine}          TestModePower:          {bTestMode_Power}{Environment.NewLine}          SetOrig:                {bSetOrig}{Environment.NewLine}          SetMotorOrig            {bSetMotorOrig}{Environment.NewLine}          ResetCountPlan          {bResetCountPlan}{Environment.NewLine}M2_ControlWord:              {iD2ControlInt}{Environment.NewLine}          Start:                  {bStart2}{Environment.NewLine}          End:                    {bStop2}{Environment.NewLine}          SysMode:                {bSysMode2}{Environment.NewLine}          InertiaCompensationFlag:{bInertiaCompensationFlag2}{Environment.NewLine}          StartPositionFlag:      {bAutoCalibFlag2}{Environment.NewLine}          TestMode_Strength:      {bTestMode_Strength2}{Environment.NewLine}          TestMode_Speed:         {bTestMode_Speed2}{Environment.NewLine}          Pause:                  {bPause2}{Environment.NewLine}          StartInEnd:             {bStartInEnd2}{Environment.NewLine}          StartOutEnd:            {bStartOutEnd2}{Environment.NewLine}          TestModePower:          {bTestMode_Power2}{Environment.NewLine}          SetOrig:                {bSetOrig2}{Environment.NewLine}          SetMotorOrig            {bSetMotorOrig2}{Environment.NewLine}          ResetCountPlan          {bResetCountPlan2}{Environment.NewLine}-----------Product--------------------------{Environment.NewLine}Product:                           {iD5Product}{Environment.NewLine}-----------M1--------------------------{Environment.NewLine}M1_StrengthIn:               {iD8StrengthIn}{Environment.NewLine}M1_StrengthOut:              {iD9StrengthOut}{Environment.NewLine}M1_SpeedIn:                  {iD10SpeedIn}{Environment.NewLine}M1_SpeedOut:                 {iD11SpeedOut}{Environment.NewLine}M1_TrainingMode:             {iD12TrainingMode}{Environment.NewLine}M1_StartInPos:               {iD13StartInPos}{Environment.NewLine}M1_StartOutPos:              {iD14StartOutPos}{Environment.NewLine}M1_PlanCount:                {iD15PlanCount}{Environment.NewLine}M1_InertiaCompensationLevel: {iD16inertiaCompensationLevel}{Environment.NewLine}M1_ElasticRatio:             {iD17ElasticRatio}{Environment.NewLine}M1_ResistanceRatio:          {iD18ResistanceRatio}{Environment.NewLine}M1_SpeedLevel:               {iD19EccSpeedLevel}{Environment.NewLine}-----------M2--------------------------{Environment.NewLine}M2_StrengthIn:               {iD21StrengthIn}{Environment.NewLine}M2_StrengthOut:              {iD22StrengthOut}{Environment.NewLine}M2_SpeedIn:                  {iD23SpeedIn}{Environment.NewLine}M2_SpeedOut:                 {iD24SpeedOut}{Environment.NewLine}M2_TrainingMode:             {iD25TrainingMode}{Environment.NewLine}M2_StartInPos:               {iD26StartInPos}{Environment.NewLine}M2_StartOutPos:              {iD27StartOutPos}{Environment.NewLine}M2_PlanCount:                {iD28PlanCount}{Environment.NewLine}M2_InertiaCompensationLevel: {iD29inertiaCompensationLevel}{Environment.NewLine}M2_ElasticRatio:             {iD30ElasticRatio}{Environment.NewLine}M2_ResistanceRatio:          {iD31ResistanceRatio}{Environment.NewLine}M2_SpeedLevel:               {iD32EccSpeedLevel}{Environment.NewLine}";
        }
    }
}
