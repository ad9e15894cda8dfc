using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Core.Uc
{
    /// <summary>
    /// ComboBox that exposes CornerRadius and IconPath as dependency properties so a control
    /// template can bind to them.
    /// </summary>
    public class RoundedComboBox : ComboBox
    {
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register(
            nameof(CornerRadius),
            typeof(CornerRadius),
            typeof(RoundedComboBox),
            new PropertyMetadata(new CornerRadius(0))
        );

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        /// <summary>
        /// The default is a single shared object instance, used as the default for every
        /// RoundedComboBox.
        /// </summary>
        public static readonly DependencyProperty IconPathProperty =
            DependencyProperty.Register(
            nameof(IconPath),
            typeof(object),
            typeof(RoundedComboBox),
            new PropertyMetadata(new object())
        );

        public object IconPath
        {
            get { return GetValue(IconPathProperty); }
            set { SetValue(IconPathProperty, value); }
        }
    }
}
