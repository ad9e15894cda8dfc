/*
 * Runs a TCP client for a two-motor power unit. A communication thread keeps the connection alive
 * and reads fixed 148-byte frames. From each frame it updates alarm, status, calibration and
 * button state, and about every 100 ms it sends the whole 140-byte outgoing command image. A
 * second thread takes queued frames, splits them per motor, and turns changes in sample type and
 * index into pull start, pull end, eccentric start and training-data events. Public Set_ methods
 * only change fields of the shared outgoing message, which the next periodic write carries to the
 * unit. Start must run first; Stop ends both threads, drops all subscribers and closes the socket.
 * Every event is raised through the WPF dispatcher.
 */
using System.Linq.Expressions;
using System.Net.Sockets;
using ZenreVex.DorraVio.Tool;
using ZenreVex.Core.Model;
using ZenreVex.Core.Interfaces;
using ZenreVex.Core.MotorModel;
using Newtonsoft.Json;
using System.Windows;
using ZenreVex.Core.Tool;

namespace ZenreVex.DorraVio.MotorModel
{
    /// <summary>
    /// Holds both motors' state in paired fields (suffix 1/2 or Motor1/Motor2). Every per-motor
    /// method picks a side from an Enum_Motor_Index_Flag.
    /// </summary>
    public class HC_PowerUnit : IPowerUnit
    {
        /// <summary>
        /// Start of the enter-training timeout window. UpdateCalibStatus keeps it at "now" until
        /// the motor is in EnterTraining, so the elapsed time counts from the last frame before
        /// that state.
        /// </summary>
        private DateTime motor1EnterTimeoutDT = DateTime.Now;
        private DateTime motor2EnterTimeoutDT = DateTime.Now;
        /// <summary>
        /// Start of the exit-training timeout window. UpdateMotorStatus refreshes it while the
        /// motor is Training, so the elapsed time counts from the last Training frame.
        /// </summary>
        private DateTime motor1ExitTimeoutDT = DateTime.Now;
        private DateTime motor2ExitTimeoutDT = DateTime.Now;
        /// <summary>
        /// Position in the five-step auto-calibration handshake run by GoTrainingMotorStatusChange:
        /// 0 is idle and 5 means waiting to go home. UpdateCalibStatus and ResetCalibVar set it
        /// back to 0.
        /// </summary>
        private int step1 = 0;
        private int step2 = 0;
        /// <summary>
        /// Last calibration status published for each motor. SendCalibMessage compares against it
        /// so that an unchanged status is not published again.
        /// </summary>
        private Enum_Calib_Status calibStatus1;
        private Enum_Calib_Status calibStatus2;
        private bool calibFinished1 = false;
        private bool calibFinished2 = false;
        /// <summary>
        /// Message of the last exception logged by MainCommunication. An error that repeats on
        /// every pass is written to the log only once.
        /// </summary>
        private string _lastError = string.Empty;
        /// <summary>
        /// Set once a motor enters EnterTraining and cleared on success, timeout or reset. The
        /// enter-timeout comparison in UpdateCalibStatus only runs while this is true.
        /// </summary>
        private bool motor1EnterTimeoutChecking = false;
        private bool motor2EnterTimeoutChecking = false;
        /// <summary>
        /// Exit-timeout arming flags, handled the same way as the enter flags but in
        /// UpdateMotorStatus.
        /// </summary>
        private bool motor1ExitTimeoutChecking = false;
        private bool motor2ExitTimeoutChecking = false;
        /// <summary>
        /// Frame sizes in bytes. ReadData waits for a whole 148-byte frame, and WriteData always
        /// sends 140 bytes.
        /// </summary>
        private const int _readLength = 148;
        private const int _writeLength = 140;
        /// <summary>
        /// Loop condition for both worker threads. Stop clears it, and each loop exits at its next
        /// check.
        /// </summary>
        private bool _start = true;
        /// <summary>
        /// Last connection event published (connect or disconnect). SendConnectionMessage uses it
        /// so that each change is reported once.
        /// </summary>
        private Enum_Motor_Event_Type _lastConnectEvent;
        /// <summary>
        /// Replaced by a new instance on every reconnect in Reset, because Disconnect disposes the
        /// old one.
        /// </summary>
        private TcpClient _tcpClient = new TcpClient();
        /// <summary>
        /// Stays unset until Reset succeeds. CanRead and WriteData check it for null before use.
        /// </summary>
        private NetworkStream _stream = null!;
        private object _writeObject = new object();
        private object _readObject = new object();
        /// <summary>
        /// The raw JSON passed to Start, kept as given. Only ipAddr and port are taken from it.
        /// </summary>
        private string configString = string.Empty;
        private string ipAddr = string.Empty;
        private int port;

        private Enum_Rt_Data_Type prevDataType1; // Type of data sent last time
        private Enum_Rt_Data_Type prevDataType2; // Type of data sent last time
        /// <summary>
        /// Compared with the next sample's Co. A higher Co means a new sample index has started,
        /// which the pull start and end rules in MotorTrainingDataRecv depend on.
        /// </summary>
        private int prevDataIndex1;              // Data index sent last time
        private int prevDataIndex2;              // Data index sent last time
        /// <summary>
        /// Armed by a Con sample and consumed by the next Ecc sample, so that EccStarted fires once
        /// per pull.
        /// </summary>
        private bool risingCheck1 = false;
        private bool risingCheck2 = false;

        /// <summary>
        /// Training state as this class tracks it: StandBy, EnterTraining, Training or ExitTraiing.
        /// The setters and frame handling change it, and it decides which timeout timers run.
        /// </summary>
        private Enum_Motor_Status _motor1Status = Enum_Motor_Status.StandBy;
        private Enum_Motor_Status _motor2Status = Enum_Motor_Status.StandBy;

        /// <summary>
        /// Latest received frame. ReadData replaces it with a new object on each read, and
        /// UpdateCalibStatus and UpdateControlFlag read bits from it.
        /// </summary>
        private HC_In_Message _motorInMessage = new HC_In_Message();
        /// <summary>
        /// The single outgoing command image. The Set_ methods and the frame handlers change its
        /// fields, and WriteData sends it whole about every 100 ms while data is arriving.
        /// </summary>
        private HC_Out_Message _motorOutMessage = new HC_Out_Message();
        /// <summary>
        /// Alarm bitmask last published. UpdateAlarmInfo raises an event only when a new frame
        /// produces a different mask.
        /// </summary>
        private uint _motorAlarm;
        /// <summary>
        /// Hands frames from the communication thread to the processing thread. Both sides lock on
        /// the queue itself, and it has no size limit.
        /// </summary>
        private Queue<HC_In_Message> _inMessageQueue = new Queue<HC_In_Message>();
        private Thread ProcessInDataThread = null!;
        private Thread MainCommunicationThread = null!;

        // Control Rising Edge Detetect
        int motor1TimeOut;
        /// <summary>
        /// Timeout in milliseconds for each motor's enter and exit checks. UpdateTimeOutData runs
        /// last for each frame, so the checks earlier in the same frame use the value set by the
        /// previous frame.
        /// </summary>
        int motor2TimeOut;
        /// <summary>
        /// Bits of each motor's control word that changed on this frame, as returned by TrigCheck.
        /// The Prev fields below hold the word seen on the previous frame and are updated through
        /// ref.
        /// </summary>
        private uint Motor1ControlRTrigFlag;
        private uint Motor2ControlRTrigFlag;
        private uint Motor1ControlFTrigFlag;
        private uint Motor2ControlFTrigFlag;
        private uint Motor1ControlRTrigPrevFlag;
        private uint Motor1ControlFTrigPrevFlag;
        private uint Motor2ControlRTrigPrevFlag;
        private uint Motor2ControlFTrigPrevFlag;

        /// <summary>
        /// Each button has separate previous states for rising and falling detection, so each
        /// detector only tracks the calls made to it. Calling only the RTrig method leaves the
        /// FTrig state unchanged.
        /// </summary>
        private bool _BtnSpeedAdd_PreviousState_RTrig;
        private bool _BtnSpeedAdd_PreviousState_FTrig;
        private bool _BtnSpeedReduce_PreviousState_RTrig;
        private bool _BtnSpeedReduce_PreviousState_FTrig;
        private bool _BtnStrengthAdd_PreviousState_RTrig;
        private bool _BtnStrengthAdd_PreviousState_FTrig;
        private bool _BtnStrengthReduce_PreviousState_RTrig;
        private bool _BtnStrengthReduce_PreviousState_FTrig;
        private bool _BtnPullEnable_PreviousState_RTrig;
        private bool _BtnPullEnable_PreviousState_FTrig;

