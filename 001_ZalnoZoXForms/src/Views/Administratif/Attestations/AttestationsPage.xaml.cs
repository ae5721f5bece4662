/*
 * Lists attestations from AttestationsViewModel and keeps a map of attestation types to filter
 * choices. Loading runs when the page appears while the view model can load more, and again on
 * each reload event; each load rebuilds the type map from the new data while keeping earlier
 * choices. The filter button edits that map in a popup and hands the result to the view model's
 * filter command. Tapping an item fetches its details by TrId and opens the detail page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.ViewModels;

namespace ZalnoZo.XForms.Views.Administratif.Attestations
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttestationsPage : BasePage
    {
        AttestationsViewModel Vm;
        /// <summary>
        /// Distinct Contenu values mapped to whether each one is chosen in the filter popup.
        /// </summary>
        Dictionary<string, bool> TypesAttestation = new Dictionary<string, bool>();

        public AttestationsPage(AttestationsViewModel vm)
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
                await GetAttestations();
        }

        public override void OnPageParamsLoadAcquired(object sender, EventArgs e)
        {
            base.OnPageParamsLoadAcquired(sender, e);
            HidePageAsync(Content, (Color)Application.Current.Resources["BlueColor"], false);
        }

        public override async void OnPageParamsReLoadAcquired(object sender, EventArgs e)
        {
            base.OnPageParamsReLoadAcquired(sender, e);
            await GetAttestations();
        }

        public async Task GetAttestations()
        {
            try
            {
                var attestations = await Vm.GetAttestations();
                // Old choices carry over by key: with {"A": true} before and new Contenu values A,
                // B, A and null, the map becomes {"A": true, "B": false}; if AttestationsData is
                // null the map is emptied.
                TypesAttestation = Vm.AttestationsData?.Select(a => a.Contenu).Where(a => a != null).Distinct()
                    .ToDictionary(a => a, a => TypesAttestation.TryGetValue(a, out var selected) && selected) ?? new Dictionary<string, bool>();
                Content = attestations.Any() ? ShowPageAsync() : ShowReloadAsync();
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }

        async void Filtrer_Clicked(object sender, EventArgs e)
        {
            var popup = new FiltresAttestationsPopUp(TypesAttestation.Keys.ToList(), TypesAttestation);
            popup.ParamsFilteredAcquired += (s, filtres) =>
            {
                TypesAttestation = filtres.TypeCongeAbsence;
                Vm.Filtrer_Command.Execute(filtres.TypeCongeAbsence);
            };
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popup);
        }

        async void AttestationsListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                var item = e.SelectedItem as DtoApiAttestationsListe;
                // Clearing the selection below raises this handler again with null, and this
                // return ends that second call.
                if (item == null)
                    return;
                var details = await Vm.GetDetailsAttestations(item.TrId.ToString());
                if (details != null)
                    await Navigation.PushAsyncSingle(new AttestationsDetailPage(details));
                (sender as ListView).SelectedItem = null;
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }

        async void AttestationsListView_Refreshing(object sender, EventArgs e)
        {
            await GetAttestations();
            // Called even when loading failed, since GetAttestations catches its own errors and
            // the refresh indicator must stop.
            AttestationsListView.EndRefresh();
        }
    }
}
