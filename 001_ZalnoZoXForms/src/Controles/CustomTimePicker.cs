/*
 * A TimePicker with an added Padding bindable property, defaulting to 5 on each side, which
 * nothing in this class reads.
 */
using Xamarin.Forms;

namespace ZalnoZo.XForms.Controles
{
    public class CustomTimePicker : TimePicker
    {
        public static readonly BindableProperty PaddingProperty =
            BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(CustomTimePicker), new Thickness(5, 5));

        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
    }
}