        /// <summary>
        /// Motor Event Handler
        /// </summary>
        public event EventHandler<MotorControlEvent>? MotorControlEventHandler;
        /// <summary>
        /// Raised for every non-Standby real-time sample of either motor, carrying that motor's
        /// RtReadData.
        /// </summary>
        public event EventHandler<MotorTrainingDataEvent>? MotorTrainingDataEventHandler;
        /// <summary>
        /// Raised for each frame in which a motor reports neither its bIn nor its bOut bit,
        /// carrying its real and con positions.
        /// </summary>
        public event EventHandler<MotorActPosEvent>? MotorActPosEventHandler;
        /// <summary>
        /// Raised when the combined alarm mask changes, including a change back to zero, always
        /// with MotorId All.
        /// </summary>
        public event EventHandler<MotorAlarmEvent>? MotorAlarmEventHandler;

        /// <summary>
        /// Common path for control events. With no subscribers nothing is logged or sent. Otherwise
        /// the event is logged and handed to the UI dispatcher.
        /// </summary>
        private void PublishControlMessage(MotorControlEvent message)
        {
            if (MotorControlEventHandler == null)
                return;
            // Only AutoCalib events append their calibration status to the log line, for example
            // ", CalibStatus:Calib_Con_Finished". Other types add nothing.
            var tempStr = message.type == Enum_Motor_Event_Type.AutoCalib ? ", CalibStatus:" : "";
            var tempStr2 = message.type == Enum_Motor_Event_Type.AutoCalib ? message.CalibStatus.ToString() : "";

            LogHelper.Debug($"MotorControl Message: MotorID:{message.MotorId}, " +
                $"MessgeType:{message.type}{tempStr}{tempStr2}");
            // Dispatcher.Invoke is synchronous, so the calling worker thread waits until the UI
            // thread has run every handler. A slow handler delays frame handling. The handler is
            // read again inside the lambda because Stop may have removed it in the meantime.
            Application.Current.Dispatcher.Invoke(() => MotorControlEventHandler?.Invoke(this, message));
        }

        /// <summary>
        /// Logs each sample at Trace level and dispatches it synchronously to the UI thread, like
        /// PublishControlMessage.
        /// </summary>
        private void PublishTrainingDataMessage(MotorTrainingDataEvent message)
        {
            if (MotorTrainingDataEventHandler == null)
                return;
            LogHelper.Trace($"MotorID:{message.MotorId} ," + Environment.NewLine + $"{message.TrainingData}");
            Application.Current.Dispatcher.Invoke(() => MotorTrainingDataEventHandler?.Invoke(this, message));
        }

        /// <summary>
        /// Logs both positions and dispatches synchronously, like the other publish methods.
        /// </summary>
        private void PublishActPosMessage(MotorActPosEvent message)
        {
            if (MotorActPosEventHandler == null)
                return;
            LogHelper.Trace($"MotorID:{message.MotorId} ," + Environment.NewLine +
                $"CONPOS:{message.ConPos} MotorPos:{message.MotorPos}");
            Application.Current.Dispatcher.Invoke(() => MotorActPosEventHandler?.Invoke(this, message));
        }

        /// <summary>
        /// Logs the mask cast to Enum_Motor_Alarm and dispatches synchronously.
        /// </summary>
        private void PublishAlarmMessage(MotorAlarmEvent message)
        {
            if (MotorAlarmEventHandler == null)
                return;

            LogHelper.Debug($"MotorID:{message.MotorId}," +
            $"ALARMINFO:{((Enum_Motor_Alarm)message.ErrorCode).ToString()}");
            Application.Current.Dispatcher.Invoke(() => MotorAlarmEventHandler?.Invoke(this, message));
        }

        // Control Bit
        private void Motor1ControlTrigDetect(uint currentFlag)
        {
            // Both edge masks are computed from the same current word, and each detector keeps its
            // own previous value.
            Motor1ControlRTrigFlag = TrigCheck.DetectRTrigFlag(currentFlag, ref this.Motor1ControlRTrigPrevFlag);
            Motor1ControlFTrigFlag = TrigCheck.DetectFTrigFlag(currentFlag, ref this.Motor1ControlFTrigPrevFlag);
        }

        /// <summary>
        /// The same edge detection for the second motor's control word, with its own previous-value
        /// fields.
        /// </summary>
        private void Motor2ControlTrigDetect(uint currentFlag)
        {
            Motor2ControlRTrigFlag = TrigCheck.DetectRTrigFlag(currentFlag, ref this.Motor2ControlRTrigPrevFlag);
            Motor2ControlFTrigFlag = TrigCheck.DetectFTrigFlag(currentFlag, ref this.Motor2ControlFTrigPrevFlag);
        }

        /// <summary>
        /// Returns true only when the state goes from false to true between calls. For the inputs
        /// false, true, true it returns false, true, false. Each call is logged at Debug level.
        /// </summary>
        public bool BtnSpeedAdd_Detect_RTrig(bool currentState)
        {
            bool isRisingEdge = false;

            if (currentState && !_BtnSpeedAdd_PreviousState_RTrig)
                isRisingEdge = true;

            LogHelper.Debug($"curr:{currentState},last:{_BtnSpeedAdd_PreviousState_RTrig},isRisingEdge:{isRisingEdge}");
            _BtnSpeedAdd_PreviousState_RTrig = currentState;

            return isRisingEdge;
        }

        /// <summary>
        /// Returns true on a falling edge, when the button goes from pressed to released.
        /// </summary>
        public bool BtnSpeedAdd_Detect_FTrig(bool currentState)
        {
            // Reports a true-to-false change. For the inputs true, true, false it returns false,
            // false, true, and the first call compares against the field's initial false.
            bool isFallingEdge = false;

            if (!currentState && _BtnSpeedAdd_PreviousState_FTrig)
                isFallingEdge = true;

            _BtnSpeedAdd_PreviousState_FTrig = currentState;

            return isFallingEdge;
        }

        /// <summary>
        /// Rising-edge detector for the speed-reduce button, using the same rule as
        /// BtnSpeedAdd_Detect_RTrig but without logging.
        /// </summary>
        public bool BtnSpeedReduce_Detect_RTrig(bool currentState)
        {
            bool isRisingEdge = false;

            if (currentState && !_BtnSpeedReduce_PreviousState_RTrig)
                isRisingEdge = true;

            _BtnSpeedReduce_PreviousState_RTrig = currentState;

            return isRisingEdge;
        }

        /// <summary>
        /// Falling-edge detector for the speed-reduce button, with its own previous state.
        /// </summary>
        public bool BtnSpeedReduce_Detect_FTrig(bool currentState)
        {
            bool isFallingEdge = false;

            if (!currentState && _BtnSpeedReduce_PreviousState_FTrig)
                isFallingEdge = true;

            _BtnSpeedReduce_PreviousState_FTrig = currentState;

            return isFallingEdge;
        }

        /// <summary>
        /// Rising-edge detector for the strength-add button.
        /// </summary>
        public bool BtnStrengthAdd_Detect_RTrig(bool currentState)
        {
            bool isRisingEdge = false;

            if (currentState && !_BtnStrengthAdd_PreviousState_RTrig)
                isRisingEdge = true;

            _BtnStrengthAdd_PreviousState_RTrig = currentState;

            return isRisingEdge;
        }

        /// <summary>
        /// Falling-edge detector for the strength-add button.
        /// </summary>
        public bool BtnStrengthAdd_Detect_FTrig(bool currentState)
        {
            bool isFallingEdge = false;

            if (!currentState && _BtnStrengthAdd_PreviousState_FTrig)
                isFallingEdge = true;

            _BtnStrengthAdd_PreviousState_FTrig = currentState;

            return isFallingEdge;
        }

        /// <summary>
        /// Rising-edge detector for the strength-reduce button.
        /// </summary>
        public bool BtnStrengthReduce_Detect_RTrig(bool currentState)
        {
            bool isRisingEdge = false;

            if (currentState && !_BtnStrengthReduce_PreviousState_RTrig)
                isRisingEdge = true;

            _BtnStrengthReduce_PreviousState_RTrig = currentState;

            return isRisingEdge;
        }

        /// <summary>
        /// Falling-edge detector for the strength-reduce button.
        /// </summary>
        public bool BtnStrengthReduce_Detect_FTrig(bool currentState)
        {
            bool isFallingEdge = false;

            if (!currentState && _BtnStrengthReduce_PreviousState_FTrig)
                isFallingEdge = true;

            _BtnStrengthReduce_PreviousState_FTrig = currentState;

            return isFallingEdge;
        }

        /// <summary>
        /// Rising-edge detector for the pull-enable button.
        /// </summary>
        public bool BtnPullEnable_Detect_RTrig(bool currentState)
        {
            bool isRisingEdge = false;

            if (currentState && !_BtnPullEnable_PreviousState_RTrig)
                isRisingEdge = true;

            _BtnPullEnable_PreviousState_RTrig = currentState;

            return isRisingEdge;
        }

        /// <summary>
        /// Falling-edge detector for the pull-enable button.
        /// </summary>
        public bool BtnPullEnable_Detect_FTrig(bool currentState)
        {
            bool isFallingEdge = false;

            if (!currentState && _BtnPullEnable_PreviousState_FTrig)
                isFallingEdge = true;

            _BtnPullEnable_PreviousState_FTrig = currentState;

            return isFallingEdge;
        }

