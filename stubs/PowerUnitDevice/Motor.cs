// Device stand-in for the two-motor power unit: one motor, its mode, calibration walk and strokes.
namespace PowerUnitDevice
{
    /// <summary>
    /// One motor of the stand-in. It takes its control word and settings block from the PC frame
    /// (HC_Out_Message) and fills its control word, alarm word and D-field block of the device
    /// frame (HC_In_Message).
    /// </summary>
    public class Motor
    {
        // Bits of the motor's control word in the PC frame: D1 for motor 1, D2 for motor 2.
        private const int PcAutoCalib = 0x10;
        private const int PcPause = 0x80;
        private const int PcSetOrig = 0x800;
        private const int PcSetMotorOrig = 0x1000;
        private const int PcResetCountPlan = 0x2000;

        // Bits of the motor's control word in the device frame: D1 for motor 1, D2 for motor 2.
        private const int DevIn = 0x01;
        private const int DevOut = 0x02;
        private const int DevSetStartIn = 0x100;
        private const int DevSetStartOut = 0x200;
        private const int DevSetStartInEnd = 0x400;
        private const int DevSetStartOutEnd = 0x800;
        private const int DevOrigSetFinished = 0x2000;
        private const int DevMotorOrigSetFinished = 0x4000;
        private const int DevResetCountPlanFinished = 0x8000;

        // Slots of the PC settings block: D8 to D19 for motor 1, D21 to D32 for motor 2.
        public const int SettingsLength = 12;
        private const int StrengthIn = 0;
        private const int StrengthOut = 1;
        private const int TrainingMode = 4;
        private const int ResistanceLevel = 10;
        private const int EccSpeedLevel = 11;

        private const double StrokeMm = 800.0;
        private const double RestSeconds = 0.6;
        private const double CalibStepSeconds = 0.8;
        private const double Gravity = 9.8;
        private const int PressFrames = 4;

        /// <summary>
        /// The calibration walk: the bits shown at each step and the rope position it moves
        /// through. Step 0 is the go-home step with no bit; HC_PowerUnit advances one step on each
        /// of steps 1 to 5. Manual calibration shows step 0 only.
        /// </summary>
        private static readonly (int Bits, string Name, double FromMm, double ToMm)[] CalibSteps =
        {
            (0, "go home (no bit)", 0, 0),
            (DevSetStartIn, "SetStartIn", 0, 50),
            (DevSetStartIn | DevSetStartInEnd, "SetStartIn+SetStartInEnd", 50, 50),
            (DevSetStartOut, "SetStartOut", 50, 850),
            (DevSetStartOut | DevSetStartOutEnd, "SetStartOut+SetStartOutEnd", 850, 850),
            (DevSetStartIn | DevSetStartInEnd | DevSetStartOut | DevSetStartOutEnd, "all four", 850, 0),
        };

        private enum Phase
        {
            Idle,
            Calib,
            Rest,
            In,
            Out,
        }

        private readonly string _name;
        private readonly int[] _settings = new int[SettingsLength];
        private readonly int[] _pressFrames = new int[16];
        private bool _hasPc;
        private int _control;
        private int _commandedMode;
        private int _reportedMode;
        private Phase _phase = Phase.Idle;
        private double _phaseTime;
        private double _phaseLength;
        private int _calibStep;
        private int _calibStepCount;
        private int _count;
        private double _peakForceN;
        private double _posMm;
        private double _speedMmS;
        private double _forceN;
        private double _energyJ;

        public Motor(string name)
        {
            _name = name;
        }

        /// <summary>The alarm word sent as D3 (motor 1) or D4 (motor 2), bits 0 to 6.</summary>
        public int Alarm { get; set; }

