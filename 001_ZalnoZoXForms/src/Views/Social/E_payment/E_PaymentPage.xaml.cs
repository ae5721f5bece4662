/*
 * Lists payment lines with a view model of its own, reloaded on every appearing. Selecting a line
 * stores it, marks the type LIGNE, loads its detail and opens the detail page bound to the same
 * view model.
 */
using System;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Social.E_payment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class E_PaymentPage : BasePage
    {
        E_PaymentViewModel Vm;

        public E_PaymentPage()
        {
            InitializeComponent();
            BindingContext = Vm = new E_PaymentViewModel();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await Vm.GetPaymentList();
        }

        async void PaymentListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (!(e.SelectedItem is DtoLignePaiementEnligneMobile item))
                return;
            // Cleared before the awaits so the row can be chosen again; the null event this raises
            // stops at the type test.
            PaymentListView.SelectedItem = null;
            Vm.SelectedEPaymentItem = item;
            Vm.PayementType = EnumPayementType.LIGNE;
            await Vm.GetDetail();
            await Navigation.PushAsyncSingle(new E_paymentDetailPage { BindingContext = Vm });
        }
    }
}