        /// <summary>
        /// Stores the configuration and starts both worker threads. The socket is not opened here:
        /// MainCommunication makes the first connection attempt in its loop.
        /// </summary>
        public void Start(string param)
        {
            configString = param;
            // Let hands the parsed address and port to the callback, which stores them for Reset
            // to use on every reconnect.
            JsonConvert.DeserializeObject<IpConfig>(param).Let((ip, _port) =>
            {
                ipAddr = ip;
                port = _port;
            });

            // Both threads run until _start is cleared. ProcessInData only works on frames that
            // MainCommunication has queued.
            ProcessInDataThread = new Thread(ProcessInData);
            MainCommunicationThread = new Thread(MainCommunication);

            ProcessInDataThread.Start();
            MainCommunicationThread.Start();
        }

        /// <summary>
        /// Shutdown order: stop the loops, detach every subscriber, wait for both threads, then
        /// close the socket. Handlers are removed before the joins, so any publish made while the
        /// threads wind down finds no subscribers and returns early.
        /// </summary>
        public void Stop()
        {
            _start = false;
            // Gives both loops time to see the cleared flag before they are interrupted.
            Thread.Sleep(100);

            //关闭所有的事件委托打入的线程
            if (this.MotorControlEventHandler != null)
            {
                // GetInvocationList returns an array copy, so removing handlers inside the loop
                // does not disturb the iteration.
                foreach (EventHandler<MotorControlEvent> handler in this.MotorControlEventHandler.GetInvocationList())
                {
                    this.MotorControlEventHandler -= handler;
                }
            }
            //关闭所有的事件委托打入的线程
            if (MotorTrainingDataEventHandler != null)
            {
                foreach (EventHandler<MotorTrainingDataEvent> handler in this.MotorTrainingDataEventHandler.GetInvocationList())
                {
                    this.MotorTrainingDataEventHandler -= handler;
                }
            }
            //关闭所有的事件委托打入的线程
            if (MotorActPosEventHandler != null)
            {
                foreach (EventHandler<MotorActPosEvent> handler in this.MotorActPosEventHandler.GetInvocationList())
                {
                    this.MotorActPosEventHandler -= handler;
                }
            }
            //关闭所有的事件委托打入的线程
            if (MotorAlarmEventHandler != null)
            {
                foreach (EventHandler<MotorAlarmEvent> handler in this.MotorAlarmEventHandler.GetInvocationList())
                {
                    this.MotorAlarmEventHandler -= handler;
                }
            }

            // Interrupt wakes a thread blocked in Sleep with ThreadInterruptedException. Both
            // loops catch it, find _start false and leave, and Join then waits for them.
            if (ProcessInDataThread != null && ProcessInDataThread.IsAlive)
            {
                ProcessInDataThread.Interrupt();
                ProcessInDataThread.Join();
            }
            if (MainCommunicationThread != null && MainCommunicationThread.IsAlive)
            {
                MainCommunicationThread.Interrupt();
                MainCommunicationThread.Join();
            }
            // Both threads have ended, so the connection to the unit can be closed.
            Disconnect();
        }

        /// <summary>
        /// Closes the socket and disposes the client. It runs before each reconnect and at Stop. A
        /// failure is only logged, with the stack trace.
        /// </summary>
        private void Disconnect()
        {
            try
            {
                _tcpClient.Client.Close();
                _tcpClient.Dispose();
            }
            catch (Exception exception)
            {
                LogHelper.Error("DisconnectPlc Error:" + exception.StackTrace);
            }
        }

