/*
 * Runs the settings screen for the two power motors. ViewLoad takes the view's root Grid, finds
 * the two setting panels by name and gives each its own HCSettingPanelViewModel on the shared
 * PowerUnit. ShowHideButton counts taps, and a three-second timer restarted on every tap clears
 * the count when tapping pauses. GoBack sends the navigation message, then stores each motor's
 * start position and auto-calibration flag.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using ZenreVex.Core.DbModel;
using ZenreVex.Core.MotorModel;
using ZenreVex.Core.Tool;
using ZenreVex.DorraVio.MotorModel;
using ZenreVex.DorraVio.MotorModel.DB;
using RalraRia.Messenger;
using RalraRia.Model;
using RalraRia.View.Swim;
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace RalraRia.ViewModel.Swim
{
    public partial class SystemSettingViewModel : Horizontal_ViewModelBase
    {
        private HC_DbContext _DbContext;

        public ICommand ViewLoadCommand { get; }

        [ObservableProperty]
        private bool setHideButtonVisibility;

        #region  Control_Pos
        [ObservableProperty]
        private int motor1ConRealPos;

        [ObservableProperty]
        private int motor2ConRealPos;
        #endregion

        #region 电机编辑面板

        private HCSettingPanelViewModel motor1SetPanelDC;
        private HCSettingPanelViewModel motor2SetPanelDC;
        #endregion

        /// <summary>
        /// Taps counted since the timer last fired; Timer_Tick resets it to zero.
        /// </summary>
        private int ClickCount = 0;


        private DispatcherTimer _timer = new DispatcherTimer();

        public SystemSettingViewModel()
        {
            this.ViewLoadCommand = new RelayCommand<Grid>(this.ViewLoad);

            _DbContext = HC_DbContext.GetInstance();

            //初始化Timer对象
            _timer = new DispatcherTimer();
            _timer.Interval = TimeSpan.FromMilliseconds(3000);  // 设置时间间隔为3000 毫秒
            _timer.Tick += Timer_Tick;
        }

        private void ViewLoad(Grid grid)
        {
            try
            {
                //获取panel对象
                HCSettingPanel settingPanel1 = ControlTools.GetChildObject<HCSettingPanel>(grid, "SettingPanel1");
                HCSettingPanel settingPanel2 = ControlTools.GetChildObject<HCSettingPanel>(grid, "SettingPanel2");

                this.motor1SetPanelDC = new HCSettingPanelViewModel(this.PowerUnit, Enum_Motor_Index_Flag.Motor1);
                this.motor2SetPanelDC = new HCSettingPanelViewModel(this.PowerUnit, Enum_Motor_Index_Flag.Motor2);

                settingPanel1.DataContext = this.motor1SetPanelDC;
                settingPanel2.DataContext = this.motor2SetPanelDC;
            }
            catch (Exception e)
            {
                LogHelper.Error(e.ToString());
            }
        }

        /// <summary>
        /// Fires only after three seconds pass with no tap, because every tap stops and restarts
        /// the timer; it clears the count and stops so it stays idle until the next tap.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            this.ClickCount = 0;
            _timer.Stop();
        }

        #region 订阅与退订

        /// <summary>
        /// 退订
        /// </summary>
        public override void UnsubscribeMotorMessage()
        {
            // Depends on ViewLoad having already created both panel view models; they are
            // unsubscribed before the base class.
            this.motor1SetPanelDC.UnsubscribeMotorMessage();
            this.motor2SetPanelDC.UnsubscribeMotorMessage();

            base.UnsubscribeMotorMessage();
        }

        public override void SubscribeMotorMessage()
        {
            base.SubscribeMotorMessage();
        }
        #endregion


        [RelayCommand]
        private void GoBack()
        {
            //发信息回主页面
            WeakReferenceMessenger.Default.Send(new GoBackViewMessage(EnumUcType.HistoryView));

            // Runs after the message is sent and reads the values PowerUnit holds at that moment.
            SaveSettings();
        }

        private void SaveSettings()
        {
            // A fresh SystemSettings object carries only these four values into
            // ReSaveSystemSettingsInfo.
            SystemSettings systemSettings  = new SystemSettings();

            systemSettings.motor1_ConStartPos = this.PowerUnit.Get_StartConPos(Enum_Motor_Index_Flag.Motor1);
            systemSettings.motor2_ConStartPos = this.PowerUnit.Get_StartConPos(Enum_Motor_Index_Flag.Motor2);

            systemSettings.motor1_AutoCalib = this.PowerUnit.Get_AutoCalibFlag(Enum_Motor_Index_Flag.Motor1);
            systemSettings.motor2_AutoCalib = this.PowerUnit.Get_AutoCalibFlag(Enum_Motor_Index_Flag.Motor2);

            _DbContext.ReSaveSystemSettingsInfo(systemSettings);
        }

        [RelayCommand]
        private void ShowHideButton()
        {
            _timer.Stop();
            ClickCount++;
            // Example: the tenth tap inside the window shows the controls; after a pause resets
            // the count, the next tap makes it 1 and hides them again.
            if (ClickCount >= 10)
            {
                SetHideButtonVisibility = true;
            }
            else
            {
                SetHideButtonVisibility = false;
            }
            //再开启
            _timer.Start();
        }


        /// <summary>
        /// Stops the timer so no pending Tick runs after disposal, then does the base cleanup.
        /// </summary>
        public override void Dispose()
        {
            //释放计时器
            _timer.Stop();

            base.Dispose();
        }

    }
}
