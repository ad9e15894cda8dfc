/*
 * Drives the mode-selection screen: on load it reads the saved display language from the registry
 * and hands it to a language view model, and each later language-change message writes the new
 * choice back. The mode commands check that the device is online, start both motors in the same
 * mode and show a wait overlay. Motor events then update that overlay with per-motor calibration
 * text, or hide it with a global notice on timeout. Once both motors have reported a connection, a
 * message switches the screen to the training view. The motor handler runs only between
 * SubscribeMotorMessage and UnsubscribeMotorMessage, and Dispose drops every messenger
 * registration.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using ZenreVex.Core.Model;
using ZenreVex.Core.MotorModel;
using ZenreVex.Core.Tool;
using ZenreVex.Core.Tool.Attributes;
using RalraRia.Messenger;
using RalraRia.Model;
using RalraRia.View;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalraRia.ViewModel.Swim
{
    public partial class ModelSelectViewModel : Horizontal_ViewModelBase
    {
        // 语言注册表配置
        private const string langRegPath = @"HKCU\Software\GarvoVikSports\SwimTrainingApp";
        private const string langRegName = "Lang";

        private static string _LangResourceUriTemplate = "/RalraRia;component/Resources/Lang/{0}/{1}.xaml";
        private static string _productName = "Swim";

        // 等待界面
        [ObservableProperty]
        private bool waitEnterViewShow = false;

        /// <summary>
        /// 等待进入训练界面 - 消息1
        /// </summary>
        [ObservableProperty]
        private string waitMessage1 = string.Empty;

        /// <summary>
        /// 等待进入训练界面 - 消息2
        /// </summary>
        [ObservableProperty]
        private string waitMessage2 = string.Empty;

        /// <summary>
        /// 左右进入训练的标志位
        /// </summary>
        private bool motor1EnterTrainingFlag = false;
        /// <summary>
        /// These flags are set by EnterTrainingModeSuccess events and cleared when a mode is
        /// started again.
        /// </summary>
        private bool motor2EnterTrainingFlag = false;
        

        /// <summary>
        /// 控件载入命令
        /// </summary>
        public ICommand ViewLoadCommand { get; }

        public ModelSelectViewModel() : base()
        {
            // 初始化命令
            ViewLoadCommand = new RelayCommand<Grid>(ViewLoad);

            // 监听语言变化
            WeakReferenceMessenger.Default.Register<LanguageChangedMessenger>(this, (r, m) =>
            {
                // 将语言写入注册表
                LanguageTypeTool.SetLangInfoToRegistry(langRegPath, langRegName, m.Value.ToString());
            });
        }



        private void ViewLoad(Grid grid)
        {
            // 初始化语言
            // 从注册表中获取训练语言信息
            LanguageType langType = LanguageTypeTool.GetLangInfoFromRegistry(langRegPath, langRegName);
            LangChangeViewModel langChangeViewModel = new(_LangResourceUriTemplate, _productName);
            LangChange langChange = ControlTools.GetChildObject<LangChange>(grid, "langView");
            langChange.DataContext = langChangeViewModel;
            // The enum name is lowercased before it is passed to UpdateLang, so the string given
            // to UpdateLang does not depend on the enum's casing.
            langChangeViewModel.UpdateLang(langType.ToString().ToLower());
        }

        /// <summary>
        /// 取消订阅电机消息
        /// </summary>
        public override void UnsubscribeMotorMessage()
        {
            if (PowerUnit != null)
            {
                // Removing a handler that was never added does nothing for a .NET event, so this
                // is harmless when Subscribe was not called.
                PowerUnit.MotorControlEventHandler -= PowerUnit_MotorControlEventHandler;
            }

            base.UnsubscribeMotorMessage();
        }

        /// <summary>
        /// 订阅电机消息
        /// </summary>
        public override void SubscribeMotorMessage()
        {
            if (PowerUnit != null)
            {
                // Each call adds another handler, so subscribing twice without unsubscribing would
                // handle every motor event twice.
                PowerUnit.MotorControlEventHandler += PowerUnit_MotorControlEventHandler;
            }

            base.SubscribeMotorMessage();
        }

        /// <summary>
        /// 电机控制事件处理程序--幕布界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PowerUnit_MotorControlEventHandler(object? sender, MotorControlEvent e)
        {
            switch (e.type)
            {
                case Enum_Motor_Event_Type.EnterTrainingModeSuccess:
                    // Any motor id other than Motor1 counts as the second motor here. For
                    // example, Motor1 connects and only flag 1 is set; Motor2 then
                    // connects, both flags are true, and the view switches.
                    if (e.MotorId == Enum_Motor_Index_Flag.Motor1)
                    {
                        motor1EnterTrainingFlag = true;
                    }
                    else
                    {
                        motor2EnterTrainingFlag = true;
                    }
                    if (motor1EnterTrainingFlag && motor2EnterTrainingFlag)
                    {
                        WaitMessage1 = (string)Application.Current.Resources["Notice_EnterSuccess"];
                        WeakReferenceMessenger.Default.Send(new ChangeViewMessage(EnumUcType.TrainingView));
                        WaitMessage1 = "";
                        WaitEnterViewShow = false;
                    }
                    break;
                // No MotorId check is made, so a timeout from either motor hides the wait overlay
                // for both.
                case Enum_Motor_Event_Type.EnterTrainingModeTimeout:
                    WaitMessage1 = (string)Application.Current.Resources["Notice_ConnectTimeOut"];
                    WeakReferenceMessenger.Default.Send(new GlobalNoticeMessage(WaitMessage1));
                    WaitEnterViewShow = false;
                    break;
                case Enum_Motor_Event_Type.AutoCalib:// 校准结果
                    // The status description is used as a resource key, so each calibration status
                    // needs a matching entry in the application resources.
                    string calibStatusDescription = e.CalibStatus.GetCachedDescription();
                    if (e.MotorId == Enum_Motor_Index_Flag.Motor1)
                    {
                        // The Motor1 message is labelled right and the Motor2 message
                        // left. Any other motor id gets no message.
                        WaitMessage1 = "右:" + (string)Application.Current.Resources[calibStatusDescription];
                    }
                    else if (e.MotorId == Enum_Motor_Index_Flag.Motor2)
                    {
                        WaitMessage2 = "左:" + (string)Application.Current.Resources[calibStatusDescription];
                    }
                    break;
            }
        }


        /// <summary>
        /// 跳转到训练记录界面
        /// </summary>
        [RelayCommand]
        private void GoHistoryView()
        {
            WeakReferenceMessenger.Default.Send(new ChangeViewMessage(EnumUcType.HistoryView));
        }


        /// <summary>
        /// 跳转到等速模式
        /// </summary>
        [RelayCommand]
        private void GoM12()
        {
            // LastWorkMode is recorded even when GoTestingMode returns early because the device is
            // offline.
            GoTestingMode(Enum_Motor_WorkMode.M12);
            TrainingData.LastWorkMode = Enum_Motor_WorkMode.M12;

        }

        /// <summary>
        /// 跳转到等力模式
        /// </summary>
        [RelayCommand]
        private void GoM13()
        {
            GoTestingMode(Enum_Motor_WorkMode.M13);
            TrainingData.LastWorkMode = Enum_Motor_WorkMode.M13;

        }

        /// <summary>
        /// 跳转到等速模式训练界面
        /// </summary>
        [RelayCommand]
        private void GoIsokineticTrainingView()
        {
            GoTestingMode(Enum_Motor_WorkMode.Isokinetic);
            TrainingData.LastWorkMode = Enum_Motor_WorkMode.Isokinetic;
        }
        private void GoTestingMode(Enum_Motor_WorkMode mode)
        {
            if (!TrainingData.DeviceOnline)
            {
                WeakReferenceMessenger.Default.Send(new GlobalNoticeMessage((string)Application.Current.Resources["ALARM_DEVICE_NOT_CONNECT"]));
                return;
            }
            // The null-forgiving operator adds no check, so this assumes PowerUnit is set whenever
            // DeviceOnline is true; a null PowerUnit would throw here. The overlay is shown only
            // after both start calls return.
            // Only the answers to this start count towards switching to the training view.
            motor1EnterTrainingFlag = false;
            motor2EnterTrainingFlag = false;
            PowerUnit!.Set_Start_Training(Enum_Motor_Index_Flag.Motor1, mode);
            PowerUnit!.Set_Start_Training(Enum_Motor_Index_Flag.Motor2, mode);

            WaitEnterViewShow = true;
            WaitMessage1 = "请等待";
        }

        /// <summary>
        /// 退出应用
        /// </summary>
        /// <param name="window"></param>
        [RelayCommand]
        private void ExitApp(Window window)
        {
            window?.Close();
        }

        public override void Dispose()
        {
            // 取消注册
            WeakReferenceMessenger.Default.UnregisterAll(this);
            // Messenger registrations are removed before the base class disposes.
            base.Dispose();
        }
    }
}
