/*
 * Moves a marker on a 470-pixel-tall scale to follow the live power value. Each new RTPower is
 * turned into a Y position, and CurrentY is animated there, so any XAML bound to CurrentY follows
 * the power. Zero power sits at the bottom (470) and 1200 sits at the top (0).
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace RalraRia.View.Swim
{
    /// <summary>
    /// RTPowerShowView.xaml 的交互逻辑
    /// </summary>
    public partial class RTPowerShowView : UserControl
    {

        double _startY;
        double _targetY;


        /// <summary>
        /// Scale height in pixels and the power that maps to its top; power outside 0..1200 maps
        /// outside 0..470.
        /// </summary>
        const int totalPixels = 470;
        const int maxPower = 1200;
        public RTPowerShowView()
        {
            InitializeComponent();
            // Starts at the bottom, which matches the position for the default RTPower of 0.
            CurrentY = totalPixels;
        }
        public static readonly DependencyProperty RTPowerProperty =
                DependencyProperty.Register("RTPower", typeof(double), typeof(RTPowerShowView), new PropertyMetadata((double)0, OnActPowerChanged));

        public static readonly DependencyProperty CurrentYProperty =
            DependencyProperty.Register("CurrentY", typeof(double), typeof(RTPowerShowView), new PropertyMetadata((double)0));

        public double RTPower
        {
            get { return (double)GetValue(RTPowerProperty); }
            set { SetValue(RTPowerProperty, value); }
        }
        public double CurrentY
        {
            get { return (double)GetValue(CurrentYProperty); }
            set { SetValue(CurrentYProperty, value); }
        }

        static void OnActPowerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RTPowerShowView uc = (RTPowerShowView)d;
            // Starting from the current value lets a new reading carry on from wherever the marker
            // is now.
            uc._startY = uc.CurrentY;
            uc._targetY = powerToCanvasTop((double)e.NewValue);
            uc.StartAnimation();
        }
        void StartAnimation()
        {
            DoubleAnimation animation = new DoubleAnimation
            {
                From = _startY,
                To = _targetY,
                Duration = TimeSpan.FromSeconds(0.01),
                FillBehavior = FillBehavior.Stop
            };

            // FillBehavior.Stop drops the animated value when the animation ends, so Completed
            // writes the target into CurrentY to keep the marker there.
            animation.Completed += (s, e) => CurrentY = _targetY; BeginAnimation(CurrentYProperty, animation);
        }

        /// <summary>
        /// Example: a power of 600 gives 470 - 600 / 1200 * 470 = 235, the middle of the scale.
        /// </summary>
        static double powerToCanvasTop(double power)
        {
            return totalPixels - power / maxPower * totalPixels;
        }
    }
}
