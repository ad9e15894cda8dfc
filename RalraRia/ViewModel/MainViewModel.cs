/*
 * Runs the main panel of the training machine: it keeps the current page and a stack of visited
 * page types, builds each page's view and view model by reflection from an EnumUcType value, and
 * hands every new view model the shared training data and power unit. Other view models reach this
 * class only through messenger messages, which can open a pop-up or notice or change the page.
 * Motor alarm events store an error code and its localized descriptions, and a one-second timer
 * beeps for as long as that code is nonzero. The constructor wires everything up, ViewLoad starts
 * the alarm timer and one update check, and StopSchedule halts the timer and the motor unit.
 */
using AutoUpdaterDotNET;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using ZenreVex.Core.DbModel;
using ZenreVex.Core.MotorModel;
using ZenreVex.Core.Tool;
using ZenreVex.DorraVio;
using ZenreVex.DorraVio.MotorModel;
using ZenreVex.DorraVio.MotorModel.DB;
using RalraRia.Messenger;
using RalraRia.Model;
using RalraRia.Model.Swim;
using NAudio.Wave;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using static ZenreVex.Core.MotorModel.MotorErrorCodeAnalyzer;

namespace RalraRia.ViewModel
{
    public partial class MainViewModel : Horizontal_ViewModelBase
    {
        /// <summary>
        /// The content host bound by the main view; ChangeUcView replaces it with each newly built
        /// page.
        /// </summary>
        [ObservableProperty]
        private UserControl userControl = new UserControl();

        [ObservableProperty]
        private bool isDialogOpen;

        [ObservableProperty]
        private string dialogMessage = string.Empty;

        [ObservableProperty]
        private bool isNoticeOpen;

        [ObservableProperty]
        private string noticeMessage = string.Empty;

        /// <summary>
        /// Shared with every page view model that ChangeUcView creates, so all pages read and write
        /// the same instance.
        /// </summary>
        [ObservableProperty]
        private TrainingDataModelBase trainingData;


        [ObservableProperty]
        private string mainTitle;

        /// <summary>
        /// Set at the start of ChangeUcView, before the page is built, so it changes even when
        /// building that page fails.
        /// </summary>
        [ObservableProperty]
        private EnumUcType currUserControl = EnumUcType.ModelSelectView;

        [ObservableProperty]
        private Geometry pathMainIcon;
        //错误代码和状态
        private uint ErrorCode;
        private bool ErrorChanged;

        //读写数据库相关
        DbContextBase dbContext;

        //自动升级相关
        private UpdateInfoEventArgs updateArgs;

        DispatcherTimer _timer;
        DispatcherTimer _NoticeTimer;

        DispatcherTimer _ErrorCheckTimer;

        [ObservableProperty]
        private DateTime currentTime = DateTime.Now;
        /// <summary>
        /// Replaced with a new list on each alarm rather than changed in place, so the generated
        /// property raises a change notification every time.
        /// </summary>
        [ObservableProperty]
        private List<string> listErrorDesc = new List<string>();
        private object _errorCheck = new object();
        /// <summary>
        /// CurrProduct supplies the namespace segment used when page type names are built, so it
        /// must be set before the first GoTargetView.
        /// </summary>
        private ProductInfo _productConfig;
        /// <summary>
        /// 页面类型切换时使用的栈
        /// </summary>
        private Stack<EnumUcType> _stackUcType;

        private HC_PowerUnit hc_PowerUnit;

        private string _configRegPath = "SOFTWARE\\BriraRo\\Horizontal";
        private string _baseConfigFilePath = "Assets\\PanelConfig\\{0}\\PanelConfig.json";
        private string _baseExecFilePath = AppDomain.CurrentDomain.BaseDirectory + "{0}";
        private string _baseViewObjectPath = "RalraRia.View.{0}.{1}";
        private string _baseViewModelObjectPath = "RalraRia.ViewModel.{0}.{1}";
        private string _baseCommonViewObjectPath = "RalraRia.View.{0}";
        private string _baseCommonViewModelObjectPath = "RalraRia.ViewModel.{0}";
        private ManualResetEvent mre = new ManualResetEvent(false);