        /// <summary>
        /// Takes one PC frame: the control word and the settings block starting at
        /// settingsIndex. Edges of the request bits are logged once.
        /// </summary>
        public void Apply(int control, int[] pc, int settingsIndex)
        {
            int rising = _hasPc ? control & ~_control : control;
            int falling = _hasPc ? _control & ~control : 0;
            _control = control;

            bool levelsChanged = !_hasPc || LevelsChanged(pc, settingsIndex);
            Array.Copy(pc, settingsIndex, _settings, 0, SettingsLength);
            if (levelsChanged)
            {
                Log($"levels: strength in {_settings[StrengthIn] / 10.0} kg, out {_settings[StrengthOut] / 10.0} kg, " +
                    $"resistance {_settings[ResistanceLevel]}, ecc speed {_settings[EccSpeedLevel]}");
            }

            LogEdge(rising, falling, PcPause, "pause on", "pause off");
            LogEdge(rising, falling, PcSetOrig,
                "zero setting SetOrig: answering OrigSetFinished", "SetOrig dropped");
            LogEdge(rising, falling, PcSetMotorOrig,
                "zero setting SetMotorOrig: answering MotorOrigSetFinished", "SetMotorOrig dropped");
            LogEdge(rising, falling, PcResetCountPlan,
                "count reset ResetCountPlan: count 0, answering ResetCountPlanFinished", "ResetCountPlan dropped");
            if ((rising & PcResetCountPlan) != 0)
            {
                _count = 0;
            }

            int mode = _settings[TrainingMode];
            if (!_hasPc || mode != _commandedMode)
            {
                _commandedMode = mode;
                bool training = mode > 0 && mode < 100;
                bool auto = (control & PcAutoCalib) != 0;
                string calibration = auto ? " with auto-calibration" : " with manual calibration";
                Log($"PC commands mode {mode}" + (training ? calibration : ""));
                if (!training)
                {
                    ReportMode(mode);
                    _phase = Phase.Idle;
                    _posMm = 0;
                    _speedMmS = 0;
                    _forceN = 0;
                }
                else if (mode != _reportedMode)
                {
                    _phase = Phase.Calib;
                    _phaseTime = 0;
                    _calibStep = 0;
                    _calibStepCount = auto ? CalibSteps.Length : 1;
                    Log($"calibration step 0: {CalibSteps[0].Name}");
                }
            }
            _hasPc = true;
        }

        /// <summary>Forgets the PC, so the next one's first frame is logged in full.</summary>
        public void Disconnected()
        {
            _hasPc = false;
            _control = 0;
        }

        /// <summary>Sets a button bit (2 to 6) of the control word for a few frames.</summary>
        public void Press(int bit)
        {
            _pressFrames[bit] = PressFrames;
        }

        /// <summary>Moves the motor on by dt seconds. A set pause bit holds strokes still.</summary>
        public void Tick(double dt)
        {
            if ((_control & PcPause) != 0 && _phase != Phase.Calib)
            {
                return;
            }
            _phaseTime += dt;
            switch (_phase)
            {
                case Phase.Calib:
                    TickCalib();
                    break;
                case Phase.Rest:
                    if (_phaseTime >= RestSeconds)
                    {
                        StartPhase(Phase.In);
                    }
                    break;
                case Phase.In:
                case Phase.Out:
                    TickStroke(dt);
                    break;
            }
        }

        /// <summary>
        /// Fills the device frame: the control word at wordIndex, the alarm word at alarmIndex and
        /// the sixteen fields from dataIndex (D5 to D20 or D21 to D36), in HC_In_Message's units.
        /// </summary>
        public void Write(int[] frame, int wordIndex, int alarmIndex, int dataIndex)
        {
            int word = _phase == Phase.In ? DevIn : _phase == Phase.Out ? DevOut : 0;
            if (_phase == Phase.Calib)
            {
                word |= CalibSteps[_calibStep].Bits;
            }
            if ((_control & PcSetOrig) != 0)
            {
                word |= DevOrigSetFinished;
            }
            if ((_control & PcSetMotorOrig) != 0)
            {
                word |= DevMotorOrigSetFinished;
            }
            if ((_control & PcResetCountPlan) != 0)
            {
                word |= DevResetCountPlanFinished;
            }
            for (int bit = 0; bit < _pressFrames.Length; bit++)
            {
                if (_pressFrames[bit] > 0)
                {
                    word |= 1 << bit;
                    _pressFrames[bit]--;
                }
            }
            frame[wordIndex] = word;
            frame[alarmIndex] = Alarm;

            bool paused = (_control & PcPause) != 0;
            double speed = paused ? 0 : _speedMmS;
            int time = (int)Math.Round(Math.Min(_phaseTime, _phaseLength) * 100);
            int force = (int)Math.Round(_forceN * 10);
            frame[dataIndex] = (int)Math.Round(_posMm * 10);                     // D5: position, 0.1 mm
            frame[dataIndex + 1] = (int)Math.Round(speed * 10);                  // D6: speed, 0.1 mm/s
            frame[dataIndex + 2] = force;                                        // D7: force, 0.1 N
            frame[dataIndex + 3] = (int)Math.Round(_forceN * speed / 100);       // D8: power, 0.1 W
            frame[dataIndex + 4] = _reportedMode;                                // D9: mode
            frame[dataIndex + 5] = _phase == Phase.In ? time : 0;                // D10: In time, 10 ms
            frame[dataIndex + 6] = _phase == Phase.Out ? time : 0;               // D11: Out time, 10 ms
            frame[dataIndex + 9] = _phase == Phase.In ? (int)Math.Round(_energyJ * 10) : 0;   // D14: In energy, 0.1 J
            frame[dataIndex + 10] = _phase == Phase.Out ? (int)Math.Round(_energyJ * 10) : 0; // D15: Out energy, 0.1 J
            frame[dataIndex + 11] = _count;                                      // D16: count plan
            frame[dataIndex + 12] = _phase == Phase.In ? force : 0;              // D17: In force, 0.1 N
            frame[dataIndex + 13] = _phase is Phase.In or Phase.Out              // D18: RFD, 0.1 N/s
                ? (int)Math.Round(0.3 * _peakForceN * Math.PI / _phaseLength * 10) : 0;
            frame[dataIndex + 14] = _phase == Phase.Out ? force : 0;             // D19: Out force, 0.1 N
            frame[dataIndex + 15] = (int)Math.Round(_posMm * 10000);             // D20: motor position, 0.1 um
        }

