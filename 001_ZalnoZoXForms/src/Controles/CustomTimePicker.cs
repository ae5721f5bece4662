using Xamarin.Forms;

namespace ZalnoZo.XForms.Controles
{
    public class CustomTimePicker : TimePicker
    {
        public static readonly BindableProperty TitleLabelProperty =
            BindableProperty.Create(nameof(TitleLabel), typeof(string), typeof(CustomTimePicker), string.Empty);

        public static readonly BindableProperty HTitleProperty =
            BindableProperty.Create(nameof(HTitle), typeof(string), typeof(CustomTimePicker), string.Empty);

        public static readonly BindableProperty IsIconVisibleProperty =
            BindableProperty.Create(nameof(IsIconVisible), typeof(bool), typeof(CustomTimePicker), false);

        public static readonly BindableProperty PaddingProperty =
            BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(CustomTimePicker), new Thickness(5, 5));

        public string TitleLabel { get => (string)GetValue(TitleLabelProperty); set => SetValue(TitleLabelProperty, value); }
        public string HTitle { get => (string)GetValue(HTitleProperty); set => SetValue(HTitleProperty, value); }
        public bool IsIconVisible { get => (bool)GetValue(IsIconVisibleProperty); set => SetValue(IsIconVisibleProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
    }
}
