/*
 * Converts a bool, or the string "true" or "false" in any letter case, to the inverse WPF
 * visibility. True collapses the element, while false, null and any other value leave it visible.
 * ConvertBack returns true only for Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ZenreVex.Core.Converter
{
    public class BoolToVisibilityReverse : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null counts as false, so an element bound to a missing value stays shown.
            if (value == null)
                return Visibility.Visible;
            if (value is bool)
            {
                if ((bool)value)
                {
                    return Visibility.Collapsed;
                }
                else return Visibility.Visible;
            }
            else if (value is string)
            {
                // Case is folded, so "True" and "TRUE" also collapse, and any other string falls
                // through to Visible.
                switch (value.ToString().ToLower())
                {
                    case "true":
                        return Visibility.Collapsed;
                    case "false":
                        return Visibility.Visible;
                }
            }

            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return false;
            if (value is Visibility)
            {
                Visibility v = (Visibility)value;
                // Hidden matches neither branch and reaches the final false.
                if (v == Visibility.Collapsed)
                {
                    return true;
                }
                else if (v == Visibility.Visible)
                    return false;
            }
            return false;
        }
    }
}
