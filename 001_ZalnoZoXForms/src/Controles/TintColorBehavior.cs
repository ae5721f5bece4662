/*
 * A behavior that holds a bindable TintColor value for an Image. It overrides no attach or detach
 * hooks.
 */
using Xamarin.Forms;

namespace ZalnoZo.XForms.Controles
{
    public class TintColorBehavior : Behavior<Image>
    {
        public static readonly BindableProperty TintColorProperty =
            BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(TintColorBehavior), Color.Default);

        public Color TintColor
        {
            get => (Color)GetValue(TintColorProperty);
            set => SetValue(TintColorProperty, value);
        }
    }
}
