/*
 * Gives the payment detail page its row template and its two buttons. The buttons call the view
 * model found in BindingContext, which the list pages set before pushing the page.
 */
using System;
using ZalnoZo.XForms.ViewModels;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Views.Social.E_payment
{
    public partial class E_paymentDetailPage
    {
        private object LoadDataTemplate()
        {
            var stack = new StackLayout { Padding = new Thickness(15, 10) };
            var ligne = new Label { FontAttributes = FontAttributes.Bold };
            // String formats shape each row: a MontantTotal of 150 shows as "150 MAD", and
            // DateExpiration shows as dd/MM/yyyy after "Expire le".
            ligne.SetBinding(Label.TextProperty, new Binding("LignePaiementEnLigneId", stringFormat: "Ligne N° : {0}"));
            var montant = new Label();
            montant.SetBinding(Label.TextProperty, new Binding("MontantTotal", stringFormat: "{0} MAD"));
            var expiration = new Label();
            expiration.SetBinding(Label.TextProperty, new Binding("DateExpiration", stringFormat: "Expire le {0:dd/MM/yyyy}"));
            stack.Children.Add(ligne);
            stack.Children.Add(montant);
            stack.Children.Add(expiration);
            return new ViewCell { View = stack };
        }

        async void btnCancel_Clicked(object sender, EventArgs e)
        {
            // The cast needs BindingContext to be an E_PaymentViewModel; anything else throws.
            await ((E_PaymentViewModel)BindingContext).CancelPayement();
        }

        async void btnPayement_Clicked(object sender, EventArgs e)
        {
            await ((E_PaymentViewModel)BindingContext).SetPayement();
        }
    }
}