        public MainViewModel()
        {

            try
            {
                // Must run first, because ChangeUcView passes TrainingData to every page,
                // including the first one built at the end of this constructor.
                InitTrainingData(EnumProductTable.Swim, string.Format(_baseConfigFilePath, EnumProductTable.Swim.ToString()));
                _stackUcType = new Stack<EnumUcType>();
                _productConfig = new ProductInfo()
                {
                    CurrProduct = EnumProductTable.Swim,
                    LangName = "zh-cn",
                    MaxHistoryLength = 120,
                    ProductConfigs = null,
                };

                #region 消息注册
                // Each handler below turns a message from a page view model into a call on this
                // class. Because the registration is weak, it ends when this instance is
                // collected.
                WeakReferenceMessenger.Default.Register<MainFormPopupMessage>(this, (r, m) =>
                {
                    AddShowPopUpMessage(m.Value ?? "");
                });
                WeakReferenceMessenger.Default.Register<GlobalNoticeMessage>(this, (r, m) =>
                {
                    AddShowGlobalNoticeMessage(m.Value ?? "");
                });
                WeakReferenceMessenger.Default.Register<ChangeViewMessage>(this, (r,m) => 
                {
                    GoTargetView(m.Value);
                });
                WeakReferenceMessenger.Default.Register<GoBackViewMessage>(this, (r, m) =>
                {
                    GoBackView(m.Value);
                });
                WeakReferenceMessenger.Default.Register<NoNeedGoBackJumpViewMessage>(this, (r, m) =>
                {
                    NoNeedGoBackJumpView(m.Value);
                });
                
                #endregion

                // Both auto-close timers fire once: their tick handlers hide the banner and stop
                // the timer, so a pop-up or notice stays up for about five seconds.
                _timer = new DispatcherTimer();
                _timer.Interval = TimeSpan.FromMilliseconds(5000);
                _timer.Tick += Timer_Tick;

                _NoticeTimer = new DispatcherTimer();
                _NoticeTimer.Interval = TimeSpan.FromMilliseconds(5000);
                _NoticeTimer.Tick += NoticeTimer_Tick;

                _ErrorCheckTimer = new DispatcherTimer();
                _ErrorCheckTimer.Interval = TimeSpan.FromMilliseconds(1000);
                _ErrorCheckTimer.Tick += _ErrorCheckTimer_Tick;

                // The database and the motor must exist before ApplySavedSettings, which reads one
                // and writes to the other.
                InitDbContext();
                InitMotor();

                
                ApplySavedSettings();
                GoTargetView(EnumUcType.ModelSelectView);
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
            }
        }

        /// <summary>
        /// Runs every second once ViewLoad starts it. It refreshes the clock and, while an alarm is
        /// set, plays both the system beep and the wav beep, so the two can overlap.
        /// </summary>
        private void _ErrorCheckTimer_Tick(object sender, EventArgs e)
        {
            CurrentTime = DateTime.Now;
            lock (_errorCheck)
            {
                if (ErrorCode > 0)
                {
                    PlaySystemSound();
                    PlaySound();
                }

            }
        }

        private void InitMotor()
        {
            // Connection settings for the power unit are read from a JSON file in the application
            // folder and passed unchanged to Start.
            string path = AppDomain.CurrentDomain.BaseDirectory + @"\Assets\DeviceConnection.json";
            string connectionJson = ToolClass.ReadStringFromFile(path);
            hc_PowerUnit = new HC_PowerUnit();
            // Both handlers are attached before Start, so events raised while the unit starts are
            // not missed.
            hc_PowerUnit.MotorControlEventHandler += Hc_ControlEventHandler;
            hc_PowerUnit.MotorAlarmEventHandler += Hc_PowerUnit_MotorAlarmEventHandler;
            hc_PowerUnit.Start(connectionJson);
        }

