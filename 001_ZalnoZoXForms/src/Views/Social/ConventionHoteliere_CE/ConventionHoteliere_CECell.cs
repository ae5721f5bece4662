/*
 * Draws a card for one hotel offer in code. Labels and the room picker are filled each time the
 * binding context becomes a DtoMobileOffre; tapping Réserver stores a new edit object on the
 * shared view model, built from the offer, the family data and the chosen room, and opens the edit
 * page.
 */
using System.Linq;
using Xamarin.Forms;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.ViewModels;

namespace ZalnoZo.XForms.Views.Social.ConventionHoteliere_CE
{
    public class ConventionHoteliere_CECell : ContentView
    {
        readonly ConventionHoteliere_CEViewModel Vm;
        readonly Label etablissement = new Label { FontAttributes = FontAttributes.Bold };
        readonly Label ville = new Label();
        readonly Label etoiles = new Label();
        readonly Label formule = new Label();
        readonly Label prix = new Label();
        readonly Picker pickerChambre = new Picker { Title = "Chambre" };
        readonly Button btnReserver = new Button { Text = "Réserver" };

        public ConventionHoteliere_CECell(ConventionHoteliere_CEViewModel vm)
        {
            Vm = vm;
            btnReserver.Clicked += async (s, e) =>
            {
                Vm.ConventionHoteliere_CE = new DtoConventionHoteliere_CEEdit
                {
                    Offre = (DtoMobileOffre)BindingContext,
                    MembresFamille = Vm.ConventionHoteliereData.MembresFamille,
                    LienFamilialList = Vm.ConventionHoteliereData.ListeLienFamilial,
                    SelectedVue = System.Math.Max(0, pickerChambre.SelectedIndex) + 1
                };
                await Navigation.PushAsyncSingle(new ConventionHoteliere_CEEditPage(Vm));
            };
            Content = new Frame { Content = new StackLayout { Children = { etablissement, ville, etoiles, formule, prix, pickerChambre, btnReserver } } };
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (!(BindingContext is DtoMobileOffre offre))
                return;
            etablissement.Text = offre.Etablissement;
            ville.Text = offre.Ville;
            // One star per NbrEtoile, so 3 gives "★★★"; a negative count makes the string
            // constructor throw.
            etoiles.Text = new string('★', offre.NbrEtoile);
            formule.Text = offre.formule;
            // Takes the first tariff across all detail rows, skipping rows whose ListeTarifs is
            // null; no tariff leaves the price text empty.
            var tarif = offre.ListeDetailOffre?.SelectMany(d => d.ListeTarifs ?? Enumerable.Empty<TarifModel>()).FirstOrDefault();
            prix.Text = tarif == null ? "" : tarif.Key + " : " + tarif.Value;
            pickerChambre.ItemsSource = offre.ListeDetailOffre?.Where(d => d.IsVisible).Select(d => d.Libelle).ToList();
        }
    }
}
