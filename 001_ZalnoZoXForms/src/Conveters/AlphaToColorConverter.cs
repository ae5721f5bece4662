/*
 * Turns a bound Color, or a non-empty hex string, into that colour with its alpha multiplied by
 * the parameter, which defaults to 1; any other value becomes Transparent. Binding back is not
 * supported.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Conveters
{
    public class AlphaToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var color = value is Color c ? c : value is string hex && !string.IsNullOrEmpty(hex) ? Color.FromHex(hex) : Color.Transparent;
            // The parameter is read with the invariant culture, so "0.5" works on every device
            // locale; #FF0000 with 0.5 gives red at half alpha.
            return color.MultiplyAlpha(System.Convert.ToDouble(parameter ?? 1, CultureInfo.InvariantCulture));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
