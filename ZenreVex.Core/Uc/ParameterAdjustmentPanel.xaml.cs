using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents.DocumentStructures;
using ZenreVex.Core.Model;

namespace ZenreVex.Core.Uc
{
    public partial class ParameterAdjustmentPanel : UserControl
    {
        /// <summary>
        /// The flag is static, so it is shared by every panel instance and only guards the
        /// re-entrant set made inside OnActValueChanged.
        /// </summary>
        private static bool _isUpdating = false;

        public static readonly DependencyProperty UnitStrProperty =
           DependencyProperty.Register(nameof(UnitStr), typeof(string), typeof(ParameterAdjustmentPanel),
               new FrameworkPropertyMetadata("Kg")
               {
                   BindsTwoWayByDefault = true,
               });

        public static readonly DependencyProperty SliderStepValueProperty =
       DependencyProperty.Register(nameof(SliderStepValue), typeof(double), typeof(ParameterAdjustmentPanel),
           new FrameworkPropertyMetadata(0.1)
           {
               BindsTwoWayByDefault = true,
           });

        public static readonly DependencyProperty ButtonStepValueProperty =
        DependencyProperty.Register(nameof(ButtonStepValue), typeof(double), typeof(ParameterAdjustmentPanel),
            new FrameworkPropertyMetadata(0.1)
            {
                BindsTwoWayByDefault = true,
            });

        public double ButtonStepValue
        {

            get => (double)GetValue(ButtonStepValueProperty);
            set => SetValue(ButtonStepValueProperty, value);
        }
        public double SliderStepValue
        {

            get => (double)GetValue(SliderStepValueProperty);
            set => SetValue(SliderStepValueProperty, value);
        }

        public string UnitStr
        {

            get => (string)GetValue(UnitStrProperty);
            set => SetValue(UnitStrProperty, value);
        }

        public ParameterAdjustmentPanel()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty ActValue2Property =
            DependencyProperty.Register(nameof(ActValue2), typeof(double), typeof(ParameterAdjustmentPanel),
                new FrameworkPropertyMetadata(0.0,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnActValueChanged));

        public double ActValue2
        {
            get => (double)GetValue(ActValue2Property);
            set => SetValue(ActValue2Property, value);
        }

        public static readonly DependencyProperty MinValueProperty =
            DependencyProperty.Register(nameof(MinValue), typeof(double), typeof(ParameterAdjustmentPanel),
                new PropertyMetadata(0.0, OnRangeChanged));

        public double MinValue
        {
            get => (double)GetValue(MinValueProperty);
            set => SetValue(MinValueProperty, value);
        }

        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.Register(nameof(MaxValue), typeof(double), typeof(ParameterAdjustmentPanel),
                new PropertyMetadata(10.0, OnRangeChanged));

        public double MaxValue
        {
            get => (double)GetValue(MaxValueProperty);
            set => SetValue(MaxValueProperty, value);
        }

        private void slider_StylusUp(object sender, System.Windows.Input.StylusEventArgs e)
        {

        }

        private void slider_StylusMove(object sender, System.Windows.Input.StylusEventArgs e)
        {

        }

        /// <summary>
        /// Keeps ActValue2 inside [MinValue, MaxValue]; e.g. with range 0 to 10, a bound value of
        /// 12.5 is pulled back to 10.
        /// </summary>
        private static void OnActValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var panel = (ParameterAdjustmentPanel)d;
            // Skips the nested change raised by the clamping SetCurrentValue below, so the
            // callback does not run twice for one update.
            if (_isUpdating) return;
            var newValue = (double)e.NewValue;
            var clamped = Math.Max(panel.MinValue, Math.Min(panel.MaxValue, newValue));
            if (clamped != newValue)
            {
                _isUpdating = true;
                // SetCurrentValue changes the effective value without replacing a binding, so a
                // two-way binding on ActValue2 stays in place.
                panel.SetCurrentValue(ActValue2Property, clamped);
                _isUpdating = false;
            }
        }

        /// <summary>
        /// Shared by MinValue and MaxValue; re-clamps the current value whenever either limit
        /// moves. If MinValue exceeds MaxValue, the result is MinValue.
        /// </summary>
        private static void OnRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var panel = (ParameterAdjustmentPanel)d;
            // Assigning through the property setter also triggers OnActValueChanged, which then
            // finds the value already in range.
            panel.ActValue2 = Math.Max(panel.MinValue, Math.Min(panel.MaxValue, panel.ActValue2));
        }
        private void OnPlusClick(object sender, RoutedEventArgs e)
        {
            // Steps by ButtonStepValue; with a step of 1, from 9.5 with a maximum of 10 this
            // gives 10.5, which OnActValueChanged then clamps to 10.
            if (ActValue2 < MaxValue)
            ActValue2 += ButtonStepValue;
        }

        private void OnMinusClick(object sender, RoutedEventArgs e)
        {
            // Mirror of the plus button: steps down by ButtonStepValue, and OnActValueChanged
            // clamps any undershoot back to MinValue.
            if (ActValue2 > MinValue)
                
            
            ActValue2 -= ButtonStepValue;
        }
    }
}
