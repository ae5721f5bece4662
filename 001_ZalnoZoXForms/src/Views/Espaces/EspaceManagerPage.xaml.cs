/*
 * Loads a manager's list of validated absence requests through a view model and opens a detail
 * page for the row the user picks. On appearing, and again when the base page signals a reload, it
 * requests the list with valide set to true. It then shows the page view if rows came back, or the
 * reload view if none did. Picking a row fetches its details, choosing the call by whether the row
 * has an absence id. It then pushes CongesAbsencesDetailPage with the same view model and the
 * MANAGER profile. Failures show as a five-second snack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalnoZo.XForms.ViewModels;
using Xamarin.Forms;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.httpREST;

namespace ZalnoZo.XForms.Views.Espaces
{
    public partial class EspaceManagerPage : BasePage
    {
        DtoApiWsAbsenceDetails AbssenceDetails;
        DtoApiWsTransactionResponse AbssenceValideDetails;
        /// <summary>
        /// The same view model instance is bound here and handed to every detail page this page
        /// opens.
        /// </summary>
        CongeAbsenceViewModel Vm;
        string Profile;
        public EspaceManagerPage()
        {
            InitializeComponent();
            // Keeps the page's designed content in the base class field before Content is later
            // replaced by the page or reload view.
            viewContenuAsync = Content;
            NavigationPage.SetBackButtonTitle(this, string.Empty);
            Vm = new CongeAbsenceViewModel();
            BindingContext = Vm;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The list is fetched only while the view model reports CanLoadMore; otherwise coming
            // back to the page leaves the current content as it is.
            if (Vm.CanLoadMore == true)
            {
                await GetCongeAbsenceManager();
            }
        }
        public async Task GetCongeAbsenceManager()
        {
            try
            {
                var param = new DemandeAbsenceManagerInput
                {
                    valide = true
                };

                List<DtoApiAbsencesListe> res = await Vm.GetListeAbsencesManager(param);
                // An empty result selects the reload view instead of the list view.
                Content = res.Any() ? ShowPageAsync() : ShowReloadAsync();
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }

        public override void OnPageParamsLoadAcquired(object sender, EventArgs e)
        {

            base.OnPageParamsLoadAcquired(sender, e);
            // The page content is hidden using the colour stored under "BlueColor" in the
            // application resources.
            HidePageAsync(Content, (Color)Application.Current.Resources["BlueColor"], false);
        }

        public override async void OnPageParamsReLoadAcquired(object sender, EventArgs e)
        {
            base.OnPageParamsReLoadAcquired(sender, e);
            await GetCongeAbsenceManager();
        }
        async void DemandeAbsenceManagerListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                var item = e.SelectedItem as DtoApiAbsencesListe;

                if (item == null) { return; }

                // A row with an AbsenceId uses it and takes the RH path; otherwise its TrId is
                // used. For example, AbsenceId null and TrId "T1" give TemId "T1" and EditRH
                // false.
                string TemId = item.AbsenceId != null ? item.AbsenceId : item.TrId;
                bool EditRH = item.AbsenceId != null;

                ((ListView)sender).SelectedItem = null;

                if (EditRH)
                {
                    // On the RH path the response's data goes to the detail page unchanged.
                    var resp = await Vm.GetAbsenceDetails<DtoApiCongeDetailResponse>(TemId, EnumProfile.MANAGER.ToString(), EditRH);

                    if (resp != null)
                    {
                        await Navigation.PushAsyncSingle(new Administratif.CongesAbsences.CongesAbsencesDetailPage(this.Vm, resp.data, EnumProfile.MANAGER.ToString()), true);
                    }
                }
                else
                {
                    var resp = await Vm.GetAbsenceDetails<DtoApiWsAbsenceDetails>(TemId, EnumProfile.MANAGER.ToString(), EditRH);

                    if (resp != null)
                    {
                        // Parsing uses the invariant culture, so any comma in the list's day
                        // count is swapped for a point first: "1,5" becomes "1.5".
                        resp.data.ListeAbences.FirstOrDefault().DUREE = double.Parse(item.NbrJours.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
                        // The first absence in the transaction details gets the name, type and
                        // dates of the selected row. If that list is empty, FirstOrDefault returns
                        // null and the assignment throws, which the catch shows as a snack.
                        resp.data.ListeAbences.FirstOrDefault().NOM = item.Nom;
                        resp.data.ListeAbences.FirstOrDefault().PRENOM = item.Prenom;
                        resp.data.ListeAbences.FirstOrDefault().TYPE_ABSENCE = item.Contenu;
                        resp.data.ListeAbences.FirstOrDefault().DATE_DEBUT = item.DateDebut;
                        resp.data.ListeAbences.FirstOrDefault().DATE_FIN = item.DateFin;

                        await Navigation.PushAsyncSingle(new Administratif.CongesAbsences.CongesAbsencesDetailPage(this.Vm, resp.data, EnumProfile.MANAGER.ToString()), true);
                    }
                }
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }

        /// <summary>
        /// Pull-to-refresh reloads the view model's list but leaves Content as it is, unlike
        /// GetCongeAbsenceManager.
        /// </summary>
        private async void DemandeAbsenceManagerListView_Refreshing(object sender, EventArgs e)
        {
            try
            {
                var param = new DemandeAbsenceManagerInput
                {
                    valide = true
                };

                await Vm.GetListeAbsencesManager(param);
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
            finally
            {
                // This sits in finally so the refresh indicator stops even when loading fails.
                DemandeAbsenceManagerListView.EndRefresh();
            }
            
        }
}
}
