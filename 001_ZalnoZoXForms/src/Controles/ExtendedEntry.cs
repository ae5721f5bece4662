/*
 * An Entry with extra bindable properties for validation and styling. Completed moves focus to
 * NextView, which lets fields be chained so that pressing return on one focuses the next.
 */
using Xamarin.Forms;

namespace ZalnoZo.XForms.Controles
{
    public class ExtendedEntry : Entry
    {
        public static readonly BindableProperty HasValidatorProperty =
            BindableProperty.Create(nameof(HasValidator), typeof(bool), typeof(ExtendedEntry), true);

        public static readonly BindableProperty ErrorTextProperty =
            BindableProperty.Create(nameof(ErrorText), typeof(string), typeof(ExtendedEntry), string.Empty);

        public static readonly BindableProperty IsBorderErrorVisibleProperty =
            BindableProperty.Create(nameof(IsBorderErrorVisible), typeof(bool), typeof(ExtendedEntry), false, BindingMode.TwoWay);

        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(ExtendedEntry), Color.Transparent);

        /// <summary>
        /// This hides nothing on Entry. It defaults to 5 horizontal and 5 vertical. HasValidator,
        /// ErrorText, BorderColor and Padding are only stored here, and nothing in this class reads
        /// them.
        /// </summary>
        public static readonly BindableProperty PaddingProperty =
            BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(ExtendedEntry), new Thickness(5, 5));

        public static readonly BindableProperty NextViewProperty =
            BindableProperty.Create(nameof(NextView), typeof(View), typeof(ExtendedEntry), null);

        public bool HasValidator { get => (bool)GetValue(HasValidatorProperty); set => SetValue(HasValidatorProperty, value); }
        public string ErrorText { get => (string)GetValue(ErrorTextProperty); set => SetValue(ErrorTextProperty, value); }
        public bool IsBorderErrorVisible { get => (bool)GetValue(IsBorderErrorVisibleProperty); set => SetValue(IsBorderErrorVisibleProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public View NextView { get => (View)GetValue(NextViewProperty); set => SetValue(NextViewProperty, value); }

        public ExtendedEntry()
        {
            // When NextView is null, completing the entry moves focus nowhere.
            Completed += (sender, e) => NextView?.Focus();
        }
    }
}
