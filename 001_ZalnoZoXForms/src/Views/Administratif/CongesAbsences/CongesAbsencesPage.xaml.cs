/*
 * Lists leaves and absences from CongeAbsenceViewModel, with the same load, reload and type-filter
 * flow as the attestations page. A load runs on appearing while CanLoadMore holds and on every
 * reload event, and each load rebuilds the type map from the new data, keeping earlier choices by
 * key. Unlike the attestations page, the whole filter result goes to the view model's filter
 * command, and a tapped row has its selection cleared before its details are fetched for the
 * EMPLOYE profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.ViewModels;

namespace ZalnoZo.XForms.Views.Administratif.CongesAbsences
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CongesAbsencesPage : BasePage
    {
        CongeAbsenceViewModel Vm;
        Dictionary<string, bool> TypesCongeAbsence = new Dictionary<string, bool>();

        public CongesAbsencesPage(CongeAbsenceViewModel vm)
        {
            InitializeComponent();
            viewContenuAsync = Content;
            Vm = vm;
            BindingContext = Vm;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (Vm.CanLoadMore)
                await GetCongesAbsences();
        }

        public override void OnPageParamsLoadAcquired(object sender, EventArgs e)
        {
            base.OnPageParamsLoadAcquired(sender, e);
            HidePageAsync(Content, (Color)Application.Current.Resources["BlueColor"], false);
        }

        public override async void OnPageParamsReLoadAcquired(object sender, EventArgs e)
        {
            base.OnPageParamsReLoadAcquired(sender, e);
            await GetCongesAbsences();
        }

        public async Task GetCongesAbsences()
        {
            try
            {
                var conges = await Vm.GetCongeAbsence();
                // Example: a prior map {"X": true} and new Contenu values X, Y and null give {"X":
                // true, "Y": false}; a null CongesAbsencesData gives an empty map.
                TypesCongeAbsence = Vm.CongesAbsencesData?.Select(c => c.Contenu).Where(c => c != null).Distinct()
                    .ToDictionary(c => c, c => TypesCongeAbsence.TryGetValue(c, out var selected) && selected) ?? new Dictionary<string, bool>();
                // Shows the list when at least one entry came back, otherwise the reload view.
                Content = conges.Any() ? ShowPageAsync() : ShowReloadAsync();
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }

        async void Filtrer_Clicked(object sender, EventArgs e)
        {
            var popup = new FiltresCongeAbsencePopup(TypesCongeAbsence.Keys.ToList(), TypesCongeAbsence);
            popup.ParamsFilteredAcquired += (s, filtres) =>
            {
                // Stored so the next popup opens with the choices just made.
                TypesCongeAbsence = filtres.TypeCongeAbsence;
                Vm.Filtrer_Command.Execute(filtres);
            };
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popup);
        }

        async void CongesAbsencesListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                var item = e.SelectedItem as DtoApiAbsencesListe;
                // Clearing the selection on the next line re-enters this handler with null, which
                // returns here.
                if (item == null)
                    return;
                (sender as ListView).SelectedItem = null;
                var details = await Vm.GetAbsenceDetails<DtoApiWsAbsenceDetails>(item.TrId, EnumProfile.EMPLOYE.ToString(), false);
                // Only a non-null answer opens the detail page, which gets the view model, the
                // data part of the answer and the same profile text.
                if (details != null)
                    await Navigation.PushAsyncSingle(new CongesAbsencesDetailPage(Vm, details.data, EnumProfile.EMPLOYE.ToString()), true);
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }

        async void CongesAbsencesListView_Refreshing(object sender, EventArgs e)
        {
            await GetCongesAbsences();
            CongesAbsencesListView.EndRefresh();
        }
    }
}
