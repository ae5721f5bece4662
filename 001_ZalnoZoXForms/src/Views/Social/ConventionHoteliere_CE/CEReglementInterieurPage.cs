using System;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Views.Social.ConventionHoteliere_CE
{
    public class CEReglementInterieurPage : BasePage
    {
        public event EventHandler<bool> ChoiceSelectedAcquired;
        readonly CheckBox chkAccepte = new CheckBox();

        public CEReglementInterieurPage(bool dejaAccepte)
        {
            Title = "Règlement intérieur";
            chkAccepte.IsChecked = dejaAccepte;
            var valider = new Button { Text = "Valider" };
            valider.Clicked += (s, e) =>
            {
                if (!chkAccepte.IsChecked)
                {
                    AppsHelper.Snack("Veuillez accepter le règlement intérieur.");
                    return;
                }
                Choisir(true);
            };
            var annuler = new Button { Text = "Annuler" };
            annuler.Clicked += (s, e) => Choisir(false);
            Content = new ScrollView
            {
                Content = new StackLayout
                {
                    Padding = 20,
                    Children =
                    {
                        new Label { Text = "RÈGLEMENT INTÉRIEUR", FontAttributes = FontAttributes.Bold },
                        new StackLayout { Orientation = StackOrientation.Horizontal, Children = { chkAccepte, new Label { Text = "J'ai lu et j'accepte le règlement intérieur" } } },
                        valider,
                        annuler
                    }
                }
            };
        }

        async void Choisir(bool choix)
        {
            ChoiceSelectedAcquired?.Invoke(this, choix);
            await Navigation.PopModalAsyncSafe();
        }
    }
}