        private bool LevelsChanged(int[] pc, int settingsIndex)
        {
            return pc[settingsIndex + StrengthIn] != _settings[StrengthIn] ||
                pc[settingsIndex + StrengthOut] != _settings[StrengthOut] ||
                pc[settingsIndex + ResistanceLevel] != _settings[ResistanceLevel] ||
                pc[settingsIndex + EccSpeedLevel] != _settings[EccSpeedLevel];
        }

        private void TickCalib()
        {
            var step = CalibSteps[_calibStep];
            double u = Math.Min(1.0, _phaseTime / CalibStepSeconds);
            _posMm = step.FromMm + (step.ToMm - step.FromMm) * u;
            if (_phaseTime < CalibStepSeconds)
            {
                return;
            }
            _phaseTime = 0;
            _calibStep++;
            if (_calibStep < _calibStepCount)
            {
                Log($"calibration step {_calibStep}: {CalibSteps[_calibStep].Name}");
                return;
            }
            // A training mode that is entered starts counting from zero.
            _calibStep = 0;
            _count = 0;
            ReportMode(_commandedMode);
            StartPhase(Phase.Rest);
        }

        /// <summary>
        /// One half-stroke over StrokeMm with a half-sine speed profile. The count rises as the
        /// Out phase ends, so the rest that follows carries the new count.
        /// </summary>
        private void TickStroke(double dt)
        {
            double u = Math.Min(1.0, _phaseTime / _phaseLength);
            double s = Math.Sin(Math.PI * u);
            double along = StrokeMm * (1 - Math.Cos(Math.PI * u)) / 2;
            _posMm = _phase == Phase.In ? along : StrokeMm - along;
            _speedMmS = Math.PI * StrokeMm / (2 * _phaseLength) * s;
            _forceN = _peakForceN * (0.7 + 0.3 * s);
            _energyJ += _forceN * _speedMmS / 1000 * dt;
            if (u < 1.0)
            {
                return;
            }
            if (_phase == Phase.In)
            {
                StartPhase(Phase.Out);
                return;
            }
            _count++;
            Log($"stroke done, count {_count}");
            StartPhase(Phase.Rest);
        }

        /// <summary>
        /// Starts a phase with values from the levels sent now: the In force is the strength-in
        /// setting (0.1 kg) raised 25 % per resistance level above 1, the In speed falls with the
        /// resistance level, the Out force is the strength-out setting and the Out speed rises with
        /// the ecc speed level.
        /// </summary>
        private void StartPhase(Phase phase)
        {
            int resistance = Math.Clamp(_settings[ResistanceLevel], 1, 20);
            int eccSpeed = Math.Clamp(_settings[EccSpeedLevel], 1, 20);
            _phase = phase;
            _phaseTime = 0;
            _energyJ = 0;
            _speedMmS = 0;
            _forceN = 0;
            if (phase == Phase.In)
            {
                _peakForceN = _settings[StrengthIn] / 10.0 * Gravity * (1 + 0.25 * (resistance - 1));
                _phaseLength = StrokeMm / Math.Max(300.0, 1100.0 - 100.0 * resistance);
            }
            else if (phase == Phase.Out)
            {
                _peakForceN = _settings[StrengthOut] / 10.0 * Gravity;
                _phaseLength = StrokeMm / (200.0 + 150.0 * eccSpeed);
            }
            else
            {
                _phaseLength = RestSeconds;
            }
        }

        private void ReportMode(int mode)
        {
            if (mode != _reportedMode)
            {
                Log($"reports mode {mode}");
            }
            _reportedMode = mode;
        }

        private void LogEdge(int rising, int falling, int mask, string onText, string offText)
        {
            if ((rising & mask) != 0)
            {
                Log(onText);
            }
            if ((falling & mask) != 0)
            {
                Log(offText);
            }
        }

        private void Log(string text)
        {
            Program.Log($"{_name} {text}");
        }
    }
}
