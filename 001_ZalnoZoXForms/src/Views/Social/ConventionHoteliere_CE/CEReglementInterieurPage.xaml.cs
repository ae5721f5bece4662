/*
 * Shows the internal rules page; Accepter and Refuser raise ChoiceSelectedAcquired with true and
 * false respectively, then close the modal page, so listeners get the choice before the page
 * closes.
 */
using System;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Social.ConventionHoteliere_CE
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CEReglementInterieurPage : BasePage
    {
        public event EventHandler<bool> ChoiceSelectedAcquired;

        public CEReglementInterieurPage(bool dejaAccepte)
        {
            InitializeComponent();
        }

        void Accepter_Clicked(object sender, EventArgs e) => Choisir(true);

        void Refuser_Clicked(object sender, EventArgs e) => Choisir(false);

        async void Choisir(bool choix)
        {
            ChoiceSelectedAcquired?.Invoke(this, choix);
            await Navigation.PopModalAsyncSafe();
        }
    }
}
