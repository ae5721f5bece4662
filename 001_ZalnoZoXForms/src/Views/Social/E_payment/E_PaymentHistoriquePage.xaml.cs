/*
 * Lists payment requests, reloaded on every appearing. A selection stores the item in the view
 * model, marks the type DEMANDE, loads its detail and opens the detail page on the same view
 * model.
 */
using System;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Social.E_payment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class E_PaymentHistoriquePage : BasePage
    {
        E_PaymentViewModel Vm;

        public E_PaymentHistoriquePage(E_PaymentViewModel vm)
        {
            InitializeComponent();
            BindingContext = Vm = vm;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await Vm.GetHistoriqueList();
        }

        async void HistoriqueListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Resetting SelectedItem below raises this handler again with null, which this type
            // test turns away.
            if (!(e.SelectedItem is DtoDemandePaiementEnLigneMobileInitEdit item))
                return;
            HistoriqueListView.SelectedItem = null;
            Vm.SelectedDemandePaymentItem = item;
            Vm.PayementType = EnumPayementType.DEMANDE;
            await Vm.GetDetail();
            await Navigation.PushAsyncSingle(new E_paymentDetailPage { BindingContext = Vm });
        }
    }
}
