// Stand-in (a renderer stand-in) for the LiveCharts 2 WPF control
// LiveChartsCore.SkiaSharpView.WPF.CartesianChart. It draws through LiveChartsCore.SkiaSharpView's
// SKCartesianChart into a WriteableBitmap and hands a mouse press on a data point to its series.
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using LiveChartsCore.Drawing;
using LiveChartsCore.Kernel.Sketches;
using LiveChartsCore.Measure;
using LiveChartsCore.Painting;
using LiveChartsCore.SkiaSharpView.SKCharts;
using SkiaSharp;

namespace LiveChartsCore.SkiaSharpView.WPF
{
    public class CartesianChart : FrameworkElement
    {
        public static readonly DependencyProperty SeriesProperty = Register(nameof(Series), typeof(IEnumerable<ISeries>), null);
        public static readonly DependencyProperty XAxesProperty = Register(nameof(XAxes), typeof(IEnumerable<ICartesianAxis>), null);
        public static readonly DependencyProperty YAxesProperty = Register(nameof(YAxes), typeof(IEnumerable<ICartesianAxis>), null);
        public static readonly DependencyProperty ZoomModeProperty = Register(nameof(ZoomMode), typeof(ZoomAndPanMode), ZoomAndPanMode.None);
        public static readonly DependencyProperty DrawMarginProperty = Register(nameof(DrawMargin), typeof(Margin), null);
        public static readonly DependencyProperty LegendPositionProperty = Register(nameof(LegendPosition), typeof(LegendPosition), LegendPosition.Hidden);
        public static readonly DependencyProperty LegendBackgroundPaintProperty = Register(nameof(LegendBackgroundPaint), typeof(Paint), null);
        public static readonly DependencyProperty LegendTextPaintProperty = Register(nameof(LegendTextPaint), typeof(Paint), null);

        private readonly SKCartesianChart chart = new SKCartesianChart { Background = SKColors.Transparent };
        private readonly DispatcherTimer redrawTimer;
        private readonly List<object> watched = new List<object>();
        private WriteableBitmap? bitmap;
        private bool dirty = true;

        public CartesianChart()
        {
            redrawTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(50), DispatcherPriority.Render, (s, e) => OnRedrawTimer(), Dispatcher);
            redrawTimer.Stop();
            SizeChanged += (s, e) => ScheduleRedraw();
            Loaded += (s, e) => ScheduleRedraw();
            Unloaded += (s, e) => redrawTimer.Stop();
        }

        public IEnumerable<ISeries> Series
        {
            get => (IEnumerable<ISeries>)GetValue(SeriesProperty);
            set => SetValue(SeriesProperty, value);
        }

        public IEnumerable<ICartesianAxis> XAxes
        {
            get => (IEnumerable<ICartesianAxis>)GetValue(XAxesProperty);
            set => SetValue(XAxesProperty, value);
        }

        public IEnumerable<ICartesianAxis> YAxes
        {
            get => (IEnumerable<ICartesianAxis>)GetValue(YAxesProperty);
            set => SetValue(YAxesProperty, value);
        }

        public ZoomAndPanMode ZoomMode
        {
            get => (ZoomAndPanMode)GetValue(ZoomModeProperty);
            set => SetValue(ZoomModeProperty, value);
        }

        public Margin DrawMargin
        {
            get => (Margin)GetValue(DrawMarginProperty);
            set => SetValue(DrawMarginProperty, value);
        }

        public LegendPosition LegendPosition
        {
            get => (LegendPosition)GetValue(LegendPositionProperty);
            set => SetValue(LegendPositionProperty, value);
        }

        public Paint LegendBackgroundPaint
        {
            get => (Paint)GetValue(LegendBackgroundPaintProperty);
            set => SetValue(LegendBackgroundPaintProperty, value);
        }

        public Paint LegendTextPaint
        {
            get => (Paint)GetValue(LegendTextPaintProperty);
            set => SetValue(LegendTextPaintProperty, value);
        }

        private static DependencyProperty Register(string name, Type type, object? defaultValue)
        {
            return DependencyProperty.Register(name, type, typeof(CartesianChart),
                new PropertyMetadata(defaultValue, (d, e) => ((CartesianChart)d).OnChartPropertyChanged(e)));
        }

