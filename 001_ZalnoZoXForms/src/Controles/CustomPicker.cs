/*
 * A Picker that moves focus to NextView whenever the selection changes, so forms can chain from
 * one field to the next. It also adds Padding, RightImage and TextAlignement bindable properties.
 * Padding defaults to 5 on each side, RightImage to an empty string, and TextAlignement to Start.
 * Nothing in this class reads them.
 */
using Xamarin.Forms;

namespace ZalnoZo.XForms.Controles
{
    public class CustomPicker : Picker
    {
        public static readonly BindableProperty NextViewProperty =
            BindableProperty.Create(nameof(NextView), typeof(View), typeof(CustomPicker), null);

        public static readonly BindableProperty PaddingProperty =
            BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(CustomPicker), new Thickness(5, 5));

        public static readonly BindableProperty RightImageProperty =
            BindableProperty.Create(nameof(RightImage), typeof(string), typeof(CustomPicker), string.Empty);

        public static readonly BindableProperty TextAlignementProperty =
            BindableProperty.Create(nameof(TextAlignement), typeof(TextAlignment), typeof(CustomPicker), TextAlignment.Start);

        public View NextView { get => (View)GetValue(NextViewProperty); set => SetValue(NextViewProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public string RightImage { get => (string)GetValue(RightImageProperty); set => SetValue(RightImageProperty, value); }
        public TextAlignment TextAlignement { get => (TextAlignment)GetValue(TextAlignementProperty); set => SetValue(TextAlignementProperty, value); }

        public CustomPicker()
        {
            // When NextView is null, nothing is focused.
            SelectedIndexChanged += (sender, e) => NextView?.Focus();
        }
    }
}
