/*
 * Builds the report screen for a two-motor session from the shared training data record. When the
 * view loads, it first reads the two theme line colours. It then computes per-motor stroke
 * statistics into two table objects. Finally it groups each motor's samples by stroke, drawing one
 * force line and one speed line per stroke, coloured by motor. Saving writes a single history row
 * that merges both motors, then clears its own enable flag so the session is stored once. The
 * export commands turn a stored download address into a QR code image, which the view shows until
 * it is hidden.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using ZenreVex.Core.Device;
using ZenreVex.Core.Tool;
using ZenreVex.DorraVio.Model.DB;
using RalraRia.Messenger;
using LiveChartsCore;
using LiveChartsCore.Defaults;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Painting;
using SkiaSharp;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Input;
using Application = System.Windows.Application;
using Color = System.Windows.Media.Color;

namespace RalraRia.ViewModel.Swim
{
    public partial class PrintViewModel : Model.Horizontal_ViewModelBase
    {
        /// <summary>
        /// Black, used for axis names and legend text in both charts.
        /// </summary>
        private const string PrimaryColorHexCode = "#000000";
        /// <summary>
        /// Hex codes for the motor 1 and motor 2 line colours. They stay empty until ViewLoad reads
        /// them from the theme resources, and AddDataPointToSeries parses them for every line, so
        /// lines must only be added after they are set.
        /// </summary>
        private string Color1Code;
        private string Color2Code;

        /// <summary>
        /// 电机1
        /// </summary>
        [ObservableProperty]
        private Model.Swim.PrintTableData motor1Table;
        /// <summary>
        /// 电机2
        /// </summary>
        [ObservableProperty]
        private Model.Swim.PrintTableData motor2Table;

        /// <summary>
        /// 保存按钮Enable
        /// </summary>
        [ObservableProperty]
        private bool saveButtonEnable;

        /// <summary>
        /// 二维码显示
        /// </summary>
        [ObservableProperty]
        private bool showQrcode;
        /// <summary>
        /// 导出按钮显示
        /// </summary>
        [ObservableProperty]
        private bool exportButtonShow;

        /// <summary>
        /// 二维码文件路径
        /// </summary>
        [ObservableProperty]
        private string qrCodePath;
        /// <summary>
        /// httpPdf文件路径
        /// </summary>
        [ObservableProperty]
        private string httpPdfFilePath;
        /// <summary>
        /// httpExcel文件路径
        /// </summary>
        [ObservableProperty]
        private string httpExcelFilePath;

        /// <summary>
        /// 力曲线 图例 系列
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<ISeries> strengthTimeChartSeries;
        /// <summary>
        /// Force points per motor, keyed by each sample's stroke count. Every key becomes one
        /// separate line series.
        /// </summary>
        private Dictionary<int, ObservableCollection<ObservablePoint>> m1_chartHistoryData_power;
        private Dictionary<int, ObservableCollection<ObservablePoint>> m2_chartHistoryData_power;
        /// <summary>
        /// 力曲线 图例 X轴
        /// </summary>
        [ObservableProperty]
        private Axis[] strengthTimeChartXAxes;
        /// <summary>
        /// 力曲线 图例 Y轴
        /// </summary>
        [ObservableProperty]
        private Axis[] strengthTimeChartYAxes;

        /// <summary>
        /// 速度曲线 图例 系列
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<ISeries> speedTimeChartSeries;
        /// <summary>
        /// Same layout as the force maps, but with speed as the Y value.
        /// </summary>
        private Dictionary<int, ObservableCollection<ObservablePoint>> m1_chartHistoryData_speed;
        private Dictionary<int, ObservableCollection<ObservablePoint>> m2_chartHistoryData_speed;
        /// <summary>
        /// 速度曲线 图例 X轴
        /// </summary>
        [ObservableProperty]
        private Axis[] speedTimeChartXAxes;
        /// <summary>
        /// 速度曲线 图例 Y轴
        /// </summary>
        [ObservableProperty]
        private Axis[] speedTimeChartYAxes;

        /// <summary>
        /// 背景画笔
        /// </summary>
        [ObservableProperty]
        private SolidColorPaint chartLedgendBackgroundPaint;
        /// <summary>
        /// 文本画笔
        /// </summary>
        [ObservableProperty]
        private SolidColorPaint chartLedgendTextPaint;

        /// <summary>
        /// Assigns the backing fields rather than the generated properties, so no change
        /// notifications fire during construction. The series collections start empty and are only
        /// filled by ViewLoad.
        /// </summary>
        public PrintViewModel()
        {
            Color1Code = "";
            Color2Code = "";
            saveButtonEnable = true;
            qrCodePath = string.Empty;
            httpPdfFilePath = string.Empty;
            httpExcelFilePath = string.Empty;

            strengthTimeChartSeries = new();
            m1_chartHistoryData_power = new();
            m2_chartHistoryData_power = new();
            // Time axis for the force chart. MatchCharacter picks a system font able to draw
            // Chinese glyphs, so localized labels render. Separator lines are switched off and
            // painted transparent.
            strengthTimeChartXAxes = new Axis[]
            {
                new Axis
                {
                    ForceStepToMin = false,
                    Name = (string)Application.Current.Resources["Training_Chart_XAxisName_time"]!,
                    Position = LiveChartsCore.Measure.AxisPosition.Start,
                    NamePaint = new SolidColorPaint(SKColor.Parse(PrimaryColorHexCode)),
                    LabelsPaint = new SolidColorPaint
                    {
                        Color = SKColors.Black,
                        SKTypeface = SKFontManager.Default.MatchCharacter('汉'),
                    },
                    ZeroPaint = new SolidColorPaint
                    {
                        Color = SKColors.Black,
                        StrokeThickness = 0f,
                    },
                    NameTextSize = 20,
                    ShowSeparatorLines = false,
                    SeparatorsPaint = new SolidColorPaint(SKColors.Transparent)
                    {
                        StrokeThickness = 0f
                    }
                }
            };
            // Force axis. It keeps thin gray separators, centred on the labels, as horizontal grid
            // lines.
            strengthTimeChartYAxes = new Axis[]
            {
                new Axis
                {
                    ForceStepToMin = false,
                    NamePaint = new SolidColorPaint(SKColor.Parse(PrimaryColorHexCode)),
                    Name = (string)Application.Current.Resources["Training_Chart_YAxisName_Power"]!,
                     NameTextSize = 20,
                    LabelsPaint = new SolidColorPaint
                    {
                        Color = SKColors.Black,
                        SKTypeface = SKFontManager.Default.MatchCharacter('汉'),
                    },
                    ZeroPaint = new SolidColorPaint
                    {
                        Color = SKColors.Black,
                        StrokeThickness = 0f,
                    },
                    ShowSeparatorLines = true,
                    SeparatorsAtCenter = true,
                    SeparatorsPaint = new SolidColorPaint(SKColors.Gray)
                    {
                        StrokeThickness = 0.5f,
                    },
                }
            };

            speedTimeChartSeries = new();
            m1_chartHistoryData_speed = new();
            m2_chartHistoryData_speed = new();
            // Same style as the force time axis, so both charts line up.
            speedTimeChartXAxes = new Axis[]
            {
                new Axis
                {
                    ForceStepToMin = false,
                    Name = (string)Application.Current.Resources["Training_Chart_XAxisName_time"]!,
                    Position = LiveChartsCore.Measure.AxisPosition.Start,
                    NamePaint = new SolidColorPaint(SKColor.Parse(PrimaryColorHexCode)),
                    LabelsPaint = new SolidColorPaint
                    {
                        Color = SKColors.Black,
                        SKTypeface = SKFontManager.Default.MatchCharacter('汉'),
                    },
                    ZeroPaint = new SolidColorPaint
                    {
                        Color = SKColors.Black,
                        StrokeThickness = 0f,
                    },
                    NameTextSize = 20,
                    ShowSeparatorLines = false,
                    SeparatorsPaint = new SolidColorPaint(SKColors.Transparent)
                    {
                        StrokeThickness = 0f
                    }
                }
            };
            // Differs from the force Y axis only in its name resource.
            speedTimeChartYAxes = new Axis[]
            {
                new Axis
                {
                    ForceStepToMin = false,
                    NamePaint = new SolidColorPaint(SKColor.Parse(PrimaryColorHexCode)),
                    Name = (string)Application.Current.Resources["Training_Chart_YAxisName_Speed"]!,
                    NameTextSize = 20,
                    LabelsPaint = new SolidColorPaint
                    {
                        Color = SKColors.Black,
                        SKTypeface = SKFontManager.Default.MatchCharacter('汉'),
                    },
                    ZeroPaint = new SolidColorPaint
                    {
                        Color = SKColors.Black,
                        StrokeThickness = 0f,
                    },
                    ShowSeparatorLines = true,
                    SeparatorsAtCenter = true,
                    SeparatorsPaint = new SolidColorPaint(SKColors.Gray)
                    {
                        StrokeThickness = 0.5f,
                    }
                }
            };

            // Legend paints: no background fill, with text in the primary black.
            chartLedgendBackgroundPaint = new SolidColorPaint { Color = SKColors.Transparent };
            chartLedgendTextPaint = new SolidColorPaint { Color = SKColor.Parse(PrimaryColorHexCode) };

            motor1Table = new();
            motor2Table = new();

            // The command passes in the view's Grid, which ViewLoad receives but never reads.
            ViewLoadCommand = new RelayCommand<Grid>(ViewLoad);
        }

        public ICommand ViewLoadCommand { get; }
        /// <summary>
        /// Runs once when the view loads. The order of steps matters: colours first, then tables,
        /// then point maps, then series. Everything sits inside one try block.
        /// </summary>
        private void ViewLoad(Grid grid)
        {
            LogHelper.Debug($"PrintView Load");
            try
            {
                // Both resources must be Color values; any other type throws here, and nothing
                // below runs.
                var Color1 = (Color)Application.Current.Resources["ChartColor1"];
                Color1Code = ColorHelper.ToHexWithAlpha(Color1);

                var Color2 = (Color)Application.Current.Resources["ChartColor2"];
                Color2Code = ColorHelper.ToHexWithAlpha(Color2);

                // TrainingData must hold a swim model with both motor lists set; motor 1 feeds
                // Motor1Table and motor 2 feeds Motor2Table.
                Model.Swim.Swim_TrainingDataModel swimData = (Model.Swim.Swim_TrainingDataModel)TrainingData;
                CalcTableData(swimData.Motor1_Data, Motor1Table);
                CalcTableData(swimData.Motor2_Data, Motor2Table);

                FillPowerChartLineData(swimData.Motor1_Data, m1_chartHistoryData_power);
                FillPowerChartLineData(swimData.Motor2_Data, m2_chartHistoryData_power);
                FillSpeedChartLineData(swimData.Motor1_Data, m1_chartHistoryData_speed);
                FillSpeedChartLineData(swimData.Motor2_Data, m2_chartHistoryData_speed);

                // Motor 1 strokes take the first colour and motor 2 strokes the second, adding one
                // line per stroke to each chart.
                foreach (var stroke in m1_chartHistoryData_power)
                {
                    AddDataPointToSeries(StrengthTimeChartSeries, stroke.Value, true);
                }
                foreach (var stroke in m2_chartHistoryData_power)
                {
                    AddDataPointToSeries(StrengthTimeChartSeries, stroke.Value, false);
                }

                foreach (var stroke in m1_chartHistoryData_speed)
                {
                    AddDataPointToSeries(SpeedTimeChartSeries, stroke.Value, true);
                }
                foreach (var stroke in m2_chartHistoryData_speed)
                {
                    AddDataPointToSeries(SpeedTimeChartSeries, stroke.Value, false);
                }
            }
            catch (Exception ex)
            {
                // Any failure skips the remaining steps. Tables or series already filled before
                // the failure stay on screen.
                LogHelper.Error($"{ex}");
            }

        }
        /// <summary>
        /// Computes one motor's table from its samples. Samples are grouped by count, which gives
        /// one group per stroke, and only isCon true samples drive the power, speed and
        /// displacement figures. Example: three strokes averaging 120, 100 and 90 power give
        /// TotalPower 310, MaxPower 120 and AttePower (120 − 90) / 120 = 0.25.
        /// </summary>
        private void CalcTableData(List<CleanDeviceData> motorData, Model.Swim.PrintTableData showData)
        {
            // An empty list, such as for an unused motor, leaves the table at its defaults.
            if (motorData.Count == 0)
            {
                return;
            }
            // Splits samples by isCon, so each stroke has an isCon true group and an isCon false
            // group under the same count.
            var conStrokes = motorData.Where(o => o.isCon).GroupBy(o => o.count);
            var nonConStrokes = motorData.Where(o => !o.isCon).GroupBy(o => o.count);

            var avgSpeedPerStroke = conStrokes.Select(g => g.Average(i => i.speed));
            // Per-stroke average of speed × 9.8 × strength; every power figure below is derived
            // from it.
            var avgPowerPerStroke = conStrokes.Select(g => g.Average((i => i.speed * 9.8 * i.strength)));
            var maxDispPerStroke = conStrokes.Select(g => g.Max(i => i.disp));

            // Lowest per-stroke power; it is used only for AttePower.
            var minPower = (float)avgPowerPerStroke.Min();
            // Counts distinct count values across both isCon groups, so a stroke is counted even
            // if it has only one phase.
            showData.PullCount = motorData.GroupBy(o => o.count).Count();
            // Number of samples divided by the sum of all timeFlag values, times 60. Example: 300
            // samples whose timeFlag values sum to 600 give 30.
            showData.PullFreq = motorData.Count > 0 ? (motorData.Count / motorData.Sum(o => o.timeFlag) * 60) : 0;
            // For each isCon false stroke, takes the timeFlag of its last sample in list order and
            // adds them up. Example: strokes ending at 1.5 and 1.8 give 3.3.
            showData.PullTimes = nonConStrokes.Select(o => o.LastOrDefault().timeFlag).Sum();

            // Sum of each stroke's largest disp.
            showData.TotalDisp = maxDispPerStroke.Sum(x => x);
            showData.TotalPower = (float)avgPowerPerStroke.Sum(x => x);
            showData.AvgSpeed = avgSpeedPerStroke.Average(x => x);
            showData.MaxPower = (float)avgPowerPerStroke.Max(x => x);
            showData.AttePower = (showData.MaxPower - minPower) / showData.MaxPower;
            // Relative spread of the per-stroke average speeds. Example: a highest of 1.2 and a
            // lowest of 0.9 give (1.2 − 0.9) / 1.2 = 0.25.
            showData.AtteSpeed = (avgSpeedPerStroke.Max(x => x) - avgSpeedPerStroke.Min(x => x)) / avgSpeedPerStroke.Max(x => x);
            // Same spread formula, applied to the per-stroke maximum disp.
            showData.AtteDisp = (maxDispPerStroke.Max(x => x) - maxDispPerStroke.Min(x => x)) / maxDispPerStroke.Max(x => x);
        }

        [RelayCommand]
        private void GoBack()
        {
            // After-training prints switch to the mode selection view. All other print types send
            // a go-back message targeting that same view.
            if (((Model.Swim.Swim_TrainingDataModel)TrainingData).PrintType == Model.ENUM_PRINT_TYPE.AfterTrainingPrint)
            {
                WeakReferenceMessenger.Default.Send<ChangeViewMessage>(new ChangeViewMessage(Model.EnumUcType.ModelSelectView));
            }
            else
            {
                WeakReferenceMessenger.Default.Send<GoBackViewMessage>(new GoBackViewMessage(Model.EnumUcType.ModelSelectView));
            }
        }

        [RelayCommand]
        private void SaveToDb()
        {
            // The flag is cleared after a successful save, so repeated clicks cannot write a
            // second row for the same session.
            if (SaveButtonEnable)
            {
                try
                {
                    var dbContext = ZenreVex.DorraVio.MotorModel.DB.HC_DbContext.GetInstance();
                    var swimData = (Model.Swim.Swim_TrainingDataModel)TrainingData;

                    // Merges both motors into one row. MaxPower and maxSpeed take the larger isCon
                    // true maximum of the two motors, with MaxPower rounded to one decimal.
                    // TimeCount groups samples by count, one group a stroke, and sums each stroke's
                    // last timeFlag, which is its whole length, as seconds. pullCount takes
                    // the larger distinct-stroke count. The raw samples of both motors are stored
                    // as a JSON list of two lists, motor 1 first.
                    var data = new HC_TrainingHistory()
                    {
                        guid = Guid.NewGuid(),
                        modeName = swimData.LastWorkMode,
                        userId = 0,
                        MaxPower = Math.Round(Math.Max(swimData.Motor1_Data.Count > 0 ? swimData.Motor1_Data.Where(o => o.isCon).Select(o => o.power).Max() : 0, swimData.Motor2_Data.Count > 0 ? swimData.Motor2_Data.Where(o => o.isCon).Select(o => o.power).Max() : 0), 1),
                        maxSpeed = Math.Max(swimData.Motor1_Data.Count > 0 ? swimData.Motor1_Data.Where(o => o.isCon).Select(o => o.speed).Max() : 0, swimData.Motor2_Data.Count > 0 ? swimData.Motor2_Data.Where(o => o.isCon).Select(o => o.speed).Max() : 0),
                        TimeCount = TimeSpan.FromSeconds(Math.Max(
            swimData.Motor1_Data.Count > 0 ? swimData.Motor1_Data
                .GroupBy(o => o.count)
                .Select(group => group.OrderByDescending(item => item.timeFlag).First().timeFlag)
                .Sum() : 0,
            swimData.Motor2_Data.Count > 0 ? swimData.Motor2_Data
                .GroupBy(o => o.count)
                .Select(group => group.OrderByDescending(item => item.timeFlag).First().timeFlag)
                .Sum() : 0)),
                        pullCount = Math.Max(swimData.Motor1_Data.Count > 0 ? swimData.Motor1_Data.GroupBy(o => o.count).Count() : 0, swimData.Motor2_Data.Count > 0 ? swimData.Motor2_Data.GroupBy(o => o.count).Count() : 0),
                        pointData = Newtonsoft.Json.JsonConvert.SerializeObject(new List<List<CleanDeviceData>>()
                        {
                        swimData.Motor1_Data,
                        swimData.Motor2_Data
                        }),
                        startTrainingTime = TrainingData.LastTrainingStartTime,
                        stopTrainingTime = DateTime.Now,
                    };

                    // The flag is only cleared if this call returns without throwing, so a failed
                    // save leaves the button active for another try.
                    dbContext.SaveTrainingHistoryAsync(data, 100);
                    SaveButtonEnable = false;
                    WeakReferenceMessenger.Default.Send<GlobalNoticeMessage>(new GlobalNoticeMessage((string)(Application.Current.Resources["Notice_SavedSuccess"]!)));
                }
                catch (Exception ex)
                {
                    // On failure the user sees the fail notice and the full exception is logged.
                    WeakReferenceMessenger.Default.Send<GlobalNoticeMessage>(new GlobalNoticeMessage((string)(Application.Current.Resources["Notice_SavedFail"]!)));
                    LogHelper.Error($"{ex.ToString()}");
                }
            }
        }

        [RelayCommand]
        private void ExportPDF()
        {
            // Encodes the PDF download address into a QR image and shows it. The view displays the
            // file whose path GenerateQrCode returns.
            ShowQrcode = true;
            QrCodePath = QrCodeGenerator.GenerateQrCode(httpPdfFilePath);
        }
        [RelayCommand]
        private void ExportExcel()
        {
            // Same as the PDF export, but using the Excel address.
            ShowQrcode = true;
            QrCodePath = QrCodeGenerator.GenerateQrCode(httpExcelFilePath);
        }
        [RelayCommand]
        private void HiddenQrCode()
        {
            // Only hides the overlay. QrCodePath keeps the last image path until the next export
            // replaces it.
            ShowQrcode = false;
        }

        /// <summary>
        /// Appends one line for one stroke. isMotor1 is true for motor 1 and selects Color1Code,
        /// otherwise Color2Code. Every line gets the same HistogramECC name, so legend entries
        /// repeat per stroke.
        /// </summary>
        private void AddDataPointToSeries(ObservableCollection<ISeries> series, ObservableCollection<ObservablePoint> points, bool isMotor1)
        {
            var name = (string)(Application.Current.Resources["HistogramECC"]!);
            string strokeColor = isMotor1 ? Color1Code : Color2Code;

            // The line has no area fill, and small markers in the same colour as the line.
            series.Add(new LiveChartsCore.SkiaSharpView.LineSeries<ObservablePoint>
            {
                Name = name,
                Values = points,
                Fill = null,
                LineSmoothness = 5,
                Stroke = new SolidColorPaint(SKColor.Parse(strokeColor), 2f),
                GeometrySize = 2,
                GeometryStroke = new SolidColorPaint(SKColor.Parse(strokeColor))
                {
                    StrokeThickness = 1,
                },
                GeometryFill = new SolidColorPaint(SKColor.Parse(strokeColor)) { },
            });
        }

        /// <summary>
        /// Groups samples by count and stores one point list per stroke. x is timeFlag and y is
        /// power, in the list's sample order.
        /// </summary>
        private void FillPowerChartLineData(List<CleanDeviceData> cleanData, Dictionary<int, ObservableCollection<ObservablePoint>> chartpoints)
        {
            var groupedByIndex = cleanData.GroupBy(o => o.count);

            foreach (var indexGroup in groupedByIndex)
            {
                // Creating an empty entry here has no lasting effect, because the assignment below
                // always replaces it.
                if (!chartpoints.ContainsKey(indexGroup.Key))
                {
                    chartpoints[indexGroup.Key] = new ObservableCollection<ObservablePoint>();
                }

                var points = new ObservableCollection<ObservablePoint>();
                foreach (var item in indexGroup)
                {
                    points.Add(new ObservablePoint(item.timeFlag, item.power));
                }
                // Replaces rather than appends, so filling the map again overwrites a stroke's
                // earlier points instead of doubling them.
                chartpoints[indexGroup.Key] = points;
            }
        }
        /// <summary>
        /// Mirrors FillPowerChartLineData but plots speed as the Y value.
        /// </summary>
        private void FillSpeedChartLineData(List<CleanDeviceData> cleanData, Dictionary<int, ObservableCollection<ObservablePoint>> chartpoints)
        {
            var groupedByIndex = cleanData.GroupBy(o => o.count);

            foreach (var indexGroup in groupedByIndex)
            {
                if (!chartpoints.ContainsKey(indexGroup.Key))
                {
                    chartpoints[indexGroup.Key] = new ObservableCollection<ObservablePoint>();
                }

                var points = new ObservableCollection<ObservablePoint>();
                foreach (var item in indexGroup)
                {
                    // x is timeFlag, so each stroke's curve is placed by its own timeFlag values.
                    points.Add(new ObservablePoint(item.timeFlag, item.speed));
                }
                chartpoints[indexGroup.Key] = points;
            }
        }
    }
}
