/*
 * Extends the platform date picker with bindable appearance settings (border, corner radius,
 * padding, a right-side image) and a focus hand-off: once the user picks a date, focus moves to
 * the view held in NextView. Each setting's CLR wrapper reads and writes through GetValue and
 * SetValue, so XAML bindings and styles can set it. The constructor wires the focus hand-off and
 * fixes the height on iOS.
 */
using Xamarin.Forms;

namespace ZalnoZo.XForms.Controles
{
    public class CustomDatePicker : DatePicker
    {

        public static readonly BindableProperty RightImageProperty =
      BindableProperty.Create(propertyName: "RightImage", returnType: typeof(string), typeof(CustomDatePicker), defaultValue: string.Empty, BindingMode.OneWay);

        /// <summary>
        /// Defaults to true and binds TwoWay, so a value the control writes reaches a bound source.
        /// </summary>
        public static readonly BindableProperty IsHasBorderProperty =
      BindableProperty.Create(propertyName: "IsHasBorder", returnType: typeof(bool), typeof(CustomDatePicker), defaultValue: true, BindingMode.TwoWay);

        public static readonly BindableProperty PaddingProperty =
      BindableProperty.Create(propertyName: "Padding", returnType: typeof(Thickness), typeof(CustomDatePicker), defaultValue: new Thickness(5,5), BindingMode.OneWay);

        public static readonly BindableProperty IsCustomProperty =
      BindableProperty.Create(propertyName: "IsCustom", returnType: typeof(bool), typeof(CustomDatePicker), defaultValue: false, BindingMode.TwoWay);

        public static readonly BindableProperty BorderColorProperty =
      BindableProperty.Create(propertyName: "BorderColor", returnType: typeof(Color), typeof(CustomDatePicker), defaultValue: Color.Transparent, BindingMode.TwoWay);

        /// <summary>
        /// Whole-number corner radius, 5 unless set; unlike CustomEditor, nothing here recomputes
        /// it from the control's height.
        /// </summary>
        public static readonly BindableProperty CornerRaduisProperty =
      BindableProperty.Create(propertyName: "CornerRaduis", returnType: typeof(int), typeof(CustomDatePicker), defaultValue: 5, BindingMode.OneWay);

        public static readonly BindableProperty BorderWidthProperty =
      BindableProperty.Create(propertyName: "BorderWidth", returnType: typeof(int), typeof(CustomDatePicker), defaultValue: 1, BindingMode.OneWay);

        /// <summary>
        /// Target for focus after a date is chosen; null by default, which leaves focus where it
        /// is.
        /// </summary>
        public static readonly BindableProperty NextViewProperty =
      BindableProperty.Create(propertyName: "NextView", returnType: typeof(View), typeof(Entry), defaultValue: null, BindingMode.OneWay);

        public string RightImage
        {
            get => (string)GetValue(RightImageProperty);
            set => SetValue(RightImageProperty, value);
        }


        public bool IsHasBorder
        {
            get => (bool)GetValue(IsHasBorderProperty);
            set => SetValue(IsHasBorderProperty, value);
        }

        public Thickness Padding
        {
            get => (Thickness)GetValue(PaddingProperty);
            set => SetValue(PaddingProperty, value);
        }

        public bool IsCustom
        {
            get => (bool)GetValue(IsCustomProperty);
            set => SetValue(IsCustomProperty, value);
        }

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }
        public int CornerRaduis
        {
            get => (int)GetValue(CornerRaduisProperty);
            set => SetValue(CornerRaduisProperty, value);
        }

        public int BorderWidth
        {
            get => (int)GetValue(BorderWidthProperty);
            set => SetValue(BorderWidthProperty, value);
        }

        public View NextView
        {
            get => (View)GetValue(NextViewProperty);
            set => SetValue(NextViewProperty, value);
        }

        /// <summary>
        /// The focus hand-off and the iOS height are both applied in the constructor, so they are
        /// in place before the picker is shown or bound.
        /// </summary>
        public CustomDatePicker()
        {
            this.DateSelected += (sender, e) => {
                // The null-conditional call turns an unset NextView into a no-op rather than an
                // error.
                NextView?.Focus();
            };
            // On iOS the height request is fixed at 40, and other platforms keep their native
            // height; a HeightRequest set later in XAML or code replaces this value because it
            // runs after the constructor.
            if (Device.RuntimePlatform == Device.iOS)
                HeightRequest = 40;
        }
    }
}
