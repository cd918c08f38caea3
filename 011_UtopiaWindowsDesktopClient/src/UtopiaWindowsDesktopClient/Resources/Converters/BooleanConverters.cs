/*
 * Two one-way WPF converters that turn a boolean-like value into a Visibility.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace UtopiaWindowsDesktopClient.Resources.Converters
{
    public class BooleanToCollapsedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool result = false;
            // The value's text is parsed, so a bool true or the string "True" in any letter case
            // gives Visible; null, false and unparseable values give Collapsed, which frees the
            // element's layout space.
            return (bool.TryParse(value?.ToString(), out result) && result) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class BooleanToHiddenConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool result = false;
            // Same parsing, but a false result gives Hidden, which keeps the element's layout
            // space.
            return (bool.TryParse(value?.ToString(), out result) && result) ? Visibility.Visible : Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