        /// <summary>
        /// Builds a new client because the old one was disposed, then connects with 5-second send
        /// and receive timeouts. It returns false instead of throwing, so the caller can wait and
        /// retry. Disposed and invalid-operation failures are not logged.
        /// </summary>
        private bool Reset()
        {
            try
            {
                _tcpClient = new TcpClient();
                _tcpClient.ReceiveTimeout = 5000;
                _tcpClient.SendTimeout = 5000;
                _tcpClient.Connect(ipAddr, port);
                _stream = _tcpClient.GetStream();
                return true;
            }
            catch (ObjectDisposedException)
            {
                return false;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
            catch (Exception exception)
            {
                LogHelper.Error("Reset Error:" + exception.Message);
                return false;
            }

        }

        /// <summary>
        /// Poll with 1000 microseconds and SelectRead reports readable both when data is waiting
        /// and when the peer has closed. Readable with zero bytes available therefore means closed.
        /// The connection counts as online when that case does not hold and Connected is true.
        /// </summary>
        private bool IsOnline() => (_tcpClient.Client.Poll(1000, SelectMode.SelectRead) && _tcpClient.Client.Available == 0) == false && _tcpClient.Client.Connected;
        /// <summary>
        /// True only after Reset has produced a stream and at least one byte is waiting. A partial
        /// frame counts.
        /// </summary>
        private bool CanRead
        {
            get
            {
                if (_stream != null && _stream.DataAvailable)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// <para>Establish a PLC connection process </para> 
        /// <para> Reconnect when offline or when no data has arrived for 4000ms</para>
        /// </summary>
        private void MainCommunication()
        {
            // lastTestDataIn drives the 4000 ms silence timeout, and lastTestDataOut spaces the
            // writes at least 100 ms apart.
            DateTime lastTestDataIn = DateTime.Now;
            DateTime lastTestDataOut = DateTime.Now;
            // True once data has been seen since the last reconnect. It enables periodic writes
            // and selects the short 2 ms polling sleep.
            bool connectedFlag = false;
            while (_start)
            {
                try
                {
                    // These two values are only used for the console line. The condition below
                    // evaluates both checks again.
                    var isOnline = IsOnline();
                    var isTimeOut = ToolClass.TimeDiff(lastTestDataIn) > 4000;
                    if (!IsOnline() || ToolClass.TimeDiff(lastTestDataIn) > 4000)
                    {
                        // Resetting the timer gives a fresh connection 4000 ms to deliver data.
                        // For example, a connect that succeeds but never receives anything is torn
                        // down and retried about every 4 seconds.
                        lastTestDataIn = DateTime.Now;
                        connectedFlag = false;

                        Console.WriteLine($"isonline:{isOnline},isTimeOut:{isTimeOut}");
                        // Published only when the state changes, so repeated failed reconnects
                        // produce a single Motor_Disconnect.
                        SendConnectionMessage(Enum_Motor_Event_Type.Motor_Disconnect, ref _lastConnectEvent);

                        Disconnect();
                        // After a failed connect the loop waits one second and starts over. The
                        // next pass is offline again and retries.
                        if (!Reset())
                        {
                            Thread.Sleep(1000);
                            continue;
                        }
                    }

                    if (CanRead)
                    {
                        // Any waiting byte refreshes the silence timer, even when ReadData finds
                        // less than a whole frame and leaves readData unfilled.
                        connectedFlag = true;
                        lastTestDataIn = DateTime.Now;
                        ReadData(out var readData);
                        // Only frames starting with this header value are processed. Others still
                        // count as traffic but change no state.
                        if (readData.iD0_Header == 0x7F7F7F7F)
                        {
                            LogHelper.Trace(readData.ToString());
                            // Any valid frame after a disconnect publishes Motor_Connect once.
                            SendConnectionMessage(Enum_Motor_Event_Type.Motor_Connect, ref _lastConnectEvent);
                            UpdateMotorPosInfo(readData);
                            // Queues the same object the handlers below read. Because ReadData
                            // allocates a new message for each read, the next frame does not
                            // overwrite the queued one.
                            AddRealDataToQueue(readData);
                            UpdateAlarmInfo(readData);
                            // UpdateMotorStatus runs before UpdateCalibStatus, and
                            // UpdateTimeOutData runs last. Changes to the order would change which
                            // frame's timeout value and motor status each check sees.
                            UpdateMotorStatus(readData);
                            UpdateControlFlag(readData);
                            UpdateCalibStatus(readData);
                            UpdateTimeOutData(readData);

                        }

                    }

                    // Sends the whole command image at most about every 100 ms, and only after
                    // data has arrived since the last reconnect.
                    if (connectedFlag && ToolClass.TimeDiff(lastTestDataOut) > 100)
                    {
                        lastTestDataOut = DateTime.Now;
                        WriteData(out var writeData);
                    }

                    // Waits one second while there is no data, and polls every 2 ms once frames
                    // are flowing.
                    if (!connectedFlag)
                    {
                        Thread.Sleep(1000);
                    }
                    else
                    {
                        Thread.Sleep(2);
                    }
                }
                catch (ThreadInterruptedException exception)
                {
                    // An interrupt from Stop lands here. The loop then sees the cleared _start and
                    // ends.
                    LogHelper.Debug(exception);
                    LogHelper.Debug("PLC 数据连接线程终止！");
                }
                catch (Exception exception)
                {
                    // Logs only when the message text differs from the last logged one. For
                    // example, errors A, A, B, A produce three log entries. A short pause follows
                    // to avoid a busy loop.
                    if (_lastError != exception.Message)
                        LogHelper.Error(exception);
                    _lastError = exception.Message;
                    Thread.Sleep(200);
                }
            }

            LogHelper.Info("Plc Comunication Thread Stoped!");
        }

        /// <summary>
        /// Consumer loop: each pass takes at most one queued frame and then sleeps 5 ms. When the
        /// queue is empty it sleeps 5 ms and checks again.
        /// </summary>
        private void ProcessInData()
        {
            while (_start)
            {
                try
                {
                    var message = GetRealDataFromQueue();
                    if (message == null)
                    {
                        Thread.Sleep(5);
                        continue;
                    }

                    NewTrainingDataRecv(message);

                }
                catch (ThreadInterruptedException exception)
                {
                    // Handles the interrupt sent by Stop. The loop then sees the cleared _start
                    // and ends.
                    LogHelper.Debug(exception);
                    LogHelper.Debug("PLC 数据处理线程终止！");

                }
                Thread.Sleep(5);
            }
        }

        /// <summary>
        /// ToRealTimeData yields one entry per motor: index 0 goes to Motor1 and index 1 to Motor2,
        /// each with its own previous-sample fields.
        /// </summary>
        private void NewTrainingDataRecv(HC_In_Message data)
        {
            data.ToRealTimeData(out var trainingDatas);

            MotorTrainingDataRecv(Enum_Motor_Index_Flag.Motor1, trainingDatas[0], ref prevDataType1, ref prevDataIndex1, ref risingCheck1);
            MotorTrainingDataRecv(Enum_Motor_Index_Flag.Motor2, trainingDatas[1], ref prevDataType2, ref prevDataIndex2, ref risingCheck2);
        }

        /// <summary>
        /// TS is the sample type (Standby, Con, Ecc) and Co is its index. Comparing them with the
        /// previous sample detects pull boundaries. For example, previous Ecc at index 4 followed
        /// by Con at index 5 publishes OnePullFinished and then OnePullStarted. The previous values
        /// update on every sample, so a skipped sample can change which rule fires.
        /// </summary>
        private void MotorTrainingDataRecv(Enum_Motor_Index_Flag motorId, RtReadData rtData, ref Enum_Rt_Data_Type prevDataType, ref int prevDataIndex, ref bool risingCheck)
        {
            // One pull cycle is over, the stop signal is still valid, and the action area is very small, just stop the hardware directly.
            if (rtData.TS == Enum_Rt_Data_Type.Standby && prevDataType != Enum_Rt_Data_Type.Standby && rtData.Co > prevDataIndex)
            {
                // The sample is Standby, so nothing is published for it. The return also skips the
                // eccentric and start checks.
                OnePullEnd(motorId);

                prevDataType = rtData.TS;
                prevDataIndex = rtData.Co;
                return;
            }

            // The end of the last pull cycle is not a stop (meaning the packet was lost)
            if (prevDataType != Enum_Rt_Data_Type.Standby && rtData.TS != Enum_Rt_Data_Type.Ecc && rtData.Co > prevDataIndex)
            {
                // Example: previous Ecc at index 4, now Con at index 5. The pull ends here without
                // a Standby sample, and the start rule below then opens the next pull.
                OnePullEnd(motorId);
            }

            // Start Signal
            if ((rtData.TS == Enum_Rt_Data_Type.Con && prevDataType != Enum_Rt_Data_Type.Con && rtData.Co > prevDataIndex)
                || (rtData.TS == Enum_Rt_Data_Type.Con && prevDataType == Enum_Rt_Data_Type.Standby && rtData.Co == prevDataIndex))
            {
                // Fires when Con follows a different type with a higher index, or when Con follows
                // Standby at the same index. For example, Standby at 3 then Con at 3 starts a
                // pull.
                NewPullStart(motorId);
            }

            // risingCheck is armed by a Con sample and cleared here, so EccStarted fires
            // at most once per pull, on the first Ecc sample after a Con one.
            if (risingCheck && rtData.TS == Enum_Rt_Data_Type.Ecc) // Maximum eccentric force
            {
                risingCheck = false;
                EccRisingCheck(motorId);
            }

            if (rtData.TS == Enum_Rt_Data_Type.Con)
            {
                risingCheck = true;
            }

            prevDataType = rtData.TS;
            prevDataIndex = rtData.Co;
            // prevDataIndex keeps the raw index, but the published sample carries Co + 1. For
            // example, Co 4 is stored as 4 and published as 5.
            rtData.Co = rtData.Co + 1;

            // Standby samples only move the previous-sample state and are never published as
            // training data.
            if (rtData.TS != Enum_Rt_Data_Type.Standby)
                PublishTrainingDataMessage(new MotorTrainingDataEvent { MotorId = motorId, TrainingData = rtData });
        }

        /// <summary>
        /// Raised for the owning motor when the start rule in MotorTrainingDataRecv matches.
        /// </summary>
        private void NewPullStart(Enum_Motor_Index_Flag motorId)
        {
            PublishControlMessage(new MotorControlEvent { type = Enum_Motor_Event_Type.OnePullStarted, MotorId = motorId });
        }

        /// <summary>
        /// Raised both on a normal Standby end and when a new index arrives without an end.
        /// </summary>
        private void OnePullEnd(Enum_Motor_Index_Flag motorId)
        {
            PublishControlMessage(new MotorControlEvent { type = Enum_Motor_Event_Type.OnePullFinished, MotorId = motorId });
        }

        /// <summary>
        /// Raised on the first Ecc sample after a Con sample within a pull.
        /// </summary>
        private void EccRisingCheck(Enum_Motor_Index_Flag motorId)
        {
            PublishControlMessage(new MotorControlEvent { type = Enum_Motor_Event_Type.EccStarted, MotorId = motorId });
        }

        /// <summary>
        /// Called from the communication thread. The lock matches the one in GetRealDataFromQueue.
        /// </summary>
        private void AddRealDataToQueue(HC_In_Message message)
        {
            lock (_inMessageQueue)
            {
                _inMessageQueue.Enqueue(message);
            }
        }

        /// <summary>
        /// Returns the oldest frame, or null when the queue is empty, which ProcessInData treats as
        /// a signal to wait.
        /// </summary>
        private HC_In_Message? GetRealDataFromQueue()
        {
            lock (_inMessageQueue)
            {
                if (_inMessageQueue.Count > 0)
                {
                    return _inMessageQueue.Dequeue();
                }
                return null;
            }
        }

        //发送连接消息
        private void SendConnectionMessage(Enum_Motor_Event_Type NewEventType, ref Enum_Motor_Event_Type OldEventType)
        {
            // Suppresses repeats. The same type arriving again, such as Motor_Connect on every
            // frame, publishes nothing.
            if (NewEventType == OldEventType)
                return;
            // Connection events concern the whole unit, so they carry MotorId All.
            PublishControlMessage(new MotorControlEvent { type = NewEventType, MotorId = Enum_Motor_Index_Flag.All });
            OldEventType = NewEventType;
        }

        private void ReadData(out HC_In_Message readData)
        {
            // A fresh object for every call, so frames already queued are never changed. When
            // fewer than 148 bytes are waiting, the caller gets this empty object.
            _motorInMessage = new HC_In_Message();
            readData = _motorInMessage;
            byte[] bufferData = new byte[_readLength];

            // Exactly _readLength bytes are requested in one Read call, so each frame is assumed
            // to arrive as a single fixed-size block; one whole frame waiting is enough.
            if (_tcpClient != null && _stream != null && _tcpClient.Available >= _readLength)
            {
                _stream.Read(bufferData, 0, _readLength);
                readData.ReceiveFromPlcData(bufferData);
            }
        }

        /// <summary>
        /// Serializes the current command image to exactly 140 bytes and sends it under the write
        /// lock. A send failure propagates to MainCommunication's generic handler.
        /// </summary>
        private void WriteData(out HC_Out_Message data)
        {
            // The out parameter refers to the shared message object, not a snapshot of what was
            // sent.
            data = _motorOutMessage;

            if (_stream != null)
            {
                lock (_writeObject)
                {
                    _stream.Write(_motorOutMessage.GetWriteBytes(_writeLength), 0, _writeLength);
                }
            }
        }

        /// <summary>
        /// Builds one mask for the whole unit. A flag from either motor sets the shared bit. For
        /// example, an emergency stop on motor 2 alone sets the EmergencyStop bit, and a later
        /// frame with no flags publishes mask 0.
        /// </summary>
        private void UpdateAlarmInfo(HC_In_Message message)
        {
            uint tempErrorCode = 0;
            if (message.bEthercatCommunicationAbnormal || message.bEthercatCommunicationAbnormal2 ||
            message.bPlcDataException || message.bPlcDataException2)
            {
                MotorErrorCodeAnalyzer.SetErrorFlag(ref tempErrorCode, Enum_Motor_Alarm.Motor_Alarm_OffLine);
            }
            if (message.bStrengthBeyondLimit || message.bStrengthBeyondLimit2)
            {
                MotorErrorCodeAnalyzer.SetErrorFlag(ref tempErrorCode, Enum_Motor_Alarm.Motor_Alarm_OverStrength);
            }
            if (message.bRopeOverStroke || message.bRopeOverStroke2)
            {
                MotorErrorCodeAnalyzer.SetErrorFlag(ref tempErrorCode, Enum_Motor_Alarm.Motor_Alarm_OverStroke);
            }
            if (message.EmergencyStop || message.EmergencyStop2)
            {
                MotorErrorCodeAnalyzer.SetErrorFlag(ref tempErrorCode, Enum_Motor_Alarm.Motor_Alarm_EmergencyStop);
            }

            // Publishing only on change turns a steady alarm into a single event and still reports
            // when it clears.
            if (tempErrorCode != _motorAlarm)
            {
                LogHelper.Debug($"Motor Alarm Changed: {_motorAlarm} -> {tempErrorCode}");
                _motorAlarm = tempErrorCode;
                PublishAlarmMessage(new MotorAlarmEvent { MotorId = Enum_Motor_Index_Flag.All, ErrorCode = _motorAlarm });
            }
        }

        /// <summary>
        /// Reads only the outgoing auto-calibration flags, not the frame. The same value covers
        /// both the enter and the exit timeout of each motor.
        /// </summary>
        private void UpdateTimeOutData(HC_In_Message message)
        {
            //根据校准自动与手动，修改超时时间。
            motor1TimeOut = _motorOutMessage.bAutoCalibFlag ? 30000 : 6000;
            motor2TimeOut = _motorOutMessage.bAutoCalibFlag2 ? 30000 : 6000;
        }

        /// <summary>
        /// The exit timer keeps being refreshed while a motor is Training. After Set_ExitTraining
        /// changes it to ExitTraiing, the timer counts from the last frame in which it was
        /// Training.
        /// </summary>
        private void UpdateMotorStatus(HC_In_Message message)
        {

            // While a motor is Training, this keeps its exit timer at "now", so after
            // Set_ExitTraining the timer counts from the last Training frame.
            if (_motor1Status == Enum_Motor_Status.Training)
                motor1ExitTimeoutDT = DateTime.Now;

            if (_motor2Status == Enum_Motor_Status.Training)
                motor2ExitTimeoutDT = DateTime.Now;

            // Arms the exit check once Set_ExitTraining has set ExitTraiing. The check stays armed
            // until success or timeout.
            if (!motor1ExitTimeoutChecking && _motor1Status == Enum_Motor_Status.ExitTraiing)
                motor1ExitTimeoutChecking = true;

            //退出超时发出通知。
            if (motor1ExitTimeoutChecking && ToolClass.TimeDiff(motor1ExitTimeoutDT) > motor1TimeOut)
            {
                // On timeout the status goes back to Training, so the exit timer starts refreshing
                // again. The outgoing mode stays 100, and a new Set_ExitTraining is needed to
                // retry.
                PublishControlMessage(new MotorControlEvent { type = Enum_Motor_Event_Type.ExitTrainingModeTimeout, MotorId = Enum_Motor_Index_Flag.Motor1 });
                _motor1Status = Enum_Motor_Status.Training;
                this.motor1ExitTimeoutChecking = false;
            }

            if (!motor2ExitTimeoutChecking && _motor2Status == Enum_Motor_Status.ExitTraiing)
                motor2ExitTimeoutChecking = true;

            if (motor2ExitTimeoutChecking && ToolClass.TimeDiff(motor2ExitTimeoutDT) > motor2TimeOut)
            {
                PublishControlMessage(new MotorControlEvent { type = Enum_Motor_Event_Type.ExitTrainingModeTimeout, MotorId = Enum_Motor_Index_Flag.Motor2 });
                _motor2Status = Enum_Motor_Status.Training;
                this.motor2ExitTimeoutChecking = false;
            }

            //如果是退出状态，并且意味着训练完成，切换上电系统无训练状态, 
            if (_motor1Status == Enum_Motor_Status.ExitTraiing && message.iD9_TrainingMode == 100 && _motorOutMessage.iD12TrainingMode == 100)
            {
                // Success requires both the unit's reported mode and the command to be 100. For
                // example, a command of 100 while the unit still reports 1 keeps waiting.
                _motor1Status = Enum_Motor_Status.StandBy;
                PublishControlMessage(new MotorControlEvent { type = Enum_Motor_Event_Type.ExitTrainingModeSuccess, MotorId = Enum_Motor_Index_Flag.Motor1 });
                motor1ExitTimeoutChecking = false;
            }

            // Same exit-success rule for motor 2, using its own mode fields.
            if (_motor2Status == Enum_Motor_Status.ExitTraiing && message.iD25_TrainingMode == 100 && _motorOutMessage.iD25TrainingMode == 100)
            {
                _motor2Status = Enum_Motor_Status.StandBy;
                PublishControlMessage(new MotorControlEvent { type = Enum_Motor_Event_Type.ExitTrainingModeSuccess, MotorId = Enum_Motor_Index_Flag.Motor2 });
                motor2ExitTimeoutChecking = false;
            }
        }

        private void UpdateCalibStatus(HC_In_Message data)
        {
            //如果是等待训练状态，记录当前时间, 否则一直更新等待训练状态的时间
            // The enter timer runs from the last frame before a mode is commanded, whether the
            // motor was standing by or already training.
            if (_motor1Status != Enum_Motor_Status.EnterTraining)
                motor1EnterTimeoutDT = DateTime.Now;
            // Same enter-timer refresh for motor 2: the timer stays at "now" unless the motor is
            // in EnterTraining.
            if (_motor2Status != Enum_Motor_Status.EnterTraining)
                motor2EnterTimeoutDT = DateTime.Now;

            // Arms the enter check once the motor is in EnterTraining. The check stays armed until
            // success, timeout or reset.
            if (!motor1EnterTimeoutChecking && _motor1Status == Enum_Motor_Status.EnterTraining)
                motor1EnterTimeoutChecking = true;
            //超时发出通知。
            if (motor1EnterTimeoutChecking && ToolClass.TimeDiff(motor1EnterTimeoutDT) > motor1TimeOut)
            {
                //模式进入超时
                this.PublishControlMessage(new MotorControlEvent
                { type = Enum_Motor_Event_Type.EnterTrainingModeTimeout, MotorId = Enum_Motor_Index_Flag.Motor1, });

                //复位
                this.ResetCalibVar();
            }

            if (!motor2EnterTimeoutChecking && this._motor2Status == Enum_Motor_Status.EnterTraining)
                motor2EnterTimeoutChecking = true;

            // ResetCalibVar, called on a timeout of either motor, returns both motors to StandBy
            // with mode 100.
            if (motor2EnterTimeoutChecking && ToolClass.TimeDiff(motor2EnterTimeoutDT) > motor2TimeOut)
            {
                //模式进入超时
                this.PublishControlMessage(new MotorControlEvent
                { type = Enum_Motor_Event_Type.EnterTrainingModeTimeout, MotorId = Enum_Motor_Index_Flag.Motor2 });

                ResetCalibVar();
            }

            // Only commands from 1 to 99 count. "Set" means the unit reports a different mode, and
            // "Act" means it reports the commanded one. For example, command 1 with report 100 is
            // set, and command 1 with report 1 is act. Commands 0 and 100 are neither.
            var mode1_SetStatus = data.iD9_TrainingMode != _motorOutMessage.iD12TrainingMode && _motorOutMessage.iD12TrainingMode > 0 && _motorOutMessage.iD12TrainingMode < 100;
            var mode2_SetStatus = data.iD25_TrainingMode != _motorOutMessage.iD25TrainingMode && _motorOutMessage.iD25TrainingMode > 0 && _motorOutMessage.iD25TrainingMode < 100;
            var mode1_ActStatus = data.iD9_TrainingMode == _motorOutMessage.iD12TrainingMode && _motorOutMessage.iD12TrainingMode > 0 && _motorOutMessage.iD12TrainingMode < 100;
            var mode2_ActStatus = data.iD25_TrainingMode == _motorOutMessage.iD25TrainingMode && _motorOutMessage.iD25TrainingMode > 0 && _motorOutMessage.iD25TrainingMode < 100;


            // While the mode is being set, the motor stays EnterTraining and calibration advances
            // one step per frame. The bits are read from _motorInMessage, which ReadData has just
            // replaced with this same frame.
            if (mode1_SetStatus)
            {
                // Holding EnterTraining stops the enter-timer refresh above, so the timeout counts
                // while the unit has not switched.
                _motor1Status = Enum_Motor_Status.EnterTraining;

                GoTrainingMotorStatusChange
               (_motorInMessage.bSetStartIn, _motorInMessage.bSetStartOut, _motorInMessage.bSetStartInEnd, _motorInMessage.bSetStartOutEnd,
               ref step1, ref calibStatus1, Enum_Motor_Index_Flag.Motor1,
               _motorInMessage.iD20_RealPos, _motorInMessage.iD5_RealConPos,
               _motorOutMessage.bAutoCalibFlag, calibFinished1,
               (Enum_Motor_WorkMode)_motorOutMessage.iD12TrainingMode, (Enum_Motor_WorkMode)data.iD9_TrainingMode);
                //电机切换上电系统工作模式, 判断PLC下发的模式命令与当前执行的上电系统模式是否相同,来触发不同的校准逻辑
            }
            else if (mode1_ActStatus && _motor1Status == Enum_Motor_Status.EnterTraining)
            {
                // The unit has taken the mode. The calibration handshake resets, the finished
                // flags sent to the unit clear, and Calib_Finished and EnterTrainingModeSuccess
                // are published in that order.
                step1 = 0;
                _motor1Status = Enum_Motor_Status.Training;
                SetCalibConFlag(Enum_Motor_Index_Flag.Motor1, false, 0);
                SetCalibEccFlag(Enum_Motor_Index_Flag.Motor1, false, 0);
                PublishControlMessage(new MotorControlEvent
                { type = Enum_Motor_Event_Type.AutoCalib, MotorId = Enum_Motor_Index_Flag.Motor1, CalibStatus = Enum_Calib_Status.Calib_Finished });
                PublishControlMessage(new MotorControlEvent { type = Enum_Motor_Event_Type.EnterTrainingModeSuccess, MotorId = Enum_Motor_Index_Flag.Motor1 });

                motor1EnterTimeoutChecking = false;
            }


            if (mode2_SetStatus)
            {
                // Motor 2 follows the same enter-training path as motor 1, using its own fields.
                _motor2Status = Enum_Motor_Status.EnterTraining;

                GoTrainingMotorStatusChange
                (_motorInMessage.bSetStartIn2, _motorInMessage.bSetStartOut2, _motorInMessage.bSetStartInEnd2, _motorInMessage.bSetStartOutEnd2,
                 ref step2, ref calibStatus2, Enum_Motor_Index_Flag.Motor2,
                _motorInMessage.iD36_RealPos, _motorInMessage.iD21_RealConPos,
                _motorOutMessage.bAutoCalibFlag2, calibFinished2,
                (Enum_Motor_WorkMode)_motorOutMessage.iD25TrainingMode, (Enum_Motor_WorkMode)data.iD25_TrainingMode);
            }
            else if (mode2_ActStatus && _motor2Status == Enum_Motor_Status.EnterTraining)
            {
                // Same completion steps for motor 2.
                step2 = 0;
                _motor2Status = Enum_Motor_Status.Training;
                SetCalibConFlag(Enum_Motor_Index_Flag.Motor2, false, 0);
                SetCalibEccFlag(Enum_Motor_Index_Flag.Motor2, false, 0);
                PublishControlMessage(new MotorControlEvent
                { type = Enum_Motor_Event_Type.AutoCalib, MotorId = Enum_Motor_Index_Flag.Motor2, CalibStatus = Enum_Calib_Status.Calib_Finished });
                PublishControlMessage(new MotorControlEvent { type = Enum_Motor_Event_Type.EnterTrainingModeSuccess, MotorId = Enum_Motor_Index_Flag.Motor2 });

                motor2EnterTimeoutChecking = false;
            }
        }

        /// <summary>
        /// Clears the handshake and timeout state of both motors and commands mode 100 for both, so
        /// the next write asks the unit to leave any mode.
        /// </summary>
        private void ResetCalibVar()
        {
            step1 = 0;
            step2 = 0;
            _motorOutMessage.iD12TrainingMode = 100;
            _motorOutMessage.iD25TrainingMode = 100;
            motor1EnterTimeoutChecking = false;
            motor2EnterTimeoutChecking = false;
            _motor1Status = Enum_Motor_Status.StandBy;
            _motor2Status = Enum_Motor_Status.StandBy;
        }

        /// <summary>
        /// Advances one calibration step per call, using the four bits the unit reports. In manual
        /// mode it only reports Calib_NotStart. In auto mode the order is: step 0 with no bits
        /// publishes GoHome; In moves to 1; In+InEnd moves to 2 and records the position as the con
        /// start; Out moves to 3; Out+OutEnd moves to 4 and records the ecc start; all four move to
        /// 5.
        /// </summary>
        private void GoTrainingMotorStatusChange(bool bSetStartIn, bool bSetStartOut, bool bSetStartInEnd, bool bSetStartOutEnd, ref int step, ref Enum_Calib_Status calibStatus,
         Enum_Motor_Index_Flag motorId, int actMotorPos, int actConPos, bool calibFlag, bool calibFinished, Enum_Motor_WorkMode setMode, Enum_Motor_WorkMode actMode)
        {
            // Starting from the last published status means a call in which no step matches
            // publishes nothing new.
            Enum_Calib_Status tempStatus = calibStatus;

            if (calibFlag == false)
            {
                // This is only reached while the set status holds, so the two modes always differ
                // here. SendCalibMessage then publishes NotStart once.
                if (setMode != actMode)
                {
                    tempStatus = Enum_Calib_Status.Calib_NotStart;
                    SendCalibMessage(Enum_Motor_Event_Type.AutoCalib, motorId, tempStatus, ref calibStatus);
                }
                return;
            }

            // Reports GoHome while the unit shows no handshake bits at the start.
            if (!bSetStartIn && !bSetStartInEnd && !bSetStartOut && !bSetStartOutEnd && step == 0 && calibFlag)
            {
                tempStatus = Enum_Calib_Status.Calib_Start_GoHome;
                SendCalibMessage(Enum_Motor_Event_Type.AutoCalib, motorId, tempStatus, ref calibStatus);
            }

            //当校正命令位变位时
            if (bSetStartIn || bSetStartInEnd || bSetStartOut || bSetStartOutEnd || step == 5)
            {
                // Each branch requires the previous step, so the bits must arrive in order. A bit
                // that appears early leaves step unchanged.
                if (bSetStartIn && !bSetStartInEnd && step == 0)
                {
                    tempStatus = Enum_Calib_Status.Calib_Wait_Pull_Con;
                    calibFinished = false;
                    step = step + 1;
                }
                else if (bSetStartIn && bSetStartInEnd && step == 1)
                {
                    step = step + 1;
                    tempStatus = Enum_Calib_Status.Calib_Con_Finished;
                    // Writes the current motor position as the con start position and raises the
                    // finished flag sent to the unit.
                    SetCalibConFlag(motorId, true, actMotorPos);
                }
                else if (bSetStartOut && !bSetStartOutEnd && step == 2)
                {
                    step = step + 1;
                    tempStatus = Enum_Calib_Status.Calib_Wait_Pull_Ecc;
                }
                else if (bSetStartOut && bSetStartOutEnd && step == 3)
                {
                    step = step + 1;
                    tempStatus = Enum_Calib_Status.Calib_Ecc_Finished;
                    // Writes the current motor position as the ecc start position and raises the
                    // finished flag sent to the unit.
                    SetCalibEccFlag(motorId, true, actMotorPos);
                }
                else if (step == 4 && bSetStartIn && bSetStartInEnd && bSetStartOut && bSetStartOutEnd)
                {
                    step = step + 1;
                    tempStatus = Enum_Calib_Status.Calib_Wait_GoHome;
                }

                // Repeating the same status on later frames is suppressed inside SendCalibMessage.
                SendCalibMessage(Enum_Motor_Event_Type.AutoCalib, motorId, tempStatus, ref calibStatus);
            }
        }

        //发送状态更新消息
        private void SendCalibMessage(Enum_Motor_Event_Type eventType, Enum_Motor_Index_Flag motorId, Enum_Calib_Status newStatus, ref Enum_Calib_Status oldStatus)
        {
            // Publishing happens only when the status changes, and oldStatus (the motor's
            // calibStatus field) is updated afterwards.
            if (newStatus == oldStatus)
                return;
            PublishControlMessage(new MotorControlEvent { type = eventType, MotorId = motorId, CalibStatus = newStatus });
            oldStatus = newStatus;
        }

        /// <summary>
        /// Publishes each motor's positions for every frame in which it reports neither bIn nor
        /// bOut, which can be as often as frames arrive.
        /// </summary>
        private void UpdateMotorPosInfo(HC_In_Message message)
        {
            if (!message.bIn && !message.bOut)
            {
                PublishActPosMessage(new MotorActPosEvent { MotorId = Enum_Motor_Index_Flag.Motor1, MotorPos = message.iD20_RealPos, ConPos = message.iD5_RealConPos });
            }
            if (!message.bIn2 && !message.bOut2)
            {
                PublishActPosMessage(new MotorActPosEvent { MotorId = Enum_Motor_Index_Flag.Motor2, MotorPos = message.iD36_RealPos, ConPos = message.iD21_RealConPos });
            }
        }

        /// <summary>
        /// Handles the unit's acknowledgements and the physical buttons. A finished bit clears the
        /// matching request bit in the outgoing message, and control-word edges mirror button
        /// presses into outgoing bits.
        /// </summary>
        private void UpdateControlFlag(HC_In_Message message)
        {
            if (message.bSetOrigFinished)
            {
                // Ends the handshake started by Set_ConZero: the request stays true until the unit
                // reports it finished.
                ResetSetConZeroFlag(Enum_Motor_Index_Flag.Motor1);
            }

            if (message.bSetOrigFinished2)
            {
                ResetSetConZeroFlag(Enum_Motor_Index_Flag.Motor2);
            }

            // Ends the handshake started by Set_MotorZero in the same way.
            if (message.bSetMotorOrigFinished)
            {
                ResetSetMotorZeroFlag(Enum_Motor_Index_Flag.Motor1);
            }

            if (message.bSetMotorOrigFinished2)
            {
                ResetSetMotorZeroFlag(Enum_Motor_Index_Flag.Motor2);
            }

            //电机1控制
            this.Motor1ControlTrigDetect((uint)message.iD1_ControlWord);
            // Both control words are tracked every frame, but the button checks below read only
            // motor 1's edges.
            this.Motor2ControlTrigDetect((uint)message.iD2_ControlWord);

            //电机1运行速度增加
            if (TrigCheck.GetBit(Motor1ControlRTrigFlag, _motorInMessage.GetControlBitMask(Enum_Motor_Control_Bit_Type.SpeedAdd)))
            {
                PublishControlMessage(new MotorControlEvent { type = Enum_Motor_Event_Type.Btn_SpeedAdded, MotorId = Enum_Motor_Index_Flag.All });
                this.SpeedAddBit(true);
            }
            if (TrigCheck.GetBit(Motor1ControlFTrigFlag, _motorInMessage.GetControlBitMask(Enum_Motor_Control_Bit_Type.SpeedAdd)))
            {
                this.SpeedAddBit(false);
            }

            if (TrigCheck.GetBit(Motor1ControlRTrigFlag, _motorInMessage.GetControlBitMask(Enum_Motor_Control_Bit_Type.SpeedMinus)))
            {
                PublishControlMessage(new MotorControlEvent { type = Enum_Motor_Event_Type.Btn_SpeedReduced, MotorId = Enum_Motor_Index_Flag.All });
                this.SpeedMinusBit(true);
            }

            if (TrigCheck.GetBit(Motor1ControlFTrigFlag, _motorInMessage.GetControlBitMask(Enum_Motor_Control_Bit_Type.SpeedMinus)))
            {
                this.SpeedMinusBit(false);
            }

            //电机1强度增加
            if (TrigCheck.GetBit(Motor1ControlRTrigFlag, _motorInMessage.GetControlBitMask(Enum_Motor_Control_Bit_Type.StrengthAdd)))
            {
                PublishControlMessage(new MotorControlEvent { type = Enum_Motor_Event_Type.Btn_StrengthAdded, MotorId = Enum_Motor_Index_Flag.All });
                this.StrengthAddBit(true);
            }

            if (TrigCheck.GetBit(Motor1ControlFTrigFlag, _motorInMessage.GetControlBitMask(Enum_Motor_Control_Bit_Type.StrengthAdd)))
            {
                this.StrengthAddBit(false);
            }

            if (TrigCheck.GetBit(Motor1ControlRTrigFlag, _motorInMessage.GetControlBitMask(Enum_Motor_Control_Bit_Type.StrengthMinus)))
            {
                PublishControlMessage(new MotorControlEvent { type = Enum_Motor_Event_Type.Btn_StrengthReduced, MotorId = Enum_Motor_Index_Flag.All });
                this.StrengthMinusBit(true);
            }

            if (TrigCheck.GetBit(Motor1ControlFTrigFlag, _motorInMessage.GetControlBitMask(Enum_Motor_Control_Bit_Type.StrengthMinus)))
            {
                this.StrengthMinusBit(false);
            }

            // Pull enable is only published. No outgoing bit is changed.
            if (TrigCheck.GetBit(Motor1ControlRTrigFlag, _motorInMessage.GetControlBitMask(Enum_Motor_Control_Bit_Type.PullEnable)))
            {
                PublishControlMessage(new MotorControlEvent { type = Enum_Motor_Event_Type.Btn_PullEnable, MotorId = Enum_Motor_Index_Flag.All });

            }

            // The unit has finished a count reset, so the clear request set through
            // Set_GroupIndexClear is lowered.
            if (_motorInMessage.bSetCountPlanFinished)
            {
                Set_GroupIndexClear(Enum_Motor_Index_Flag.Motor1, false);//清除训练组号
            }

            if (_motorInMessage.bSetCountPlanFinished2)
            {
                Set_GroupIndexClear(Enum_Motor_Index_Flag.Motor2, false);//清除训练组号
            }
        }

        #region 设置属性

        /// <summary>
        /// Stores the product type as its integer value in the outgoing message.
        /// </summary>
        public void Set_Product(Enum_Product_Type type) => _motorOutMessage.iD5Product = (int)type;

        /// <summary>
        /// 设置是否自动校准
        /// </summary>
        /// <param name="flag">TRUE自动校准，FALSE手动校准</param>
        public void Set_Auto_Calib(Enum_Motor_Index_Flag MotorId, bool flag)
        {
            // Any id other than Motor1, All included, selects motor 2. The other per-motor setters
            // follow the same rule.
            if (MotorId == Enum_Motor_Index_Flag.Motor1)
                _motorOutMessage.bAutoCalibFlag = flag;
            else
                _motorOutMessage.bAutoCalibFlag2 = flag;
        }

        /// <summary>
        /// 设置起始位置
        /// </summary>
        public void Set_ConZero(Enum_Motor_Index_Flag MotorId)
        {
            // The request stays true until UpdateControlFlag sees the unit's finished bit.
            if (MotorId == Enum_Motor_Index_Flag.Motor1)
                _motorOutMessage.bSetOrig = true;
            else
                _motorOutMessage.bSetOrig2 = true;
        }

        /// <summary>
        /// 设置电机零点坐标
        /// </summary>
        public void Set_MotorZero(Enum_Motor_Index_Flag MotorId)
        {
            // The request stays true until UpdateControlFlag sees the unit's finished bit.
            if (MotorId == Enum_Motor_Index_Flag.Motor1)
                _motorOutMessage.bSetMotorOrig = true;
            else
                _motorOutMessage.bSetMotorOrig2 = true;
        }

        /// <summary>
        /// 设置起始位置
        /// </summary>
        /// <param name="StartPos"></param>
        public void Set_StartPos(Enum_Motor_Index_Flag MotorId, int StartPos)
        {
            // Calibration overwrites this value through SetCalibConFlag when the con step
            // finishes.
            if (MotorId == Enum_Motor_Index_Flag.Motor1)
                _motorOutMessage.iD13StartInPos = StartPos;
            else
                _motorOutMessage.iD26StartInPos = StartPos;
        }

        /// <summary>
        /// 设置准备开始训练, 电机启动压力控制模式运行起始位置
        /// </summary>
        /// <param name="mode">训练模式：0：初始化测试，1：向心，11：离心，12：重方标定</param>
        public void Set_Start_Training(Enum_Motor_Index_Flag MotorId, Enum_Motor_WorkMode mode)
        {
            // Clears both finished flags and sets the mode. Later frames that report a different
            // mode then enter EnterTraining and, when auto-calibration is on, the calibration
            // handshake. Modes 0 and 100 are not treated as a mode to enter.
            if (MotorId == Enum_Motor_Index_Flag.Motor1)
            {
                _motorOutMessage.bStartInEnd = false;
                _motorOutMessage.bStartOutEnd = false;
                _motorOutMessage.iD12TrainingMode = (int)mode;
            }
            else
            {
                _motorOutMessage.bStartInEnd2 = false;
                _motorOutMessage.bStartOutEnd2 = false;
                _motorOutMessage.iD25TrainingMode = (int)mode;
            }
        }

        /// <summary>
        /// 设置运行速度
        /// </summary>
        /// <param name="isCon">向心1， 离心0</param>
        /// <param name="speed"></param>
        public void Set_Speed(Enum_Motor_Index_Flag MotorId, bool isCon, double speed)
        {
            if (MotorId == Enum_Motor_Index_Flag.Motor1)
            {
                if (isCon)
                    _motorOutMessage.iD10SpeedIn = (int)(Math.Round(speed * 10, 0));//mm=>0.1mm
                else
                    _motorOutMessage.iD11SpeedOut = (int)(Math.Round(speed * 10, 0));//mm=>0.1mm
            }
            else
            {
                if (isCon)
                    _motorOutMessage.iD23SpeedIn = (int)(Math.Round(speed * 10, 0));//mm=>0.1mm
                else
                    _motorOutMessage.iD24SpeedOut = (int)(Math.Round(speed * 10, 0));//mm=>0.1mm
            }
        }

        /// <summary>
        /// 设置任务强度
        /// </summary>
        /// <param name="isCon">向心1， 离心0</param>
        /// <param name="strength"></param>
        public void Set_Strength(Enum_Motor_Index_Flag MotorId, bool isCon, double strength)
        {
            if (MotorId == Enum_Motor_Index_Flag.Motor1)
            {
                if (isCon)
                    _motorOutMessage.iD8StrengthIn = (int)(Math.Round(strength * 10, 0));//KG=>0.1KG
                else
                    _motorOutMessage.iD9StrengthOut = (int)(Math.Round(strength * 10, 0));//KG=>0.1KG
            }
            else
            {
                if (isCon)
                    _motorOutMessage.iD21StrengthIn = (int)(Math.Round(strength * 10, 0));//KG=>0.1KG
                else
                    _motorOutMessage.iD22StrengthOut = (int)(Math.Round(strength * 10, 0));//KG=>0.1KG
            }
        }

        /// <summary>
        /// 设置训练暂停
        /// </summary>
        /// <param name="pause">暂停开关</param>
        public void Set_Pause_Training(Enum_Motor_Index_Flag MotorId, bool pause)
        {
            // Pause is a plain flag in the command image, sent with the next write.
            if (MotorId == Enum_Motor_Index_Flag.Motor1)
                _motorOutMessage.bPause = pause;
            else
                _motorOutMessage.bPause2 = pause;
        }

        /// <summary>
        /// 设置退出训练模式
        /// </summary>
        public void Set_ExitTraining(Enum_Motor_Index_Flag motorId)
        {
            // Commands mode 100 and waits for the unit to confirm. UpdateMotorStatus then reports
            // success, or a timeout after the motor's timeout period.
            if (motorId == Enum_Motor_Index_Flag.Motor1)
            {
                _motorOutMessage.iD12TrainingMode = 100;//退出训练
                _motor1Status = Enum_Motor_Status.ExitTraiing;//等待下位机退出训练
            }
            else
            {
                _motorOutMessage.iD25TrainingMode = 100;//退出训练
                _motor2Status = Enum_Motor_Status.ExitTraiing;//等待下位机退出训练
            }
        }

        /// <summary>
        /// At most one of the three test bits is true. A value that matches none of the three
        /// clears all of them.
        /// </summary>
        public void Set_TestMode(Enum_Motor_Index_Flag MotorId, Enum_Test_Mode_Type testMode)
        {
            if (MotorId == Enum_Motor_Index_Flag.Motor1)
            {
                _motorOutMessage.bTestMode_Power = testMode == Enum_Test_Mode_Type.power;
                _motorOutMessage.bTestMode_Speed = testMode == Enum_Test_Mode_Type.speed;
                _motorOutMessage.bTestMode_Strength = testMode == Enum_Test_Mode_Type.strength;
            }
            else
            {
                _motorOutMessage.bTestMode_Power2 = testMode == Enum_Test_Mode_Type.power;
                _motorOutMessage.bTestMode_Speed2 = testMode == Enum_Test_Mode_Type.speed;
                _motorOutMessage.bTestMode_Strength2 = testMode == Enum_Test_Mode_Type.strength;
            }
        }

        /// <summary>
        /// 设置抗水阻等级
        /// </summary>
        /// <param name="level"></param>
        public void Set_WaterResistanceLevel(Enum_Motor_Index_Flag MotorId, int level)
        {
            // The level is stored without any range check.
            if (MotorId == Enum_Motor_Index_Flag.Motor1)
                _motorOutMessage.iD18ResistanceRatio = level;
            else
                _motorOutMessage.iD31ResistanceRatio = level;
        }

        /// <summary>
        /// 设置弹性值
        /// </summary>
        /// <param name="level"></param>
        public void Set_ElasticityLevel(Enum_Motor_Index_Flag MotorId, int level)
        {
            // The level is stored without any range check.
            if (MotorId == Enum_Motor_Index_Flag.Motor1)
                _motorOutMessage.iD17ElasticRatio = level;
            else
                _motorOutMessage.iD30ElasticRatio = level;
        }

        /// <summary>
        /// 设置离心速度
        /// </summary>
        /// <param name="level"></param>
        public void Set_EccSpeedLevel(Enum_Motor_Index_Flag MotorId, int level)
        {
            // The level is stored without any range check.
            if (MotorId == Enum_Motor_Index_Flag.Motor1)
                _motorOutMessage.iD19EccSpeedLevel = level;
            else
                _motorOutMessage.iD32EccSpeedLevel = level;
        }

        /// <summary>
        /// 设置上升沿，训练计数和组计数清零.
        /// </summary>
        /// <param name="isClear"></param>
        public void Set_GroupIndexClear(Enum_Motor_Index_Flag MotorId, bool isClear)
        {
            // A request already raised stays as it is; otherwise the motor's flag follows isClear.
            if (MotorId == Enum_Motor_Index_Flag.Motor1)
            {
                // Raises the per-motor reset request. UpdateControlFlag lowers it with isClear
                // false once the unit reports completion.
                if (isClear == true && _motorOutMessage.bResetCountPlan == true)
                {
                    return;
                }
                else
                {
                    _motorOutMessage.bResetCountPlan = isClear;
                }
            }
            else if (MotorId == Enum_Motor_Index_Flag.Motor2)
            {
                if (isClear == true && _motorOutMessage.bResetCountPlan2 == true)
                {
                    return;
                }
                else
                {
                    _motorOutMessage.bResetCountPlan2 = isClear;
                }
            }
            else
            {
                // Any other id, such as All, sets both motors' requests to the given value without
                // the early-return check.
                _motorOutMessage.bResetCountPlan = isClear;
                _motorOutMessage.bResetCountPlan2 = isClear;
            }
        }


        /// <summary>
        /// On finish it raises the flag sent to the unit and stores pos as the con start position.
        /// On clear it leaves the stored position in place.
        /// </summary>
        private void SetCalibConFlag(Enum_Motor_Index_Flag motorId, bool isFinished, int pos)
        {
            //设置向心完成标志与所接收位置为起始位置
            if (motorId == Enum_Motor_Index_Flag.Motor1)
                _motorOutMessage.bStartInEnd = isFinished;
            else
                _motorOutMessage.bStartInEnd2 = isFinished;
            if (isFinished)
            {
                this.Set_StartPos(motorId, pos);
            }
        }

        /// <summary>
        /// Same as SetCalibConFlag for the ecc side, storing pos as the ecc start position only
        /// when finished.
        /// </summary>
        private void SetCalibEccFlag(Enum_Motor_Index_Flag motorId, bool isFinished, int pos)
        {
            //设置离心完成标志与所接收位置为起始位置
            if (motorId == Enum_Motor_Index_Flag.Motor1)
            {
                _motorOutMessage.bStartOutEnd = isFinished;
                if (isFinished)
                    _motorOutMessage.iD14StartOutPos = pos;
            }
            else
            {
                _motorOutMessage.bStartOutEnd2 = isFinished;
                if (isFinished)
                    _motorOutMessage.iD27StartOutPos = pos;
            }
        }

        /// <summary>
        /// Lowers the con-zero request once the unit reports it finished.
        /// </summary>
        private void ResetSetConZeroFlag(Enum_Motor_Index_Flag motorId)
        {
            if (motorId == Enum_Motor_Index_Flag.Motor1)
                _motorOutMessage.bSetOrig = false;
            else
                _motorOutMessage.bSetOrig2 = false;
        }

        /// <summary>
        /// Lowers the motor-zero request once the unit reports it finished.
        /// </summary>
        private void ResetSetMotorZeroFlag(Enum_Motor_Index_Flag motorId)
        {
            if (motorId == Enum_Motor_Index_Flag.Motor1)
                _motorOutMessage.bSetMotorOrig = false;
            else
                _motorOutMessage.bSetMotorOrig2 = false;
        }

        //速度增加
        private void SpeedAddBit(bool value) => _motorOutMessage.bSpeedAdd = value;
        //强度增加
        private void StrengthAddBit(bool value) => _motorOutMessage.bStrengthAdd = value;
        //速度降低
        private void SpeedMinusBit(bool value) => _motorOutMessage.bSpeedMinus = value;
        //强度降低
        private void StrengthMinusBit(bool value) => _motorOutMessage.bStrengthMinus = value;

        #endregion
        #region 获取属性
        /// <summary>
        /// Reads the value held in the outgoing message, which may come from Set_StartPos or from
        /// calibration.
        /// </summary>
        public int Get_StartConPos(Enum_Motor_Index_Flag motorId) => (motorId == Enum_Motor_Index_Flag.Motor1 ? _motorOutMessage.iD13StartInPos : _motorOutMessage.iD26StartInPos);

        /// <summary>
        /// Returns the ecc start position last stored by calibration.
        /// </summary>
        public int Get_StartEccPos(Enum_Motor_Index_Flag motorId) => (motorId == Enum_Motor_Index_Flag.Motor1 ? _motorOutMessage.iD14StartOutPos : _motorOutMessage.iD27StartOutPos);

        /// <summary>
        /// Returns the flag as it will be sent, which also decides the 30000 or 6000 ms timeout.
        /// </summary>
        public bool Get_AutoCalibFlag(Enum_Motor_Index_Flag motorId) => (motorId == Enum_Motor_Index_Flag.Motor1 ? _motorOutMessage.bAutoCalibFlag : _motorOutMessage.bAutoCalibFlag2);
        #endregion
    }

}