        private void OnChartPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == SeriesProperty)
            {
                chart.Series = Series ?? Array.Empty<ISeries>();
            }
            else if (e.Property == XAxesProperty)
            {
                chart.XAxes = XAxes ?? new ICartesianAxis[] { new Axis() };
            }
            else if (e.Property == YAxesProperty)
            {
                chart.YAxes = YAxes ?? new ICartesianAxis[] { new Axis() };
            }
            else if (e.Property == ZoomModeProperty)
            {
                // The mode is only passed on to the drawing chart, and this stub handles no mouse
                // wheel or drag input, so the chart never zooms or pans, unlike LiveCharts, which
                // zooms on the wheel and pans on a drag in the set mode.
                chart.ZoomMode = ZoomMode;
            }
            else if (e.Property == DrawMarginProperty)
            {
                chart.DrawMargin = DrawMargin;
            }
            else if (e.Property == LegendPositionProperty)
            {
                chart.LegendPosition = LegendPosition;
            }
            else if (e.Property == LegendBackgroundPaintProperty)
            {
                chart.LegendBackgroundPaint = LegendBackgroundPaint;
            }
            else if (e.Property == LegendTextPaintProperty)
            {
                chart.LegendTextPaint = LegendTextPaint;
            }
            Rewatch();
        }

        // Watches the Series collection, each series and its Values, and each axis, so that a change
        // in any of them redraws the chart.
        private void Rewatch()
        {
            foreach (var item in watched)
            {
                if (item is INotifyCollectionChanged collection)
                {
                    collection.CollectionChanged -= OnSourceChanged;
                }
                if (item is INotifyPropertyChanged notifier)
                {
                    notifier.PropertyChanged -= OnSourceChanged;
                }
            }
            watched.Clear();
            var sources = new List<object?> { Series };
            foreach (var series in Series ?? Enumerable.Empty<ISeries>())
            {
                sources.Add(series);
                sources.Add(series.Values);
            }
            sources.AddRange(XAxes ?? Enumerable.Empty<ICartesianAxis>());
            sources.AddRange(YAxes ?? Enumerable.Empty<ICartesianAxis>());
            foreach (var item in sources.OfType<object>().Distinct())
            {
                if (item is INotifyCollectionChanged collection)
                {
                    collection.CollectionChanged += OnSourceChanged;
                }
                if (item is INotifyPropertyChanged notifier)
                {
                    notifier.PropertyChanged += OnSourceChanged;
                }
                watched.Add(item);
            }
            ScheduleRedraw();
        }

        private void OnSourceChanged(object? sender, EventArgs e)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(() => OnSourceChanged(sender, e)));
                return;
            }
            if (ReferenceEquals(sender, Series) || (sender is ISeries && e is PropertyChangedEventArgs { PropertyName: "Values" }))
            {
                Rewatch();
                return;
            }
            ScheduleRedraw();
        }

        private void ScheduleRedraw()
        {
            dirty = true;
            if (!redrawTimer.IsEnabled)
            {
                redrawTimer.Start();
            }
        }

        private void OnRedrawTimer()
        {
            redrawTimer.Stop();
            InvalidateVisual();
        }

        // Draws the chart again when something changed or the size differs from the last drawing.
        private void DrawChartIfNeeded()
        {
            int width = Math.Max(1, (int)Math.Ceiling(RenderSize.Width));
            int height = Math.Max(1, (int)Math.Ceiling(RenderSize.Height));
            if (!dirty && bitmap != null && bitmap.PixelWidth == width && bitmap.PixelHeight == height)
            {
                return;
            }
            dirty = false;
            chart.Width = width;
            chart.Height = height;
            if (bitmap == null || bitmap.PixelWidth != width || bitmap.PixelHeight != height)
            {
                bitmap = new WriteableBitmap(width, height, 96, 96, PixelFormats.Pbgra32, null);
            }
            using (SKImage image = chart.GetImage())
            {
                var info = new SKImageInfo(width, height, SKColorType.Bgra8888, SKAlphaType.Premul);
                bitmap.Lock();
                image.ReadPixels(info, bitmap.BackBuffer, bitmap.BackBufferStride, 0, 0);
                bitmap.AddDirtyRect(new Int32Rect(0, 0, width, height));
                bitmap.Unlock();
            }
        }

        protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
        {
            var area = new Rect(RenderSize);
            drawingContext.DrawRectangle(Brushes.Transparent, null, area);
            DrawChartIfNeeded();
            drawingContext.DrawImage(bitmap, area);
        }

        // Finds the points under the mouse in the chart as last drawn and hands them to their series,
        // which raises the series' DataPointerDown and ChartPointPointerDown events.
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // A left press is the only pointer input this stub handles, so no tooltip appears when
            // the mouse moves over a point, unlike LiveCharts, which shows tooltips on hover.
            base.OnMouseLeftButtonDown(e);
            DrawChartIfNeeded();
            Point position = e.GetPosition(this);
            var pointer = new LvcPoint((float)position.X, (float)position.Y);
            var found = chart.GetPointsAt(new LvcPointD(position.X, position.Y), FindingStrategy.Automatic, FindPointFor.PointerDownEvent).ToList();
            foreach (var group in found.GroupBy(point => point.Context.Series))
            {
                group.Key.OnDataPointerDown(chart, group, pointer);
            }
            ScheduleRedraw();
        }
    }
}
