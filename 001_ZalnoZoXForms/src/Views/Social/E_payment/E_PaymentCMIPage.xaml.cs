/*
 * Shows the CMI payment HTML held by the view model in a web view and, on the first finished
 * navigation only, runs the view model's script inside it.
 */
using ZalnoZo.XForms.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Social.E_payment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class E_PaymentCMIPage : ContentPage
    {
        E_PaymentViewModel Vm;
        bool isPosted;

        public E_PaymentCMIPage(E_PaymentViewModel vm)
        {
            InitializeComponent();
            Vm = vm;
            webViewCMI.Source = new HtmlWebViewSource { Html = vm.CmiPayementOutput.CMIHtmlContent };
        }

        async void WebViewCMI_Navigated(object sender, WebNavigatedEventArgs e)
        {
            if (isPosted)
                return;
            // Set before the await, so later navigations, including any the script causes, return
            // early.
            isPosted = true;
            await webViewCMI.EvaluateJavaScriptAsync(Vm.JavaScriptBuilderFunction());
        }
    }
}
