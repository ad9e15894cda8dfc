using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZenreVex.Core.Uc
{
    /// <summary>
    /// Button that acts as one of a group of selectable buttons: clicking it selects it and clears
    /// IsSelected on sibling RoundedCornerButtons in the nearest Panel ancestor.
    /// </summary>
    public class RoundedCornerButton : Button
    {
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register(
                nameof(CornerRadius),
                typeof(CornerRadius),
                typeof(RoundedCornerButton),
                new PropertyMetadata(new CornerRadius(0)));

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }


        /// <summary>
        /// The default is one object instance shared by all buttons through the metadata.
        /// </summary>
        public static readonly DependencyProperty IconPathProperty =
            DependencyProperty.Register(
            nameof(IconPath),
            typeof(object),
            typeof(RoundedCornerButton),
            new PropertyMetadata(new object()));

        public object IconPath
        {
            get { return GetValue(IconPathProperty); }
            set { SetValue(IconPathProperty, value); }
        }

        /// <summary>
        /// AffectsRender asks for a re-render on change, and the callback passes the new path on to
        /// UpdateImageSource.
        /// </summary>
        public static readonly DependencyProperty ImagePathProperty =
            DependencyProperty.Register(
                nameof(ImagePath),
                typeof(string),
                typeof(RoundedCornerButton),
                new FrameworkPropertyMetadata(
                    string.Empty,
                    FrameworkPropertyMetadataOptions.AffectsRender,
                    OnImagePathChanged));

        public string ImagePath
        {
            get => (string)GetValue(ImagePathProperty);
            set => SetValue(ImagePathProperty, value);
        }

        private static void OnImagePathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is RoundedCornerButton button)
            {
                button.UpdateImageSource(e.NewValue as string);
            }
        }

        private void UpdateImageSource(string imagePath)
        {
        }

        /// <summary>
        /// Set by the click handler; it is not mutually exclusive unless the buttons share the same
        /// nearest Panel ancestor.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register(
           nameof(IsSelected),
           typeof(bool),
           typeof(RoundedCornerButton),
           new PropertyMetadata(false));

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }


        public static readonly DependencyProperty ImageWidthProperty =
          DependencyProperty.Register(
              nameof(ImageWidth),
              typeof(double),
              typeof(RoundedCornerButton),
              new PropertyMetadata(16.0));

        public double ImageWidth
        {
            get { return (double)GetValue(ImageWidthProperty); }
            set { SetValue(ImageWidthProperty, value); }
        }

        public static readonly DependencyProperty ImageHeightProperty =
            DependencyProperty.Register(
                nameof(ImageHeight),
                typeof(double),
                typeof(RoundedCornerButton),
                new PropertyMetadata(16.0));

        public double ImageHeight
        {
            get { return (double)GetValue(ImageHeightProperty); }
            set { SetValue(ImageHeightProperty, value); }
        }

        /// <summary>
        /// The default gives a 5-unit left margin, a gap between the image and the text.
        /// </summary>
        public static readonly DependencyProperty ImageTextSpacingProperty =
            DependencyProperty.Register(
                nameof(ImageTextSpacing),
                typeof(Thickness),
                typeof(RoundedCornerButton),
                new PropertyMetadata(new Thickness(5, 0, 0, 0)));

        public Thickness ImageTextSpacing
        {
            get { return (Thickness)GetValue(ImageTextSpacingProperty); }
            set { SetValue(ImageTextSpacingProperty, value); }
        }

        public RoundedCornerButton()
        {
            // Subscribed in the constructor so every instance takes part in group selection
            // without extra XAML.
            this.Click += OnSelectableButtonClick;
        }

        private void OnSelectableButtonClick(object sender, RoutedEventArgs e)
        {
            // 找到父容器
            var parent = VisualTreeHelper.GetParent(this);
            // Walks up the visual tree to the first Panel; buttons wrapped in templates or other
            // containers still find their group panel.
            while (parent != null && !(parent is Panel))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            if (parent is Panel panel)
            {
                // Each child of that Panel is either a button or a wrapper holding one button, such
                // as an item container or a Border; buttons in a nested Panel keep their state.
                foreach (DependencyObject child in panel.Children)
                {
                    DependencyObject item = child;
                    while (!(item is RoundedCornerButton) && !(item is Panel) && VisualTreeHelper.GetChildrenCount(item) == 1)
                    {
                        item = VisualTreeHelper.GetChild(item, 0);
                    }
                    if (item is RoundedCornerButton btn && btn != this)
                    {
                        btn.IsSelected = false;
                    }
                }
            }

            // 切换自己的状态
            IsSelected = true;
        }
    }
}
