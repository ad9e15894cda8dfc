/*
 * Builds a two-series column chart of peak power for a pop-up window. The constructor sets up the
 * X and Y axes and creates two empty point collections. It wraps each collection in its own column
 * series, then copies the caller's right and left points into them. Because each series holds its
 * collection by reference, those additions are what the chart draws. If the longer side has more
 * points than the default X window holds, the window moves to the end and horizontal zoom and pan
 * is enabled; otherwise zoom is turned off. Clicking a right-side bar restores the default window
 * when the view has been panned left of it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Mvvm.ComponentModel;
using RalraRia.Model;
using LiveChartsCore;
using LiveChartsCore.Defaults;
using LiveChartsCore.Drawing;
using LiveChartsCore.Kernel;
using LiveChartsCore.Kernel.Events;
using LiveChartsCore.Kernel.Sketches;
using LiveChartsCore.Measure;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Drawing.Geometries;
using LiveChartsCore.SkiaSharpView.Painting;
using LiveChartsCore.SkiaSharpView.Painting.Effects;
using LiveChartsCore.SkiaSharpView.Painting.ImageFilters;
using SkiaSharp;

namespace RalraRia.ViewModel.Swim
{
    public partial class PopUpChartWindowViewModel : Horizontal_ViewModelBase
    {
        // Swim
        private const string PrimaryColorHexCode = "#000000";
        private string Color1Code = "#f87272";
        private string Color2Code = "#4898d6";
        /// <summary>
        /// Default X window, 10.8 units wide, used at start and when a click resets the view.
        /// </summary>
        private const double barchartMinLimit = -0.2;
        private const double barchartMaxLimit = 10.6;
        private string seriesNameKey = "";
        [ObservableProperty]
        private ObservableCollection<ISeries> barchartSeries = new ObservableCollection<ISeries>();
        [ObservableProperty]
        private Margin barchartMargin = new Margin(10, 0, 0, -30);
        [ObservableProperty]
        private ZoomAndPanMode barchartZooMode = ZoomAndPanMode.X;
        [ObservableProperty]
        private SolidColorPaint barchartLedgendBackgroundPaint = new SolidColorPaint { Color = SKColors.Transparent };
        [ObservableProperty]
        private SolidColorPaint barchartLedgendTextPaint = new SolidColorPaint { Color = SKColor.Parse(PrimaryColorHexCode) };
        [ObservableProperty]
        private Axis[] barchartXAxes;
        [ObservableProperty]
        private Axis[] barchartYAxes;
        [ObservableProperty]
        private ObservableCollection<ObservablePoint> showDataRightCollection;
        [ObservableProperty]
        private ObservableCollection<ObservablePoint> showDataLeftCollection;
        /// <summary>
        /// Builds one column series that draws the given collection directly, so later additions to
        /// that collection appear in the chart. The series name is looked up in the application
        /// resources under seriesNameKey, and isRight picks the colour. Only the right series gets
        /// the click handler, so clicking a left-side bar does nothing.
        /// </summary>
        private void AddDataPointToSeries(bool isRight,ObservableCollection<ISeries> series, ObservableCollection<ObservablePoint> points)
        {
            string seriesName = (string)(App.Current.Resources[seriesNameKey]);
            string colorCode = isRight ? Color1Code : Color2Code;

            var columnSeries = new ColumnSeries<ObservablePoint>
            {
                Name = seriesName,
                Values = points,
                Stroke = new SolidColorPaint(SKColors.Transparent),  // 数据点样式
                Rx = 5,
                Ry = 5,
                MaxBarWidth = 25,
                DataLabelsSize = 12,
                Padding = 3,
                DataLabelsPosition = DataLabelsPosition.Top,
                DataLabelsPadding = new LiveChartsCore.Drawing.Padding(0, 0, 0, 0),
                DataLabelsPaint = new SolidColorPaint(SKColor.Parse(colorCode)),
                Fill = new SolidColorPaint(SKColor.Parse(colorCode))
        };
            if (isRight)
            {
                columnSeries.ChartPointPointerDown += ColumnSeries_ChartPointPointerDown;
            }
            series.Add(columnSeries);
        }

        /// <summary>
        /// Runs when a bar in the right series is pressed.
        /// </summary>
        private void ColumnSeries_ChartPointPointerDown(IChartView chart, ChartPoint<ObservablePoint, RoundedRectangleGeometry, LabelGeometry> point)
        {
            // 设置绑定属性
            if (BarchartXAxes[0].MinLimit < barchartMinLimit)
            {
                BarchartXAxes[0].MinLimit = barchartMinLimit;
                BarchartXAxes[0].MaxLimit = barchartMaxLimit;
            }
        }

        /// <summary>
        /// showData must hold at least two collections: index 0 is the right side and index 1 the
        /// left. With fewer, AddBarPointToChart throws when it indexes them.
        /// </summary>
        public PopUpChartWindowViewModel(string showDataType,List<ObservableCollection<ObservablePoint>> showData)
        {
            // 初始化轴属性
            BarchartXAxes = new Axis[]
            {
                new Axis { MinStep=1,ForceStepToMin=true,MinLimit = barchartMinLimit, MaxLimit = barchartMaxLimit,LabelsPaint = new SolidColorPaint { Color = SKColors.Black,  SKTypeface = SKFontManager.Default.MatchCharacter('汉')},ZeroPaint = new SolidColorPaint() { Color = SKColors.Gray ,StrokeThickness = 0 },ShowSeparatorLines = false,SeparatorsPaint = new SolidColorPaint(SKColors.Transparent){ StrokeThickness = 0 } }
            };

            BarchartYAxes = new Axis[]
            {
                new Axis
                {
                    ShowSeparatorLines = false,
                    NameTextSize = 12, // 设置 Y 轴名称的字体大小
                    LabelsPaint = new SolidColorPaint(){Color= SKColors.Black ,  SKTypeface = SKFontManager.Default.MatchCharacter('汉')},
                    ZeroPaint = new SolidColorPaint() { Color = SKColors.Gray ,StrokeThickness = 1 },
                    NamePaint = new SolidColorPaint(SKColor.Parse(PrimaryColorHexCode)),
                    Name = (string)(App.Current.Resources["Training_Chart_BarYAxisName_PeakPower"]),
                    MinLimit = 0,
                    SeparatorsPaint = new SolidColorPaint(SKColors.Black) { StrokeThickness=1 }
                }
            };
            // The series are named by the data shown: PeakPower, PeakSpeed or StrokeDist.
            seriesNameKey = "TrainingView_Popup_" + showDataType;
            // The collections must exist before AddDataPointToSeries, because each series keeps
            // the instance it is given.
            ShowDataRightCollection = new ObservableCollection<ObservablePoint>();
            ShowDataLeftCollection = new ObservableCollection<ObservablePoint>();
            AddDataPointToSeries(true, BarchartSeries, ShowDataRightCollection);
            AddDataPointToSeries(false, BarchartSeries, ShowDataLeftCollection);
            // Starts from the default window, which AddBarPointToChart may shift to the newest
            // points.
            BarchartXAxes[0].MinLimit = barchartMinLimit;
            BarchartXAxes[0].MaxLimit = barchartMaxLimit;
            AddBarPointToChart(showData);
        }

        /// <summary>
        /// Copies each point into the bound collections one by one, which keeps the same instances
        /// the series already hold.
        /// </summary>
        private void AddBarPointToChart(List<ObservableCollection<ObservablePoint>> showData)
        {
            
            foreach(var rightValue in showData[0])
            {
                ShowDataRightCollection.Add(rightValue);
            }

            foreach (var leftValue in showData[1])
            {
                ShowDataLeftCollection.Add(leftValue);
            }
            // Uses the longer of the two lists, since the window must cover whichever side has
            // more bars.
            int maxPointCount = (showData[0].Count > showData[1].Count) ? showData[0].Count:showData[1].Count;
            if (maxPointCount > barchartMaxLimit)
            {
                // The window keeps its 10.8-unit width but ends at the point count. With 15
                // points, MinLimit = 15 - 10.6 - 0.2 = 4.2 and MaxLimit = 15. With 11 points, the
                // window runs from 0.2 to 11.
                BarchartXAxes[0].MinLimit = maxPointCount - barchartMaxLimit + barchartMinLimit;
                BarchartXAxes[0].MaxLimit = maxPointCount;
                BarchartZooMode = ZoomAndPanMode.X;
            }
            else
            {
                // With 10 or fewer points everything fits in the default window, so zoom and pan
                // are disabled.
                BarchartZooMode = ZoomAndPanMode.None;
            }
        }
    }
}
