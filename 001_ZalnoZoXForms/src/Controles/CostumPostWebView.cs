/*
 * WebView subclass carrying a bindable PostUrl string that defaults to empty and a plain PostData
 * byte array that starts empty; the class stores both without using them itself.
 */
using Xamarin.Forms;

namespace ZalnoZo.XForms.Controles
{
   public class CostumPostWebView : WebView
    {
        public static readonly BindableProperty PostUrlProperty =
           BindableProperty.Create(nameof(PostUrl), typeof(string), typeof(CostumPostWebView), string.Empty);

        public string PostUrl
        {
            get => (string)GetValue(PostUrlProperty);
            set => SetValue(PostUrlProperty, value);
        }
        public byte[] PostData { get; set; } = new byte[0];

        public CostumPostWebView()
        {
            
        }
    }
}
