/*
 * Replaces a null, empty or whitespace-only value with a dash. Any other value is returned as the
 * original object, not its text. Binding back is not supported.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Conveters
{
    public class ValueToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.IsNullOrWhiteSpace(value?.ToString()) ? "-" : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
