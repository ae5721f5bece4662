/*
 * Halves a bound number and returns a double, so 40 gives 20.0; null is treated as 0 and gives 0.
 * Binding back is not supported.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Conveters
{
    public class DoubleToHalfFloatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToDouble(value ?? 0) / 2;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
