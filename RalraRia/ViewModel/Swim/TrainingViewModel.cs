/*
 * Runs the swim training screen for two motor-driven arms. Motor1 maps to the right side and
 * every other motor id to the left. Live samples and motor events arrive through PowerUnit
 * handlers. Each sample is stored in a per-arm list, updates the real-time panel and extends the
 * current stroke's power, speed and distance lines. A pull-end event then computes totals,
 * attenuation, ratios and left/right comparisons, archives the stroke lines and adds one bar per
 * stroke. Boating and eccentric speed levels are clamped to their panel configs and sent to both
 * motors, and ending a set either saves it and resets everything or exits both motors and changes
 * view.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using ZenreVex.Core.Tool;
using ZenreVex.DorraVio.Model;
using ZenreVex.DorraVio.Model.DB;
using ZenreVex.DorraVio.MotorModel.DB;
using ZenreVex.Core.Device;
using ZenreVex.Core.MotorModel;
using ZenreVex.DorraVio;
using ZenreVex.Core.Uc;
using RalraRia.Messenger;
using RalraRia.Model;
using RalraRia.Model.Swim;
using RalraRia.View.Swim;
using LiveChartsCore;
using LiveChartsCore.Defaults;
using LiveChartsCore.Drawing;
using LiveChartsCore.Kernel;
using LiveChartsCore.Kernel.Sketches;
using LiveChartsCore.Measure;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Drawing.Geometries;
using LiveChartsCore.SkiaSharpView.Painting;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

namespace RalraRia.ViewModel.Swim
{
    public partial class TrainingViewModel : Horizontal_ViewModelBase
    {
        private object _Sync = new object();
        /// <summary>
        /// Parsed by SkiaSharp and used for the axis names and the legend text of both the upper
        /// line chart and the lower bar chart.
        /// </summary>
        private const string PrimaryColorHexCode = "#FFFFFF";
        /// <summary>
        /// Resource keys for the bar-chart toggle button text: RefreshShowBarchartContent shows the
        /// hide key while the bar chart is visible and the show key while it is hidden.
        /// </summary>
        private const string showBarchartTitle = "Training_Chart_ShowBarchart";
        private const string hideBarchartTitle = "Training_Chart_HideBarchart";
        //柱状图X轴的最小值和最大值
        private const double barchartMinLimit = 0.6;
        /// <summary>
        /// Bars sit at x = 1, 2, 3 and so on, so the window from 0.6 to 18.4 fits exactly 18 bars
        /// with a small margin on each side. AddBarPointToChart slides both limits by one for each
        /// extra bar number, whichever arm reaches it first: bar 19 moves the window to 1.6 to
        /// 19.4.
        /// </summary>
        private const double barchartMaxLimit = 18.4;
        /// <summary>
        /// True while the upper chart shows power (index 0 of each per-stroke list) and false while
        /// it shows speed (index 1). ChangeChartType toggles it, and a bar click reads it to pick
        /// which archived line to show.
        /// </summary>
        private bool chartPowerShow = true;
        /// <summary>
        /// Set while a bar click shows an archived stroke in place of the live lines.
        /// </summary>
        private bool archivedStrokeShown;
        private static int testi;
        /// <summary>
        /// 训练画面当前显示的界面类型
        /// </summary>
        [ObservableProperty]
        private RalraRia.Model.EnumTrainingPageType currUIShow;
        /// <summary>
        /// 是否再确认是否要退出训练画面
        /// </summary>
        [ObservableProperty]
        private bool askStopPageActive = false;
        /// <summary>
        /// 是否显示等待界面
        /// </summary>
        [ObservableProperty]
        private bool waitEnterViewShow = false;
        /// <summary>
        /// 等待界面的提示信息
        /// </summary>
        [ObservableProperty]
        private string waitMessage = string.Empty;
        /// <summary>
        /// 切换图表类型按钮的显示字符
        /// </summary>
        [ObservableProperty]
        private string changeChartTypeButtonName = string.Empty;
        /// <summary>
        /// 当前的张力
        /// </summary>
        [ObservableProperty]
        private double actStrength = 10d;
        /// <summary>
        /// 当前的向心速度
        /// </summary>
        [ObservableProperty]
        private double actIsokineticLevel = 1d;
        /// <summary>
        /// 右侧动作计时开始
        /// </summary>
        private double motor1TimeCount = 0d;
        /// <summary>
        /// 左侧动作计时开始
        /// </summary>
        private double motor2TimeCount = 0d;
        /// <summary>
        /// 距离上下文最近的时间流逝
        /// </summary>
        private double motor1ChartConTimeCount = 0d;
        /// <summary>
        /// 距离上下文最近的时间流逝
        /// </summary>
        private double motor2ChartConTimeCount = 0d;
        /// <summary>
        /// 右侧上一次通信数据
        /// </summary>
        private CleanDeviceData motor1LastMessage = new CleanDeviceData();
        /// <summary>
        /// 左侧上一次通信数据
        /// </summary>
        private CleanDeviceData motor2LastMessage = new CleanDeviceData();
        /// <summary>
        /// Default only; the constructor replaces both codes with the ChartColor1 and ChartColor2
        /// resources. Color1Code paints the right-arm series and Color2Code the left-arm series in
        /// both charts.
        /// </summary>
        private string Color1Code = "#f87272";
        private string Color2Code = "#4898d6";
        /// <summary>
        /// 船体阻力等级
        /// </summary>
        [ObservableProperty]
        private double boatingLevel = 1d;
        /// <summary>
        /// 最小船体阻力等级
        /// </summary>
        [ObservableProperty]
        private double minBoatingLevel = 1d;
        /// <summary>
        /// 最大船体阻力等级
        /// </summary>
        [ObservableProperty]
        private double maxBoatingLevel = 1d;
        /// <summary>
        /// 离心速度等级
        /// </summary>
        [ObservableProperty]
        private double eccSpeedLevel = 1d;
        /// <summary>
        /// 最小离心速度等级
        /// </summary>
        [ObservableProperty]
        private double minEccSpeedLevel = 1d;
        /// <summary>
        /// 最大离心速度等级
        /// </summary>
        [ObservableProperty]
        private double maxEccSpeedLevel = 1d;
        /// <summary>
        /// Set when each motor reports ExitTrainingModeSuccess. The screen leaves only once both
        /// flags are true, whichever motor answers first.
        /// </summary>
        private bool motor1ExitSucceeded = false;
        private bool motor2ExitSucceeded = false;
        /// <summary>
        /// 衰减数据区域
        /// </summary>
        [ObservableProperty]
        private Swim_Attenuation_data attenuation = new Swim_Attenuation_data();
        /// <summary>
        /// 图表数据区域
        /// </summary>
        [ObservableProperty]
        private Swim_Chart_Data chart = new Swim_Chart_Data();
        /// <summary>
        /// 左右比区域
        /// </summary>
        [ObservableProperty]
        private Swim_Compare_data compare = new Swim_Compare_data();
        /// <summary>
        /// 低潮与高潮比值区域
        /// </summary>
        [ObservableProperty]
        private Swim_Ratio_data ratioValue = new Swim_Ratio_data();
        /// <summary>
        /// 实时数据区域
        /// </summary>
        [ObservableProperty]
        private Swim_RT_data rtData = new Swim_RT_data();
        /// <summary>
        /// 右手上一次的四个平均值
        /// </summary>
        private Rt_Temp_Data _rightTempData = new Rt_Temp_Data();
        /// <summary>
        /// 左手上一次的四个平均值
        /// </summary>
        private Rt_Temp_Data _leftTempData = new Rt_Temp_Data();
        /// <summary>
        /// 右手的全部数据集合
        /// </summary>
        private List<CleanDeviceData> Motor1Data = new List<CleanDeviceData>();
        /// <summary>
        /// 左手的全部数据集合
        /// </summary>
        private List<CleanDeviceData> Motor2Data = new List<CleanDeviceData>();
        /// <summary>
        /// 右手的参数调整面板
        /// </summary>
        private ParameterAdjustmentPanel rightPanel2;
        /// <summary>
        /// 左手的参数调整面板
        /// </summary>
        private ParameterAdjustmentPanel leftPanel2;
        /// <summary>
        /// 当前船体阻力等级的配置
        /// </summary>
        [ObservableProperty]
        private AdjustPanelParams boatingLevel_Config;
        /// <summary>
        /// 当前离心速度等级的配置
        /// </summary>
        [ObservableProperty]
        private AdjustPanelParams eccSpeedLevel_Config;
        /// <summary>
        /// 上方图表界面是否显示的标记
        /// </summary>
        [ObservableProperty]
        private bool isChartVisibility = true;

        /// <summary>
        /// 下方柱状图表界面是否显示的标记
        /// </summary>
        [ObservableProperty]
        private bool isBarChartVisibility = false;

        /// <summary>
        /// 显示柱状图显示按钮要显示的文字内容
        /// </summary>
        [ObservableProperty]
        private string showBarchartContent = string.Empty;
        /// <summary>
        /// 上方图表区域的图表信息
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<ISeries> chartSeries = new ObservableCollection<ISeries>();
        /// <summary>
        /// 柱状图区域的图表信息
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<ISeries> barchartSeries = new ObservableCollection<ISeries>();
        /// <summary>
        /// 右手的历史一次的图表信息Data点集合键值对　　第１　　Ｘ：时间　　Ｙ：动力值
        /// </summary>
        private Dictionary<int, List<ObservableCollection<ObservablePoint>>> motorRight_chartHistoryData = new Dictionary<int, List<ObservableCollection<ObservablePoint>>>();
        /// <summary>
        /// 左手的历史一次的图表信息Data点集合键值对　　第１　　Ｘ：时间　　Ｙ：动力值
        /// </summary>
        private Dictionary<int, List<ObservableCollection<ObservablePoint>>> motorLeft_chartHistoryData = new Dictionary<int, List<ObservableCollection<ObservablePoint>>>();

        /// <summary>
        /// 右手的当前次数的图表信息Data点集合(动力值)
        /// </summary>
        private List<ObservableCollection<ObservablePoint>> motorRight_listOnePullChartHistoryData = new List<ObservableCollection<ObservablePoint>>()
        {
            new ObservableCollection<ObservablePoint>(),new ObservableCollection<ObservablePoint>(),new ObservableCollection<ObservablePoint>()
        };

        /// <summary>
        /// 左手的当前次数的图表信息Data点集合
        /// </summary>
        private List<ObservableCollection<ObservablePoint>> motorLeft_listOnePullChartHistoryData = new List<ObservableCollection<ObservablePoint>>()
        {
            new ObservableCollection<ObservablePoint>(),new ObservableCollection<ObservablePoint>(),new ObservableCollection<ObservablePoint>()
        };


        /// <summary>
        /// 右手的历次的峰值动力值集合
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<ObservablePoint> motorRight_barchartPeakPowerPoint = new ObservableCollection<ObservablePoint>();

        /// <summary>
        /// 左手的历次的峰值动力值集合
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<ObservablePoint> motorLeft_barchartPeakPowerPoint = new ObservableCollection<ObservablePoint>();

        /// <summary>
        /// 右手的历次的划距集合
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<ObservablePoint> motorRight_barchartStrokeDistPoint = new ObservableCollection<ObservablePoint>();

        /// <summary>
        /// 左手的历次的划距集合
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<ObservablePoint> motorLeft_barchartStrokeDistPoint = new ObservableCollection<ObservablePoint>();

        /// <summary>
        /// 右手的历次的峰值速度集合
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<ObservablePoint> motorRight_barchartPeakSpeedPoint = new ObservableCollection<ObservablePoint>();

        /// <summary>
        /// 左手的历次的峰值速度集合
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<ObservablePoint> motorLeft_barchartPeakSpeedPoint = new ObservableCollection<ObservablePoint>();

        /// <summary>
        /// 上方图表区域的X轴样式信息
        /// </summary>
        [ObservableProperty]
        private Axis[] chartXAxes = new Axis[]
        {
            new Axis()
            {
                // Time axis for the live stroke lines. Its name and label font are read while the
                // view model is being constructed, so the Application resources must already hold
                // these keys. MatchCharacter picks a system typeface that contains the given
                // character, so labels in that script render.
                ForceStepToMin = false,
                Name = (string)Application.Current.Resources["Training_Chart_XAxisName_time"],
                Position = LiveChartsCore.Measure.AxisPosition.Start, //坐标轴的位置
                NamePaint = new SolidColorPaint(SKColor.Parse(PrimaryColorHexCode)), //坐标轴名称的字体颜色
                LabelsPaint = new SolidColorPaint() //坐标轴刻度值的字体颜色
                {
                    Color = SKColors.White,
                    SKTypeface=SKFontManager.Default.MatchCharacter('汉')
                },
                ZeroPaint = new SolidColorPaint() //零点线颜色
                {
                    Color = SKColors.Gray,
                    StrokeThickness = 0
                },
                NameTextSize = 12, //轴标题的字体大小
                ShowSeparatorLines = false, //是否显示分割线
                SeparatorsPaint = new SolidColorPaint(SKColors.Transparent) //分割线样式
                {
                    StrokeThickness = 0,
                }
            }
        };
        /// <summary>
        /// 上方图表区域的Y轴样式信息
        /// </summary>
        [ObservableProperty]
        private Axis[] chartYAxes = new Axis[]
        {
            new Axis()
            {
                // ReInitChartShow rewrites Name whenever the upper chart switches between power
                // and speed. The separators are drawn as thin gray lines between labels.
                ForceStepToMin = false,
                NamePaint = new SolidColorPaint(SKColor.Parse(PrimaryColorHexCode)),
                Name = (string)Application.Current.Resources["Training_Chart_YAxisName_Power"],
                NameTextSize=12,
                LabelsPaint = new SolidColorPaint()
                {
                    Color = SKColors.White,
                    SKTypeface=SKFontManager.Default.MatchCharacter('汉')
                },
                ZeroPaint = new SolidColorPaint()
                {
                    Color = SKColors.Gray,
                    StrokeThickness = 0
                },
                ShowSeparatorLines = true,
                SeparatorsAtCenter = true, //分割线显示在中间
                SeparatorsPaint = new SolidColorPaint(SKColors.Gray)
                {
                    StrokeThickness=0.5f
                }
            }
        };
        /// <summary>
        /// 上方图表区域的图例的背景色设置
        /// </summary>
        [ObservableProperty]
        private SolidColorPaint chartLedgendBackgroundPaint = new SolidColorPaint()
        {
            Color = SKColors.Transparent
        };
        /// <summary>
        /// 上方图表区域的图例的字体色设置
        /// </summary>
        [ObservableProperty]
        private SolidColorPaint chartLedgendTextPaint = new SolidColorPaint()
        {
            Color = SKColor.Parse(PrimaryColorHexCode)
        };

        /// <summary>
        /// 下方柱状图区域的右手柱状数据
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<ObservablePoint> barchartConData = new ObservableCollection<ObservablePoint>();
        /// <summary>
        /// 下方柱状图区域的左手柱状数据
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<ObservablePoint> barchartEccData = new ObservableCollection<ObservablePoint>();

        /// <summary>
        /// 下方柱状图区域的缩放控制按钮
        /// </summary>
        [ObservableProperty]
        private LiveChartsCore.Measure.ZoomAndPanMode barchartZooMode = LiveChartsCore.Measure.ZoomAndPanMode.X;
        /// <summary>
        /// 下方柱状图区域的X轴样式信息
        /// </summary>
        [ObservableProperty]
        private Axis[] barchartXAxes = new Axis[]
        {
            new Axis()
            {
                // MinStep 1 with ForceStepToMin gives one label per stroke number. The limits
                // start from the constants above, are shifted by AddBarPointToChart as bars are
                // added, and are restored by a bar click after the user has panned to the left.
                MinStep = 1,
                ForceStepToMin=true,
                LabelsPaint = new SolidColorPaint()
                {
                    Color = SKColors.White,
                    SKTypeface=SKFontManager.Default.MatchCharacter('汉')
                },
                ZeroPaint = new SolidColorPaint()
                {
                    Color = SKColors.Gray,
                    StrokeThickness = 0
                },
                ShowSeparatorLines = false,
                SeparatorsPaint = new SolidColorPaint(SKColors.Transparent)
                {
                    StrokeThickness = 0,
                },
                MinLimit = barchartMinLimit,
                MaxLimit = barchartMaxLimit
            }
        };
        /// <summary>
        /// 下方柱状图区域的Y轴样式信息
        /// </summary>
        [ObservableProperty]
        private Axis[] barchartYAxes = new Axis[]
        {
            new Axis()
            {
                // MinLimit 0 anchors the bars at zero. Only the peak power collections are placed
                // into the bar series (see InitChart), which is why the axis is named for peak
                // power.
                ShowSeparatorLines = false,
                NameTextSize = 12,
                LabelsPaint = new SolidColorPaint()
                {
                    Color = SKColors.White,
                    SKTypeface=SKFontManager.Default.MatchCharacter('汉')
                },
                ZeroPaint = new SolidColorPaint()
                {
                    Color = SKColors.Gray,
                    StrokeThickness = 0
                },
                NamePaint = new SolidColorPaint(SKColor.Parse(PrimaryColorHexCode)),
                Name = (string)Application.Current.Resources["Training_Chart_BarYAxisName_PeakPower"],
                MinLimit=0,
                SeparatorsPaint = new SolidColorPaint(SKColors.White)
                {
                    StrokeThickness = 0,
                }
            }
        };
        /// <summary>
        /// 下方柱状图区域的图例的背景色设置
        /// </summary>
        [ObservableProperty]
        private SolidColorPaint barchartLedgendBackgroundPaint = new SolidColorPaint()
        {
            Color = SKColors.Transparent
        };
        /// <summary>
        /// 下方柱状图区域的图例的字体色设置
        /// </summary>
        [ObservableProperty]
        private SolidColorPaint barchartLedgendTextPaint = new SolidColorPaint()
        {
            Color = SKColor.Parse(PrimaryColorHexCode)
        };
        /// <summary>
        /// 下方柱状图区域离上下左右的边距
        /// </summary>
        [ObservableProperty]
        private LiveChartsCore.Measure.Margin barchartMargin = new LiveChartsCore.Measure.Margin(10, 0, 0, -30);
        /// <summary>
        /// The two chart colors are read first because InitChart, called last, builds series
        /// painted with Color1Code and Color2Code. The chart-type button text always names the mode
        /// the button will switch to, not the current one.
        /// </summary>
        public TrainingViewModel()
        {
            //获取配置的图表颜色
            System.Windows.Media.Color color1 = (System.Windows.Media.Color)Application.Current.Resources["ChartColor1"];
            this.Color1Code = color1.ToHexWithAlpha();
            System.Windows.Media.Color color2 = (System.Windows.Media.Color)Application.Current.Resources["ChartColor2"];
            this.Color2Code = color2.ToHexWithAlpha();

            //更新当前界面的内容
            ChangeChartTypeButtonName = chartPowerShow ? ((string)Application.Current.Resources["Training_Chart_ShowSpeed"]) : ((string)Application.Current.Resources["Training_Chart_ShowPower"]);
            InitChart();
        }
        #region 初始化
        /// <summary>
        /// 界面加载时调用
        /// </summary>
        /// <param name="grid"></param>
        [RelayCommand]
        private void ViewLoad(Grid grid)
        {
            LogHelper.Debug("TrainingView Load");
            try
            {
                // The configs must be assigned before the level properties below. Each level
                // assignment runs its change handler, which clamps against these configs and sends
                // the levels to both motors.
                BoatingLevel_Config = TrainingData.GetPanelParams("BoatingLevel");
                EccSpeedLevel_Config = TrainingData.GetPanelParams("EccSpeedLevel");
                // Both panels are found by name inside the loaded grid. The left panel is then
                // bound to the boating config and the right panel to the eccentric speed config.
                rightPanel2 = grid.GetChildObject<ParameterAdjustmentPanel>("RightPAPanel2");
                leftPanel2 = grid.GetChildObject<ParameterAdjustmentPanel>("LeftPAPanel2");
                BoatingLevel = BoatingLevel_Config.DefaultValue;
                MinBoatingLevel = BoatingLevel_Config.MinValue;
                MaxBoatingLevel = BoatingLevel_Config.MaxValue;
                EccSpeedLevel = EccSpeedLevel_Config.DefaultValue;
                MinEccSpeedLevel = EccSpeedLevel_Config.MinValue;
                MaxEccSpeedLevel = EccSpeedLevel_Config.MaxValue;
                // Marks the start of the set; SaveToDb copies this value into the history record
                // as its start time.
                TrainingData.LastTrainingStartTime = DateTime.Now;
                //界面属性绑定 和 事件绑定

                BindingOperations.SetBinding(leftPanel2, ParameterAdjustmentPanel.MaxValueProperty, new Binding
                {
                    Source = this,
                    Path = new PropertyPath("BoatingLevel_Config.MaxValue")
                });
                // Bindings use property paths through the config objects, so a change to MinValue
                // or MaxValue inside the current config reaches the panel. Replacing the config
                // object itself also re-evaluates the binding, because the config properties raise
                // change notifications.
                BindingOperations.SetBinding(leftPanel2, ParameterAdjustmentPanel.MinValueProperty, new Binding
                {
                    Source = this,
                    Path = new PropertyPath("BoatingLevel_Config.MinValue")
                });
                // Visibility comes from a boolean on the config and goes through the standard WPF
                // converter, so false collapses the panel rather than just hiding it.
                BindingOperations.SetBinding(leftPanel2, ParameterAdjustmentPanel.VisibilityProperty, new Binding
                {
                    Source = this,
                    Path = new PropertyPath("BoatingLevel_Config.Visibility"),
                    Converter = new System.Windows.Controls.BooleanToVisibilityConverter()
                });
                BindingOperations.SetBinding(rightPanel2, ParameterAdjustmentPanel.MaxValueProperty, new Binding
                {
                    Source = this,
                    Path = new PropertyPath("EccSpeedLevel_Config.MaxValue")
                });
                BindingOperations.SetBinding(rightPanel2, ParameterAdjustmentPanel.MinValueProperty, new Binding
                {
                    Source = this,
                    Path = new PropertyPath("EccSpeedLevel_Config.MinValue")
                });
                BindingOperations.SetBinding(rightPanel2, ParameterAdjustmentPanel.VisibilityProperty, new Binding
                {
                    Source = this,
                    Path = new PropertyPath("EccSpeedLevel_Config.Visibility"),
                    Converter = new System.Windows.Controls.BooleanToVisibilityConverter()
                });
                //根据当前的配置,更新界面上的设置值
                PanelDataUpdate();
                //获取当前这两个界面显示或隐藏的标记并更新界面
                SetChart1Visible(IsChartVisibility);
                // Goes through the setters so both row heights raise change notifications, then
                // sets the toggle button text to match the restored bar-chart state.
                SetChart2Visible(IsBarChartVisibility);
                RefreshShowBarchartContent();
            }
            catch (Exception ex)
            {
                // Any failure while loading is logged and swallowed. The view stays open with
                // whatever was assigned before the exception.
                LogHelper.Error(ex.ToString() ?? "");

            }
        }
        #endregion
        #region 通讯接口实现
        /// <summary>
        /// Removes the same two handlers that SubscribeMotorMessage adds. Without a PowerUnit, only
        /// the base class step runs.
        /// </summary>
        public override void UnsubscribeMotorMessage()
        {
            if (PowerUnit != null)
            {
                PowerUnit.MotorControlEventHandler -= this.PowerUnit_MotorControlEventHandler;
                PowerUnit.MotorTrainingDataEventHandler -= this.PowerUnit_NewTrainingDataRecv;
            }

            base.UnsubscribeMotorMessage();
        }
        /// <summary>
        /// Attaches control events and live samples. Each extra subscription without a matching
        /// unsubscribe would make every event run the handler once more, because C# events are
        /// multicast.
        /// </summary>
        public override void SubscribeMotorMessage()
        {
            if (PowerUnit != null)
            {
                PowerUnit.MotorControlEventHandler += this.PowerUnit_MotorControlEventHandler;
                PowerUnit.MotorTrainingDataEventHandler += this.PowerUnit_NewTrainingDataRecv;
            }
            base.SubscribeMotorMessage();
        }

        private void PowerUnit_NewTrainingDataRecv(object? sender, MotorTrainingDataEvent e)
        {
            NewTrainingDataRecv(e.MotorId, e.TrainingData);
        }

        /// <summary>
        /// Dispatches motor events. In every two-way branch, Motor1 goes to the right-side state
        /// and any other id to the left. Level up and down events go through the property setters,
        /// so the change handlers clamp them and send them to the motors.
        /// </summary>
        private void PowerUnit_MotorControlEventHandler(object? sender, MotorControlEvent e)
        {
            switch (e.type)
            {
                case Enum_Motor_Event_Type.ExitTrainingModeSuccess:
                    if (e.MotorId == Enum_Motor_Index_Flag.Motor1) motor1ExitSucceeded = true;
                    else motor2ExitSucceeded = true;
                    if (motor1ExitSucceeded && motor2ExitSucceeded)
                    {
                        // With no samples from either arm there is nothing to print, so the screen
                        // returns to mode selection. Otherwise the print type is set and the
                        // sample lists are handed to TrainingData for the print view.
                        if (Motor1Data.Count == 0 && Motor2Data.Count == 0)
                        {
                            //没有产生过数据!返回到选择功能界面
                            WeakReferenceMessenger.Default.Send(new ChangeViewMessage(RalraRia.Model.EnumUcType.ModelSelectView));
                            WaitMessage = "";
                            WaitEnterViewShow = false;
                        }
                        else
                        {
                            TrainingData.PrintType = ENUM_PRINT_TYPE.AfterTrainingPrint;
                            //跳转到打印界面
                            WeakReferenceMessenger.Default.Send(new ChangeViewMessage(RalraRia.Model.EnumUcType.PrintView));
                            CloseTrainingDataSave();
                            WaitMessage = "";
                            WaitEnterViewShow = false;
                        }
                    }

                    break;
                // On a connection timeout a fixed notice is broadcast and the wait overlay is
                // hidden; the training screen itself stays open.
                case Enum_Motor_Event_Type.ExitTrainingModeTimeout:
                    WaitMessage = "连接超时";
                    WeakReferenceMessenger.Default.Send(new GlobalNoticeMessage(WaitMessage));
                    WaitEnterViewShow = false;
                    break;
                // OnePullStarted clears the arm's live stroke lines. The previous stroke must
                // therefore already have been archived and turned into bars by OnePullFinished.
                case Enum_Motor_Event_Type.OnePullStarted:
                    //新的一次动作开始了!需要清除画板上当前的路径图
                    NewPullStart(e.MotorId);
                    break;
                case Enum_Motor_Event_Type.OnePullFinished:
                    //取决于left还是right,需要做不同的操作
                    if (e.MotorId == Enum_Motor_Index_Flag.Motor1)
                    {
                        OnePullEnd(e.MotorId, RtData.Motor_Right, Motor1Data, ref motor1TimeCount);
                    }
                    else
                    {
                        OnePullEnd(e.MotorId, RtData.Motor_Left, Motor2Data, ref motor2TimeCount);
                    }
                    break;
                // EccStarted adds the elapsed time of the phase just finished to that arm's time
                // offset. Later non-ECC samples then continue along the same x axis instead of
                // restarting at zero.
                case Enum_Motor_Event_Type.EccStarted:
                    if (e.MotorId == Enum_Motor_Index_Flag.Motor1)
                    {
                        EccStart(RtData.Motor_Right, ref motor1ChartConTimeCount);
                    }
                    else
                    {
                        EccStart(RtData.Motor_Left, ref motor2ChartConTimeCount);
                    }
                    break;
                case Enum_Motor_Event_Type.EnterTrainingModeSuccess:
                    WeakReferenceMessenger.Default.Send(new GlobalNoticeMessage("开始训练"));
                    break;
                case Enum_Motor_Event_Type.Btn_SpeedAdded:
                    EccSpeedLevel++;
                    break;
                case Enum_Motor_Event_Type.Btn_SpeedReduced:
                    EccSpeedLevel--;
                    break;
                case Enum_Motor_Event_Type.Btn_StrengthAdded:
                    BoatingLevel++;
                    break;
                case Enum_Motor_Event_Type.Btn_StrengthReduced:
                    BoatingLevel--;
                    break;
            }
        }

        /// <summary>
        /// Hands over the live lists themselves, not copies. TrainingData therefore sees any later
        /// additions and is also emptied by the Clear calls in ClearUIShow.
        /// </summary>
        private void CloseTrainingDataSave()
        {
            Swim_TrainingDataModel trainingData = (Swim_TrainingDataModel)this.TrainingData;

            trainingData.Motor1_Data = Motor1Data;
            trainingData.Motor2_Data = Motor2Data;
        }
        /// <summary>
        /// 收到了新的实时数据
        /// </summary>
        /// <param name="motorId"></param>
        /// <param name="data"></param>
        private void NewTrainingDataRecv(Enum_Motor_Index_Flag motorId, RtReadData data)
        {
            LogHelper.Debug(data.ToString());
            //解析出数据来
            //首先以离心时间为基准做累计
            float sumTime = motorId == Enum_Motor_Index_Flag.Motor1 ? (float)motor1ChartConTimeCount : (float)motor2ChartConTimeCount;

            // Samples of type Con keep their own time and are flagged isCon; all other samples are
            // shifted by sumTime. Example: the Con phase ends at 1.2 s, EccStarted adds 1.2 to the
            // offset, and a following sample with Ti 0.3 gets timeFlag 1.5.
            CleanDeviceData sample = new CleanDeviceData()
            {
                motorId = motorId,
                disp = data.Pos,
                timeFlag = data.TS == Enum_Rt_Data_Type.Con ? data.Ti : data.Ti + sumTime,
                isCon = data.TS == Enum_Rt_Data_Type.Con,
                strength = data.St,
                speed = data.Sp,
                power = data.Po,
                count = data.Co
            };

            // The arm is chosen once here; the real-time panel and the full sample list must
            // belong to the same side, or totals and averages would mix arms.
            var rtMainModel = motorId == Enum_Motor_Index_Flag.Motor1 ? RtData.Motor_Right : RtData.Motor_Left;
            var motorData = motorId == Enum_Motor_Index_Flag.Motor1 ? Motor1Data : Motor2Data;
            CleanDataRecv(sample, rtMainModel, motorData);
            // Only isCon samples are kept as the arm's last message; samples of the other type
            // never replace it.
            if (motorId == Enum_Motor_Index_Flag.Motor1 && sample.isCon)
            {
                this.motor1LastMessage = sample;
            }
            if (motorId == Enum_Motor_Index_Flag.Motor2 && sample.isCon)
            {
                this.motor2LastMessage = sample;
            }
        }
        /// <summary>
        /// 一次新的动作开始了
        /// </summary>
        /// <param name="motorId"></param>
        private void NewPullStart(Enum_Motor_Index_Flag motorId)
        {
            // Clears the arm's live lines, then resets its time offset and the RealTimePower peak.
            // Both then start from zero for the new stroke.
            NewPullResetChart(motorId == Enum_Motor_Index_Flag.Motor1);
            if (archivedStrokeShown)
            {
                archivedStrokeShown = false;
                ReInitChartShow(chartPowerShow);
            }
            //每当一次动做刚开始的时候就要清零一次
            if (motorId == Enum_Motor_Index_Flag.Motor1)
            {
                this.motor1ChartConTimeCount = 0;
                RtData.Motor_Right.RealTimePower = 0;
            }
            if (motorId == Enum_Motor_Index_Flag.Motor2)
            {
                this.motor2ChartConTimeCount = 0;
                RtData.Motor_Left.RealTimePower = 0;
            }
        }
        /// <summary>
        /// 一次动作结束时的处理
        /// </summary>
        /// <param name="motorId"></param>
        /// <param name="motorRtData"></param>
        /// <param name="motorData"></param>
        private void OnePullEnd(Enum_Motor_Index_Flag motorId, Motor_Rt_Data motorRtData, List<CleanDeviceData> motorData, ref double totalTimeCount)
        {
            //其实更新的数据都有了来源
            //1，累计峰值动力
            motorRtData.TotalPower += motorData.Where(o => o.count == motorData.LastOrDefault().count && o.isCon)
                 .Select(o => o.power).DefaultIfEmpty(0).Max();
            //2，累计划距
            motorRtData.TotalDisp += motorData.Where(o => o.count == motorData.LastOrDefault().count && o.isCon).LastOrDefault().disp;
            //当前运动界面的四组平均值数据的更新
            if (motorId == Enum_Motor_Index_Flag.Motor1)
            {
                //当前数据是右手的数据
                UpdateAttenuationAndRatio(ref _rightTempData, Motor1Data);
            }
            else
            {
                //当前数据是左手的数据
                UpdateAttenuationAndRatio(ref _leftTempData, Motor2Data);
            }
            //上方界面的图表更新
            UpdateUIData();
            //下方界面的数据更新
            ArchiveChartPoint(motorId == Enum_Motor_Index_Flag.Motor1);
            // Before this point, TotalPower has gained the highest isCon power of the stroke
            // identified by the last sample's count (0 if there is none), and TotalDisp the
            // distance of that stroke's last isCon sample. Archiving and bars both read the live
            // lines, so they must run before the next OnePullStarted clears them. Each adds exactly
            // one entry per stroke, so archive key k and bar x = k name the same stroke.
            AddBarPointToChart(motorId == Enum_Motor_Index_Flag.Motor1);

            // TimeFlag only covers the current stroke, so its final value is added to the running
            // set time. Example: strokes ending at 1.5 s and 1.7 s give 3.2 s. With Count 10 and
            // 30 s accumulated, Freq is 10 / 0.5 = 20 strokes per minute.
            totalTimeCount += motorRtData.TimeFlag.TotalSeconds;
            // Shows the accumulated set time until the next sample, whose CleanDataRecv call
            // writes the per-stroke time into TimeFlag again.
            motorRtData.TimeFlag = FloatToTS(totalTimeCount);
            motorRtData.Freq = (float)(motorRtData.Count / (totalTimeCount / 60));
        }
        /// <summary>
        /// 离心开始
        /// </summary>
        /// <param name="motorRtData"></param>
        /// <param name="chartConTimeCount"></param>
        private void EccStart(Motor_Rt_Data motorRtData, ref double chartConTimeCount)
        {
            // Uses the TimeFlag written by the last sample before the event, which is the duration
            // of the phase that just ended.
            chartConTimeCount += motorRtData.TimeFlag.TotalSeconds;
        }
        /// <summary>
        /// 解析收到数据基础模块
        /// </summary>
        /// <param name="data"></param>
        /// <param name="motorRtData"></param>
        private void CleanDataRecv(CleanDeviceData data, Motor_Rt_Data motorRtData, List<CleanDeviceData> MotorData)
        {
            // Every sample is kept for the whole set; stroke averages, totals, the database record
            // and the print view all work from this list.
            MotorData.Add(data);
            //更新motorRtData
            motorRtData.TimeFlag = FloatToTS(data.timeFlag);
            // Count is the device's stroke number for the sample; the same value groups samples
            // into strokes everywhere else in this class.
            motorRtData.Count = data.count;
            if (data.isCon)
            {
                // Distance is shown only from isCon samples, so the displayed value holds still
                // during the other phase.
                motorRtData.CurrDisp = data.disp;
            }
            // Keeps the highest power seen since NewPullStart reset it to 0, which makes it the
            // peak of the current stroke.
            motorRtData.RealTimePower = motorRtData.RealTimePower < data.power ? data.power : motorRtData.RealTimePower;
            //当前次数的累计值
            AddChartPointToChart(data);
        }
        /// <summary>
        /// Compares the stroke that just ended with the arm's running values and writes percentages
        /// to the shared Attenuation and RatioValue areas. The stroke is the one whose count equals
        /// the last sample's count, using isCon samples only. rtTemp is passed by ref so the
        /// updates land in the caller's field.
        /// </summary>
        private void UpdateAttenuationAndRatio(ref Rt_Temp_Data rtTemp, List<CleanDeviceData> MotorData)
        {

            var PullIndex = MotorData.LastOrDefault().count;
            var powersForOnePull = MotorData.Where(o => o.count == PullIndex && o.isCon).Select(o => o.strength * 9.8 * o.speed);
            var speedsForOnePull = MotorData.Where(o => o.count == PullIndex && o.isCon).Select(o => o.speed);
            // Unlike power and speed, distance takes the maximum over every isCon sample of the
            // whole set, not just this stroke.
            var max_disp = MotorData.Where(o => o.isCon).Select(o => o.disp).Max();
            var avgPower = powersForOnePull.Average();
            var avgSpeed = speedsForOnePull.Average();
            //当前的数据和上一次数据的对比
            // An arm's first stroke has no earlier average to compare with, so it shows 0.
            Attenuation.Atte_Power = rtTemp.AvgPower == 0 ? 0 : (float)((avgPower - rtTemp.AvgPower) / rtTemp.AvgPower) * 100;
            Attenuation.Atte_Speed = rtTemp.AvgSpeed == 0 ? 0 : (avgSpeed - rtTemp.AvgSpeed) / rtTemp.AvgSpeed * 100;
            Attenuation.Atte_Disp = rtTemp.AvgDisp == 0 ? 0 : (max_disp - rtTemp.AvgDisp) / rtTemp.AvgDisp * 100;
            //更新上次数据的值
            rtTemp.AvgPower = (rtTemp.AvgPower + avgPower) / 2;
            rtTemp.PullMaxPower = powersForOnePull.Max();
            rtTemp.AvgSpeed = (rtTemp.AvgSpeed + avgSpeed) / 2;
            rtTemp.PullMaxSpeed = speedsForOnePull.Max();
            //低潮高潮比值
            RatioValue.PowerRatio = ((float)(rtTemp.PullMaxPower / rtTemp.AvgPower)) * 100;
            RatioValue.SpeedRatio = rtTemp.PullMaxSpeed / rtTemp.AvgSpeed * 100;
            // Updated last, so Atte_Disp above compared against the value from before this stroke.
            rtTemp.AvgDisp = (rtTemp.AvgDisp + max_disp) / 2;
        }
        /// <summary>
        /// 两边的实时数据刷新之后,也许会触发整个界面的刷新
        /// </summary>
        private void UpdateUIData()
        {
            //左右对比
            // Until the right arm has a stroke there is nothing to compare with, so 0 is shown.
            Compare.Compare_Power = _rightTempData.AvgPower == 0 ? 0 : (float)(_leftTempData.AvgPower / _rightTempData.AvgPower) * 100;
            // Left over right as a percentage: left 90 and right 100 give 90, and values above 100
            // mean the left side is higher.
            Compare.Compare_Speed = _rightTempData.AvgSpeed == 0 ? 0 : _leftTempData.AvgSpeed / _rightTempData.AvgSpeed * 100;
            Compare.Compare_Disp = _rightTempData.AvgDisp == 0 ? 0 : _leftTempData.AvgDisp / _rightTempData.AvgDisp * 100;
            Compare.Compare_TotalPower = RtData.Motor_Right.TotalPower == 0 ? 0 : RtData.Motor_Left.TotalPower / RtData.Motor_Right.TotalPower * 100;
        }

        #endregion

        #region 界面显示与隐藏的逻辑处理
        /// <summary>
        /// 上方界面的高度
        /// 当前界面没有了,高度为0
        /// 否则高度自动填充
        /// </summary>
        public GridLength ChartHeight
        {
            // Reads the backing field directly. The property has no setter, so SetChart1Visible
            // and SetChart2Visible raise its change notification by name.
            get
            {
                if (!isChartVisibility)
                {
                    return new GridLength(0);
                }
                return new GridLength(1, GridUnitType.Star);
            }
        }
        /// <summary>
        /// 下方界面的高度
        /// 当前界面没有了,高度为0
        /// 否则高度自动填充
        /// </summary>
        public GridLength BarChartHeight
        {
            get
            {
                if (!isBarChartVisibility)
                {
                    return new GridLength(0);
                }
                return new GridLength(1, GridUnitType.Star);
            }
        }
        /// <summary>
        /// Writes the backing field and bypasses the generated setter, so IsChartVisibility raises
        /// no notification. Only the two row heights are refreshed.
        /// </summary>
        public void SetChart1Visible(bool visible)
        {
            isChartVisibility = visible;
            OnPropertyChanged(nameof(ChartHeight));
            OnPropertyChanged(nameof(BarChartHeight));
        }
        public void SetChart2Visible(bool visible)
        {
            isBarChartVisibility = visible;
            OnPropertyChanged(nameof(ChartHeight));
            OnPropertyChanged(nameof(BarChartHeight));
        }
        /// <summary>
        /// Flips the lower chart and updates the button text in the same step, so the text always
        /// names the action the next press will take.
        /// </summary>
        [RelayCommand]
        private void ChangeBarchartVisibility()
        {
            //当前界面的显示与隐藏取反
            SetChart2Visible(!isBarChartVisibility);
            RefreshShowBarchartContent();
        }
        private void RefreshShowBarchartContent()
        {
            ShowBarchartContent = (string)Application.Current.Resources[isBarChartVisibility ? hideBarchartTitle : showBarchartTitle];
        }
        #endregion

        #region 图表显示数据逻辑
        /// <summary>
        /// 上方与下方图表的初始化
        /// </summary>
        private void InitChart()
        {
            //数据清除
            motorRight_chartHistoryData.Clear();
            // Collections are cleared in place rather than replaced. The series built below and
            // any view bindings keep pointing at the same objects.
            motorLeft_chartHistoryData.Clear();
            foreach (var obj in motorRight_listOnePullChartHistoryData)
            {
                obj.Clear();
            }
            foreach (var obj in motorLeft_listOnePullChartHistoryData)
            {
                obj.Clear();
            }
            motorRight_barchartPeakPowerPoint.Clear();
            motorLeft_barchartPeakPowerPoint.Clear();
            motorRight_barchartStrokeDistPoint.Clear();
            motorLeft_barchartStrokeDistPoint.Clear();
            motorRight_barchartPeakSpeedPoint.Clear();
            motorLeft_barchartPeakSpeedPoint.Clear();

            //显示数据
            ReInitChartShow(true);
            // The right series must be added first, because adding the right column series clears
            // BarchartSeries. Only the peak power collections are charted here; speed and distance
            // bars are used by the popup.
            AddDataPointToSeries(BarchartSeries, MotorRight_barchartPeakPowerPoint, false, true);
            AddDataPointToSeries(BarchartSeries, MotorLeft_barchartPeakPowerPoint, false, false);
        }
        /// <summary>
        /// 图表中添加点
        /// </summary>
        /// <param name="series"></param>
        /// <param name="points"></param>
        /// <param name="isChartData">是上方的图表显示,还是下方的图表显示</param>
        /// <param name="isMotorRight">是不是右手的,是的话顶掉之前的点</param>
        private void AddDataPointToSeries(ObservableCollection<ISeries> series,
            ObservableCollection<ObservablePoint> points,
            bool isChartData,
            bool isMotorRight
            )
        {
            // Line and column series all take their legend name from this one resource key.
            string seriesName = (string)Application.Current.Resources["HistogramECC"];
            if (isChartData)
            {
                //上方图表中的数据
                string colorCode = isMotorRight ? Color1Code : Color2Code;

                series.Add(
                     new LineSeries<ObservablePoint>
                     {
                         Name = seriesName,
                         Values = points,
                         Fill = null,
                         LineSmoothness = 5,
                         Stroke = new SolidColorPaint(SKColor.Parse(colorCode),2.0f ),
                         GeometrySize = 2.0,
                         GeometryStroke = new SolidColorPaint(SKColor.Parse(colorCode))
                         {
                             StrokeThickness = 1
                         },
                         GeometryFill = new SolidColorPaint(SKColor.Parse(colorCode))
                     });
            }
            else
            {
                //下方柱图中得数据
                string colorCode = isMotorRight ? Color1Code : Color2Code;
                ColumnSeries<ObservablePoint>? columnSerie = new ColumnSeries<ObservablePoint>
                {
                    Name = seriesName,
                    Values = points,
                    Stroke = new SolidColorPaint(SKColors.Transparent),
                    Rx = 5,
                    Ry = 5,
                    MaxBarWidth = 25,
                    DataLabelsSize = 12,
                    Padding = 3,
                    DataLabelsPosition = DataLabelsPosition.Right,
                    DataLabelsPadding = new LiveChartsCore.Drawing.Padding(0, 0, 0, 0),
                    DataLabelsPaint = new SolidColorPaint(SKColor.Parse(colorCode)),
                    Fill = new SolidColorPaint(SKColor.Parse(colorCode))
                };
                // Clearing on the right series lets the right-then-left call order rebuild the bar
                // chart from scratch. Only the right series gets the click handler.
                if (isMotorRight)
                {
                    //右手顶掉之前的点
                    series.Clear();
                    columnSerie.ChartPointPointerDown += ColumnSerie_ChartPointPointerDown;
                }
                series.Add(columnSerie);
            }
        }

        /// <summary>
        /// 柱状图中有点被按下了
        /// </summary>
        /// <param name="chart"></param>
        /// <param name="point"></param>
        private void ColumnSerie_ChartPointPointerDown(IChartView chart, LiveChartsCore.Kernel.ChartPoint<ObservablePoint, RoundedRectangleGeometry, LabelGeometry> point)
        {
            //首先还原当前的柱状图的显示状态
            if (BarchartXAxes[0].MinLimit < barchartMinLimit)
            {
                // If the user has panned the bar axis to the left of its start, the default 0.6 to
                // 18.4 window is restored before the stroke lines are shown.
                BarchartXAxes[0].MinLimit = barchartMinLimit;
                BarchartXAxes[0].MaxLimit = barchartMaxLimit;
            }

            if (point?.Visual is null) return;

            // The X of a bar is its stroke number, which matches the archive key written by
            // ArchiveChartPoint.
            ShowSpecifiedChartLine((int)point.Model.X);
        }
        /// <summary>
        /// 显示指定柱状图的Data
        /// </summary>
        /// <param name="index"></param>
        private void ShowSpecifiedChartLine(int index)
        {
            // 0 selects the power line and 1 the speed line, following the current upper-chart
            // mode.
            int chartdataIndex = !chartPowerShow ? 1 : 0;

            // The archived points go into collections of their own, so the live lines of a stroke
            // in progress keep their samples for its archive and bars.
            var rightPoints = new ObservableCollection<ObservablePoint>();
            var leftPoints = new ObservableCollection<ObservablePoint>();

            // Index k is looked up while it does not exceed the number of archived strokes.
            // Archive keys run from 1 to Count, so every bar number in that range is found.
            var rightHistory = motorRight_chartHistoryData.Count >= index ? motorRight_chartHistoryData[index][chartdataIndex] : null;
            var leftHistory = motorLeft_chartHistoryData.Count >= index ? motorLeft_chartHistoryData[index][chartdataIndex] : null;

            if (rightHistory != null)
            {
                foreach (var point in rightHistory)
                {
                    rightPoints.Add(point);
                }
            }
            if (leftHistory != null)
            {
                foreach (var point in leftHistory)
                {
                    leftPoints.Add(point);
                }
            }
            // The upper chart shows them until the next OnePullStarted puts the live lines back.
            ChartSeries.Clear();
            AddDataPointToSeries(ChartSeries, rightPoints, true, true);
            AddDataPointToSeries(ChartSeries, leftPoints, true, false);
            archivedStrokeShown = true;
        }

        /// <summary>
        /// 向图上添加点
        /// 这个方法内适合做UI更新
        /// </summary>
        /// <param name="sample"></param>
        private void AddChartPointToChart(CleanDeviceData sample)
        {

            // Each arm keeps three live lines in a fixed order used throughout the class: 0 power,
            // 1 speed, 2 distance. Power is speed × strength × 9.8, and x is the sample time
            // rounded to two decimals.
            var targetUiData = sample.motorId == Enum_Motor_Index_Flag.Motor1 ? this.motorRight_listOnePullChartHistoryData : this.motorLeft_listOnePullChartHistoryData;

            var x = Math.Round((double)sample.timeFlag, 2);
            var y = sample.speed * sample.strength * 9.8;
            var ySpeed = (double)(sample.speed);
            var yDisp = (double)sample.disp;
            targetUiData[0].Add(new ObservablePoint(x, y));
            targetUiData[1].Add(new ObservablePoint(x, ySpeed));
            targetUiData[2].Add(new ObservablePoint(x, yDisp));
        }
        /// <summary>
        /// 下方柱状图中添加点
        /// </summary>
        /// <param name="isMotorRight"></param>
        private void AddBarPointToChart(bool isMotorRight)
        {
            var motor_barchartPeakPowerPoint = isMotorRight ? this.MotorRight_barchartPeakPowerPoint : this.MotorLeft_barchartPeakPowerPoint;
            var motor_barchartPeakSpeedPoint = isMotorRight ? this.MotorRight_barchartPeakSpeedPoint : this.MotorLeft_barchartPeakSpeedPoint;
            var motor_barchartStrokeDistPoint = isMotorRight ? this.MotorRight_barchartStrokeDistPoint : this.MotorLeft_barchartStrokeDistPoint;
            var powerLine = isMotorRight ? this.motorRight_listOnePullChartHistoryData[0] : this.motorLeft_listOnePullChartHistoryData[0];
            var speedLine = isMotorRight ? this.motorRight_listOnePullChartHistoryData[1] : this.motorLeft_listOnePullChartHistoryData[1];
            var distLine = isMotorRight ? this.motorRight_listOnePullChartHistoryData[2] : this.motorLeft_listOnePullChartHistoryData[2];
            //添加峰值动力点
            var y = Math.Round((double)powerLine.Where(o => o.Y >= 0).Select(o => o.Y).Max(), 0);
            var ySpeed = Math.Round((double)speedLine.Where(o => o.Y >= 0).Select(o => o.Y).Max(), 2);
            var yStrokeDist = Math.Round((double)distLine.Where(o => o.Y >= 0).Select(o => o.Y).Max(), 2);
            // Count + 1 numbers the bars 1, 2, 3 and so on per arm. The three collections grow
            // together, so their x values always match.
            var x = motor_barchartPeakPowerPoint.Count + 1;
            var xSpeed = motor_barchartPeakSpeedPoint.Count + 1;
            var xStrokeDist = motor_barchartStrokeDistPoint.Count + 1;
            motor_barchartPeakPowerPoint.Add(new ObservablePoint(x, y));
            motor_barchartPeakSpeedPoint.Add(new ObservablePoint(xSpeed, ySpeed));
            motor_barchartStrokeDistPoint.Add(new ObservablePoint(xStrokeDist, yStrokeDist));
            //如果已经大于18个点了,就要设置图表zoom和最大最小值的自动设置
            if (x > barchartMaxLimit)
            {
                // Both arms share the axis, so only the first arm to add bar x moves the window;
                // the other arm's bar x already lies inside it.
                if (x > (isMotorRight ? this.MotorLeft_barchartPeakPowerPoint : this.MotorRight_barchartPeakPowerPoint).Count)
                {
                    //设置限制范围,右边限制往前移动一位
                    BarchartXAxes[0].MinLimit = BarchartXAxes[0].MinLimit + 1;
                    // Both limits move together, so the window stays 17.8 wide and the newest bar
                    // stays at its right edge. Example: bar 20 moves it from 1.6 to 19.4 to 2.6 to
                    // 20.4.
                    BarchartXAxes[0].MaxLimit = BarchartXAxes[0].MaxLimit + 1;
                }
                // Panning along X is enabled only once there are more bars than the window holds,
                // so earlier strokes can be dragged back into view.
                BarchartZooMode = LiveChartsCore.Measure.ZoomAndPanMode.X;
            }
            else
            {
                // Up to 18 bars everything fits, so zoom and pan stay off.
                BarchartZooMode = LiveChartsCore.Measure.ZoomAndPanMode.None;
            }
        }
        /// <summary>
        /// 每当有新的一次测试动作开始(右手是right,左手是left)时做的处理
        /// </summary>
        private void NewPullResetChart(bool isMotorRight)
        {
            //清除当前的正在画线
            foreach (var liveLine in isMotorRight ? this.motorRight_listOnePullChartHistoryData : this.motorLeft_listOnePullChartHistoryData)
            {
                // Clears only the chosen arm's three live lines; the other arm's current stroke
                // stays drawn.
                liveLine.Clear();
            }
        }
        /// <summary>
        /// 当前的一次动作结束后,需要存档一次到历次的动作中去
        /// </summary>
        private void ArchiveChartPoint(bool isMotorRight)
        {
            //向历次位置移动
            var targetHistoryData = isMotorRight ? this.motorRight_chartHistoryData : this.motorLeft_chartHistoryData;
            var targetUiData = isMotorRight ? this.motorRight_listOnePullChartHistoryData : this.motorLeft_listOnePullChartHistoryData;
            // Keys are 1-based and follow pull-end order. CopyNew makes independent points, so
            // clearing the live lines at the next OnePullStarted leaves the archive intact.
            targetHistoryData.Add(targetHistoryData.Count + 1, CopyNew(targetUiData));
        }

        /// <summary>
        /// 根据参数来重置界面的图标显示
        /// </summary>
        /// <param name="showPower"></param>
        private void ReInitChartShow(bool showPower)
        {
            // 0 picks the power lines and 1 the speed lines of both arms.
            int dataIndex = showPower ? 0 : 1;
            //修改图表Y轴上的文字
            ChartYAxes[0].Name = showPower ? (string)Application.Current.Resources["Training_Chart_YAxisName_Power"] : (string)Application.Current.Resources["Training_Chart_YAxisName_Speed"];

            // Series are rebuilt around the existing live collections. After a switch, the current
            // stroke's other quantity appears at once with the points already recorded.
            ChartSeries.Clear();
            AddDataPointToSeries(ChartSeries, this.motorRight_listOnePullChartHistoryData[dataIndex], true, true);
            AddDataPointToSeries(ChartSeries, this.motorLeft_listOnePullChartHistoryData[dataIndex], true, false);



        }
        #endregion

        #region 当前界面上按键按下后的处理逻辑
        [RelayCommand]
        private void ChangeChartType()
        {
            // Flips the mode, then rebuilds the series; the button text names the mode the next
            // press will switch to.
            chartPowerShow = !chartPowerShow;
            //更新当前界面的内容
            ChangeChartTypeButtonName = chartPowerShow ? ((string)Application.Current.Resources["Training_Chart_ShowSpeed"]) : ((string)Application.Current.Resources["Training_Chart_ShowPower"]);
            ReInitChartShow(chartPowerShow);
        }
        [RelayCommand]
        private void ChangeShowUI(string id)
        {
            // The command parameter is parsed as an int and cast to the page enum. A non-numeric
            // parameter throws a FormatException from int.Parse.
            CurrUIShow = (RalraRia.Model.EnumTrainingPageType)int.Parse(id);
        }
        [RelayCommand]
        private void StopTraining()
        {
            // While the device is offline, a notice is shown and no stop confirmation opens.
            if (!TrainingData.DeviceOnline)
            {
                //离线
                WeakReferenceMessenger.Default.Send(new GlobalNoticeMessage((string)Application.Current.Resources["ALARM_DEVICE_NOT_CONNECT"]));
                return;
            }
            AskStopPageActive = true;
        }
        [RelayCommand]
        private void CancleClose()
        {
            AskStopPageActive = false;
        }
        [RelayCommand]
        private void CloseSure()
        {
            // Sends the exit command to both motors and shows the wait overlay. The view changes
            // only after ExitTrainingModeSuccess has arrived from both, in
            // PowerUnit_MotorControlEventHandler.
            PowerUnit.Set_ExitTraining(Enum_Motor_Index_Flag.Motor1);
            PowerUnit.Set_ExitTraining(Enum_Motor_Index_Flag.Motor2);


            WaitEnterViewShow = true;
            WaitMessage = "";
        }

        /// <summary>
        /// showType must be a name of Enum_PopupDataType, or Enum.Parse throws. The popup receives
        /// the live bar collections, not copies, and ShowDialog blocks this command until the
        /// window closes.
        /// </summary>
        [RelayCommand]
        private void ShowRtPower(string showType)
        {
            //创建一个窗口
            PopUpChartWindow popUpChartWindow = new PopUpChartWindow();
            //创建一个对应的ViewModel
            PopUpChartWindowViewModel viewModel = new PopUpChartWindowViewModel(showType, GetPopupShowData((Enum_PopupDataType)Enum.Parse(typeof(Enum_PopupDataType), showType)));

            popUpChartWindow.DataContext = viewModel;

            popUpChartWindow.ShowDialog();
        }

        [RelayCommand]
        private void NewGroup()
        {
            // Starting a new group while offline only shows a notice; no data is saved or cleared.
            if (!TrainingData.DeviceOnline)
            {
                //离线
                WeakReferenceMessenger.Default.Send(new GlobalNoticeMessage((string)Application.Current.Resources["ALARM_DEVICE_NOT_CONNECT"]));
                return;
            }
            //关闭当前的训练数据,并保存
            CloseTrainingDataSave();
            //数据库保存
            SaveToDb();
            // ClearUIShow empties Motor1Data and Motor2Data, which are the same lists just handed
            // to TrainingData. SaveToDb must run first, and it has already built its record and
            // JSON string by this point.
            ClearUIShow();
            // The next group starts now, and its record takes this as its start time.
            TrainingData.LastTrainingStartTime = DateTime.Now;
            //清除芯片缓存
            PowerUnit.Set_GroupIndexClear(Enum_Motor_Index_Flag.All, true);
        }
        /// <summary>
        /// 保存当前的训练数据到数据库
        /// </summary>
        private void SaveToDb()
        {
            try
            {
                // With no samples from either arm, nothing is saved and no notice is sent.
                if (Motor1Data.Count == 0 && Motor2Data.Count == 0)
                {
                    return;
                }
                var db = HC_DbContext.GetInstance();
                //根据对应的设备和最近训练时间,更新上一次的训练档案
                Swim_TrainingDataModel data = (Swim_TrainingDataModel)TrainingData;
                HC_TrainingHistory history = new HC_TrainingHistory();
                history.guid = Guid.NewGuid();
                history.modeName = data.LastWorkMode;
                history.userId = 0;

                // Peak power and speed use only isCon samples of each arm and count an arm with no
                // samples as 0. The larger arm value is stored, and power is rounded to one
                // decimal.
                history.MaxPower = Math.Round(Math.Max(data.Motor1_Data.Count > 0 ? data.Motor1_Data.Where(o => o.isCon).Select(o => o.power).Max() : 0, data.Motor2_Data.Count > 0 ? data.Motor2_Data.Where(o => o.isCon).Select(o => o.power).Max() : 0), 1);
                history.maxSpeed = Math.Max(data.Motor1_Data.Count > 0 ? data.Motor1_Data.Where(o => o.isCon).Select(o => o.speed).Max() : 0, data.Motor2_Data.Count > 0 ? data.Motor2_Data.Where(o => o.isCon).Select(o => o.speed).Max() : 0);
                // A stroke's last timeFlag is its whole length, because the samples after the pull
                // carry the pull's time as their offset; the strokes' lengths are summed per arm.
                float timeCount = Math.Max(
                                    data.Motor1_Data.Count > 0 ? data.Motor1_Data.GroupBy(o => o.count).Select(group => group.OrderByDescending(item => item.timeFlag).First().timeFlag)
                                    .Sum() : 0,
                                    data.Motor2_Data.Count > 0 ? data.Motor2_Data.GroupBy(o => o.count).Select(group => group.OrderByDescending(item => item.timeFlag).First().timeFlag)
                                    .Sum() : 0);
                history.TimeCount = TimeSpan.FromSeconds(timeCount);
                // Each distinct count value is one stroke; the arm with more strokes sets
                // pullCount.
                history.pullCount = Math.Max(
                    data.Motor1_Data.Count > 0 ? data.Motor1_Data.GroupBy(o => o.count).Count() : 0,
                    data.Motor2_Data.Count > 0 ? data.Motor2_Data.GroupBy(o => o.count).Count() : 0);
                List<List<CleanDeviceData>> pointData = new List<List<CleanDeviceData>>();
                pointData.Add(data.Motor1_Data);
                pointData.Add(data.Motor2_Data);
                // Serialized now, before the lists are cleared, with right-arm samples first and
                // left-arm samples second.
                history.pointData = Newtonsoft.Json.JsonConvert.SerializeObject(pointData);
                history.startTrainingTime = TrainingData.LastTrainingStartTime;
                history.stopTrainingTime = DateTime.Now;
                db.SaveTrainingHistoryAsync(history, 100);
                WeakReferenceMessenger.Default.Send(new GlobalNoticeMessage((string)Application.Current.Resources["Notice_SavedSuccess"]));
            }
            catch (Exception ex)
            {
                // Any exception in the computations or the save call is logged and shown as the
                // failure notice; nothing is rethrown.
                WeakReferenceMessenger.Default.Send(new GlobalNoticeMessage((string)Application.Current.Resources["Notice_SavedFail"]));
                LogHelper.Error(ex.ToString());
            }

        }
        /// <summary>
        /// 所有图表清空
        /// </summary>
        private void ClearUIShow()
        {


            // Resets the real-time panel and every derived percentage to zero so the next group
            // starts blank.
            RtData.ClearData();
            RatioValue.PowerRatio = 0;
            RatioValue.SpeedRatio = 0;
            Attenuation.Atte_Power = 0;
            Attenuation.Atte_Speed = 0;
            Attenuation.Atte_Disp = 0;
            Compare.Compare_Disp = 0;
            Compare.Compare_Power = 0;
            Compare.Compare_Speed = 0;
            Compare.Compare_TotalPower = 0;
            // The set time, the last averages of each arm and the bar window start again with the
            // new group.
            motor1TimeCount = 0;
            motor2TimeCount = 0;
            _rightTempData = new Rt_Temp_Data();
            _leftTempData = new Rt_Temp_Data();
            BarchartXAxes[0].MinLimit = barchartMinLimit;
            BarchartXAxes[0].MaxLimit = barchartMaxLimit;


            // Clearing these lists also empties the lists held by TrainingData, since
            // CloseTrainingDataSave handed over the same objects.
            Motor1Data.Clear();
            Motor2Data.Clear();
            // Rebuilds empty lines and bars. This also clears the stroke archive, so bar numbering
            // and archive keys restart at 1 together.
            InitChart();
        }
        #endregion
        #region 功能函数
        /// <summary>
        /// 深拷贝方法
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static List<ObservableCollection<ObservablePoint>> CopyNew(List<ObservableCollection<ObservablePoint>> source)
        {
            // The outer list and each inner collection are new, and every point is rebuilt, so
            // later edits to the source do not reach the copy.
            List<ObservableCollection<ObservablePoint>> result = new List<ObservableCollection<ObservablePoint>>();

            foreach (var item in source)
            {
                result.Add(CopyNew(item));
            }

            return result;
        }
        public static ObservableCollection<ObservablePoint> CopyNew(ObservableCollection<ObservablePoint> source)
        {
            if (source == null)
            {
                // A null inner collection stays null in the copy instead of throwing.
                return null;
            }
            ObservableCollection<ObservablePoint> result = new ObservableCollection<ObservablePoint>();
            foreach (var item in source)
            {

                // Points created in this class always carry both X and Y, so the null-forgiving
                // reads hold for them.
                result.Add(new ObservablePoint() { X = item.X!.Value, Y = item.Y!.Value });
            }

            return result;
        }
        /// <summary>
        /// 单精度浮点数时间转换TimeSpan
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static TimeSpan FloatToTS(double time)
        {
            // Truncates rather than rounds: 2.7569 gives 2 s 756 ms. Values of 60 or more
            // normalize, so 75.5 becomes 1 min 15.5 s.
            int seconds = (int)time; // 获取秒部分
            int milliseconds = (int)((time - seconds) * 1000); // 获取毫秒部分

            return new TimeSpan(0, 0, 0, seconds, milliseconds);
        }
        /// <summary>
        /// 将指定界面上的点属性发给芯片
        /// </summary>
        private void PanelDataUpdate()
        {
            // Strength 5 is sent to both motors for both boolean flags of Set_Strength. Levels are
            // truncated to int, so 3.7 is sent as 3. This runs at load and after every level
            // change.
            PowerUnit.Set_Strength(Enum_Motor_Index_Flag.Motor1, true, 5);
            PowerUnit.Set_Strength(Enum_Motor_Index_Flag.Motor1, false, 5);
            PowerUnit.Set_Strength(Enum_Motor_Index_Flag.Motor2, true, 5);
            PowerUnit.Set_Strength(Enum_Motor_Index_Flag.Motor2, false, 5);
            PowerUnit.Set_EccSpeedLevel(Enum_Motor_Index_Flag.Motor1, (int)EccSpeedLevel);
            PowerUnit.Set_EccSpeedLevel(Enum_Motor_Index_Flag.Motor2, (int)EccSpeedLevel);
            PowerUnit.Set_WaterResistanceLevel(Enum_Motor_Index_Flag.Motor1, (int)BoatingLevel);
            PowerUnit.Set_WaterResistanceLevel(Enum_Motor_Index_Flag.Motor2, (int)BoatingLevel);
            LogHelper.Debug($"EccSpeed:{EccSpeedLevel}, Boating:{BoatingLevel}");
        }
        /// <summary>
        /// 获取当前所需要的弹出窗口用的数据集合
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private List<ObservableCollection<ObservablePoint>> GetPopupShowData(Enum_PopupDataType type)
        {
            // The result is always [right, left], matching the order the popup view model
            // receives.
            List<ObservableCollection<ObservablePoint>> result = new List<ObservableCollection<ObservablePoint>>();

            ObservableCollection<ObservablePoint> rightData;
            ObservableCollection<ObservablePoint> leftData;
            switch (type)
            {
                case Enum_PopupDataType.PeakPower:
                    rightData = this.MotorRight_barchartPeakPowerPoint;
                    leftData = this.MotorLeft_barchartPeakPowerPoint;
                    break;
                case Enum_PopupDataType.PeakSpeed:
                    rightData = this.MotorRight_barchartPeakSpeedPoint;
                    leftData = this.MotorLeft_barchartPeakSpeedPoint;
                    break;
                case Enum_PopupDataType.StrokeDist:
                    rightData = this.MotorRight_barchartStrokeDistPoint;
                    leftData = this.MotorLeft_barchartStrokeDistPoint;
                    break;
                // Any other enum value falls back to the peak power bars.
                default:
                    rightData = this.MotorRight_barchartPeakPowerPoint;
                    leftData = this.MotorLeft_barchartPeakPowerPoint;
                    break;
            }

            result.Add(rightData);
            result.Add(leftData);
            return result;
        }
        #endregion
        /// <summary>
        /// The generated setter calls this only when the value actually changed. Example: with a
        /// max of 10, Btn_StrengthAdded at 10 sets 11, which is clamped back to 10. That assignment
        /// runs this handler again, which sends 10, and the outer call then sends 10 a second time.
        /// </summary>
        partial void OnBoatingLevelChanged(double value)
        {
            //检查是否超出当前secondPanel的配置范围
            double newValue = Math.Max(BoatingLevel_Config.MinValue, Math.Min(BoatingLevel_Config.MaxValue, value));

            if (BoatingLevel != newValue)
            {
                BoatingLevel = newValue;
            }

            PanelDataUpdate();
        }

        /// <summary>
        /// Clamps in the same way as OnBoatingLevelChanged, so Btn_SpeedAdded and Btn_SpeedReduced
        /// events can never move the level outside the configured range.
        /// </summary>
        partial void OnEccSpeedLevelChanged(double value)
        {
            //检查是否超出当前secondPanel的配置范围
            double newValue = Math.Max(EccSpeedLevel_Config.MinValue, Math.Min(EccSpeedLevel_Config.MaxValue, value));

            if (EccSpeedLevel != newValue)
            {
                EccSpeedLevel = newValue;
            }

            PanelDataUpdate();
        }
    }
}
