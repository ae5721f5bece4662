/*
 * Renders a bound count as a string repeating one fixed character that many times, so 3 gives
 * three characters and null gives an empty string. Binding back is not supported.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Conveters
{
    public class CountToStartingConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new string((char)0x2605, System.Convert.ToInt32(value ?? 0));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