        /// <summary>
        /// Turns the alarm word into a list of alarm values, maps each one to a resource key, and
        /// looks that key up in the application resources to get display text. The lock keeps the
        /// timer from reading ErrorCode while it is being replaced.
        /// </summary>
        private void Hc_PowerUnit_MotorAlarmEventHandler(object sender, MotorAlarmEvent e)
        {
            lock (_errorCheck)
            {
                ErrorCode = e.ErrorCode;
                List<string> errorDesc = new List<string>();
                List<Enum_Motor_Alarm> alarms = AnalyzeErrorCode(ErrorCode, false);
                foreach (var item in alarms)
                {
                    errorDesc.Add((string)System.Windows.Application.Current.Resources[GetErrorDescription(item)]);
                }
                ListErrorDesc = errorDesc;
            }
        }

        /// <summary>
        /// Only Motor_Connect and Motor_Disconnect change DeviceOnline; all other event types are
        /// ignored.
        /// </summary>
        private void Hc_ControlEventHandler(object sender, MotorControlEvent e)
        {
            switch (e.type)
            {
                case Enum_Motor_Event_Type.Motor_Connect:
                    TrainingData.DeviceOnline = true;
                    break;
                case Enum_Motor_Event_Type.Motor_Disconnect:
                    TrainingData.DeviceOnline = false;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs when the main view has loaded. It starts the alarm timer and one update check.
        /// </summary>
        [RelayCommand]
        private void ViewLoad(Grid grid)
        {
            LogHelper.Debug("MainView Loaded");
            _ErrorCheckTimer.Start();
            ConfigureAutoUpdater();
        }
        /// <summary>
        /// Clearing updateArgs first means a failed check leaves nothing for SwUpdate to show.
        /// Engineering mode checks a separate update feed.
        /// </summary>
        private void ConfigureAutoUpdater()
        {
            updateArgs = null;
            if (!TrainingData.EngineeringMode)
            {
                AutoUpdater.Start("https://updates.example/WinPadApp/RalraRia/update.xml");
            }
            else
            {
                //工程模式排除服务器无文件，同时并不会弹窗，需手动触发弹窗
                AutoUpdater.Start("https://updates.example/WinPadApp/RalraRia_EngineeringMode/update.xml");
            }
            AutoUpdater.CheckForUpdateEvent += AutoUpdater_CheckForUpdateEvent;
        }
        /// <summary>
        /// Runs once per ConfigureAutoUpdater call, because it removes itself at the end. In normal
        /// mode it only records whether a new version exists and keeps the arguments, and the form
        /// opens later through SwUpdate. In engineering mode it opens the form right away. On error
        /// it changes nothing except the unsubscribe.
        /// </summary>
        private void AutoUpdater_CheckForUpdateEvent(UpdateInfoEventArgs args)
        {
            if (args.Error == null)
            {
                TrainingData.HaveNewVersion = args.IsUpdateAvailable;
                updateArgs = args;
                // 在检查更新时，不再弹出烦人的窗口，而是通过显示菜单栏的图片变色来提示用户有无新版本，在点击菜单栏的图片的时候再弹出更新界面
                if (TrainingData.EngineeringMode)
                {
                    AutoUpdater.ShowUpdateForm(updateArgs);
                }
            }
            AutoUpdater.CheckForUpdateEvent-=AutoUpdater_CheckForUpdateEvent;
        }

        private void InitDbContext()
        {
            dbContext = HC_DbContext.GetInstance();
        }
        private void ApplySavedSettings()
        {
            // Copies the saved start positions and auto-calibration flags of both motors into the
            // power unit. It therefore needs InitMotor to have run.
            var sysSetting = dbContext.GetSystemSettingsInfo();

            hc_PowerUnit.Set_StartPos(Enum_Motor_Index_Flag.Motor1, sysSetting.motor1_ConStartPos);
            hc_PowerUnit.Set_StartPos(Enum_Motor_Index_Flag.Motor2, sysSetting.motor2_ConStartPos);
            hc_PowerUnit.Set_Auto_Calib(Enum_Motor_Index_Flag.Motor1, sysSetting.motor1_AutoCalib);
            hc_PowerUnit.Set_Auto_Calib(Enum_Motor_Index_Flag.Motor2, sysSetting.motor2_AutoCalib);
        }
        private void InitTrainingData(EnumProductTable product, string configFilePath)
        {
            switch (product)
            {
                case EnumProductTable.Swim:
                    TrainingData = new Swim_TrainingDataModel(configFilePath);
                    break;

                default:
                    // Only the swim product is handled. Any other value throws, and the
                    // constructor logs the exception.
                    throw new Exception("产品配置信息错误");
            }            
        }
        #region UserControl管理
        private void PlaySound()
        {
            // A new reader and output device are made for each beep and released in
            // PlaybackStopped, so calls every second do not share a device.
            WaveFileReader reader = new WaveFileReader(AppDomain.CurrentDomain.BaseDirectory + "Assets\\music\\beep2.wav");
            WaveOut waveOut = new WaveOut();
            waveOut.PlaybackStopped += (s, a) =>
            {
                waveOut.Dispose();
                reader.Dispose();
            };
            waveOut.Init(reader);
            waveOut.Play();
        }
        private void PlaySystemSound()
        {
            System.Media.SystemSounds.Beep.Play();
        }
        /// <summary>
        /// Stops the beeping and the motor unit. The pop-up and notice timers keep running.
        /// </summary>
        public void StopSchedule()
        {
            _ErrorCheckTimer.Stop();
            hc_PowerUnit?.Stop();
        }
        /// <summary>
        /// 跳转页面时，将当前页压入栈中
        /// </summary>
        /// <param name="type"></param>
        private void NoNeedGoBackJumpView(EnumUcType type)
        {
            _prevCommonDataContext = _commonDataContext;
            _stackUcType.Pop();
            PushData(_stackUcType, type);
            ChangeUcView(type, false);
        }
        /// <summary>
        /// Skips only a value equal to the current top, so GoTargetView(FreeModelView) twice leaves
        /// one entry but still rebuilds the page. Repeats that are further down the stack are kept.
        /// </summary>
        private void PushData<T>(Stack <T> stack, T value)
        {
            if (stack.Count > 0)
            {
                if (value.Equals(stack.Peek()))
                {
                    return;
                }
            }
            stack.Push(value);
        }
        private void ChangeUcView(EnumUcType type, bool goBack)
        {
            try
            {
                // The type names are built from the product and the page. For Swim and
                // ManualModelView they are RalraRia.View.Swim.ManualModelView and
                // RalraRia.ViewModel.Swim.ManualModelViewModel. The common_ names are built but
                // never picked, and any page not listed below leaves both paths empty.
                CurrUserControl = type;
                string host_ViewObjPath = string.Format(_baseViewObjectPath, _productConfig.CurrProduct.ToString(), type.ToString());
                string host_ViewModelObjPath = string.Format(_baseViewModelObjectPath, _productConfig.CurrProduct.ToString(), string.Format("{0}{1}", type.ToString(), "Model"));

                string common_ViewObjPath = string.Format(_baseCommonViewObjectPath, type.ToString());
                string common_ViewModelObjPath = string.Format(_baseCommonViewModelObjectPath, string.Format("{0}{1}", type.ToString(), "Model"));

                string currViewObjPath = "";
                string currViewModelObjPath = "";
                switch (type)
                {
                    case EnumUcType.ModelSelectView:
                    case EnumUcType.DefaultView:
                    case EnumUcType.FreeModelView:
                    case EnumUcType.ManualModelView:
                    case EnumUcType.ProModelView:
                    case EnumUcType.RacingLaneModelView:
                    case EnumUcType.FileCopyView:
                    case EnumUcType.OffLineUpdateView:
                    case EnumUcType.SingleMotorTestView:
                    case EnumUcType.SpeedPowerTestView:
                    case EnumUcType.VersionView:
                    case EnumUcType.RTData:
                    case EnumUcType.AboutView:
                    case EnumUcType.SystemSettingView:
                    case EnumUcType.TrainingView:
                    case EnumUcType.HistoryView:
                    case EnumUcType.PrintView:
                        currViewObjPath = host_ViewObjPath;
                        currViewModelObjPath = host_ViewModelObjPath;
                        break;
                }
                _commonUserControl = (UserControl)CreateUserControl(currViewObjPath);
                _commonDataContext = (Horizontal_ViewModelBase)CreateUserControl(currViewModelObjPath);

                _commonDataContext.TrainingData = TrainingData;
                _commonDataContext.PowerUnit = hc_PowerUnit;
                _commonDataContext.SubscribeMotorMessage();

                _commonUserControl.DataContext = _commonDataContext;



                // The previous page is released only after the new one is fully built. If building
                // throws, the catch logs the error and the old page stays on screen.
                _prevCommonDataContext?.Dispose();
                _prevCommonDataContext?.UnsubscribeMotorMessage();
                UserControl = _commonUserControl;
                currentPageType = type;
            }
            catch (Exception e)
            {
                LogHelper.Debug(e.ToString());
            }
        }

        private object CreateUserControl(string path)
        {
            // Type.GetType with a name that has no assembly only searches the calling assembly and
            // the core library. An empty or unknown name gives null, which shows a notice and
            // throws to ChangeUcView.
            Type type = Type.GetType(path);
            if (type == null)
            {
                AddShowGlobalNoticeMessage((string)System.Windows.Application.Current.Resources["Notice_PageLoadError"]);
                throw new ArgumentException("实例化对象出错:" + path);
            }
            return Activator.CreateInstance(type);
        }

        #endregion
        #region 路由管理
        private EnumUcType currentPageType;
        private UserControl _prevCommonUserControl;
        private Horizontal_ViewModelBase _prevCommonDataContext;
        private UserControl _commonUserControl;
        private Horizontal_ViewModelBase _commonDataContext;

        [RelayCommand]
        private void GoSettingView() 
        {
            WeakReferenceMessenger.Default.Send(new ChangeViewMessage(EnumUcType.SystemSettingView));
        }
        [RelayCommand]
        private void SwUpdate()
        {
            if (TrainingData.EngineeringMode)
            {
                ConfigureAutoUpdater();
            }
            else
            {
                if (updateArgs != null)
                {
                    AutoUpdater.ShowUpdateForm(updateArgs);
                }
            }
        }
        /// <summary>
        /// The caller records the current page as the previous one before ChangeUcView, which
        /// disposes it once the new page is in place.
        /// </summary>
        private void GoTargetView(EnumUcType type) 
        {
            _prevCommonDataContext = _commonDataContext;

            PushData(_stackUcType, type);

            ChangeUcView(type, false);
        }
        /// <summary>
        /// The target comes from the stack, not from the message value. The stack needs at least
        /// two entries, because Peek on an emptied stack throws InvalidOperationException.
        /// </summary>
        private void GoBackView(EnumUcType type) 
        {
            _prevCommonDataContext = _commonDataContext;

            _stackUcType.Pop();

            ChangeUcView(_stackUcType.Peek(), true);
        }
        /// <summary>
        /// Both banners are simply overwritten: a new message replaces the text of the one
        /// currently shown.
        /// </summary>
        private void AddShowPopUpMessage(string message)
        {
            IsDialogOpen = true;
            DialogMessage = message;
            _timer.Start();
        }
        private void AddShowGlobalNoticeMessage(string message)
        {
            IsNoticeOpen = true;
            NoticeMessage = message;
            _NoticeTimer.Start();
        }
        private void Timer_Tick(object sender, EventArgs e)
        {
            IsDialogOpen = false;
            _timer.Stop();
        }
        private void NoticeTimer_Tick(object sender, EventArgs e)
        {
            IsNoticeOpen = false;
            _NoticeTimer.Stop();
        }
        #endregion
    }
}
