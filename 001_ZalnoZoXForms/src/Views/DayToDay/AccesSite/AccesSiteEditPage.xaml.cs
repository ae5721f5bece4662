/*
 * Lets the user edit one site access request, then save, cancel or send it, using data loaded once
 * from the shared view model. On appearing, GetInitEdit fetches the edit data and binds the page
 * to it; that same object, InitierEdit, then feeds every button handler and the visitor popup. The
 * refresh gesture clears InitierEdit so that GetInitEdit fetches again. Each action handler posts
 * a request holding the request id, shows the server message, sets CanLoadMore on the view model
 * and pops the page when it leaves.
 */
using ZalnoZo.XForms.httpREST;
using ZalnoZo.XForms.httpREST.enums;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.ViewModels;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.DayToDay.AccesSite
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccesSiteEditPage : BasePage
    {
        /// <summary>
        /// View model shared with the calling page; it loads the edit data, and its CanLoadMore
        /// flag is set after each action.
        /// </summary>
        private AccesSiteViewModel Vm;
        private DtoApiAccesSiteActionRequest PostParam;
        private NouvelleVisiteurPopup NouvelleVisiteurPopup;
        /// <summary>
        /// Cached edit data: binding context, source of the zones, visitors and id for every
        /// action, and the list the popup appends to.
        /// </summary>
        DtoApiAccesSiteInitierEditOutput InitierEdit;

        public AccesSiteEditPage(AccesSiteViewModel vm,DtoApiAccesSiteActionRequest postParam)
        {
            InitializeComponent();
            // Keeps the XAML-built content in the base page member before GetInitEdit swaps
            // Content for the page or reload view.
            viewContenuAsync = Content;
            PostParam = postParam;
            Vm = vm;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            await GetInitEdit();
        }
        public async Task GetInitEdit()
        {
            try
            {
                // A non-null cache makes this a no-op, so later appearances and reload events do
                // not fetch again unless the refresh handler cleared it first.
                if (InitierEdit == null)
                {
                    InitierEdit =await Vm.InitierEditAccesSite(PostParam);
                    if (InitierEdit != null)
                    {
                        BindingContext = InitierEdit;
                        Content = ShowPageAsync();
                        return;
                    }
                    // A null result leaves the cache empty, so the next call retries the fetch.
                    Content = ShowReloadAsync();
                }
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }
        public override void OnPageParamsLoadAcquired(object sender, EventArgs e)
        {
            base.OnPageParamsLoadAcquired(sender, e);
            HidePageAsync(Content, (Color)Xamarin.Forms.Application.Current.Resources["DarkBlueColor"], false);
        }
        public async override void OnPageParamsReLoadAcquired(object sender, EventArgs e)
        {
            base.OnPageParamsReLoadAcquired(sender, e);
            await GetInitEdit();
        }
        async void RefreshView_Refreshing(object sender, System.EventArgs e)
        {
            if (AppsHelper.IsConnected())
            {
                refreshView.IsRefreshing = true;
                // Clearing the cache is what forces GetInitEdit to fetch instead of returning at
                // once.
                InitierEdit = null;
                await GetInitEdit();
                refreshView.IsRefreshing = false;
            }
            else
            {
                refreshView.IsRefreshing = false;
                AppsHelper.Snack("Vous n'êtes pas connéctés !", 5000, null);
            }
        }

        public async void Enregister_Clicked(object sender, EventArgs e)
        {
            try
            {
                AppsHelper.LoadingShow();
                // The picked day (midnight) plus the picked time gives the full timestamp, e.g.
                // that day plus 09:30 gives that day at 09:30.
                DtoApiAccesSiteEditInput param = new DtoApiAccesSiteEditInput()
                {
                    EntiteHote = txtEntite.Text,
                    SelectedAcces = InitierEdit.ListeZone.Where(x => x.IsSelected == true).Select(d => d.ZoneId).ToList(),
                    Visiteurs = new List<DtoVisiteur>(InitierEdit.VisiteursListEdit),
                    DateHeureDebutVisite = dateDebut.Date.Add(dateHeuredebut.Time),
                    DateHeureFinVisite = dateFin.Date.Add(dateHeureFin.Time),
                    IdVP = pickerTypeResponsable.SelectedItem != null ? ((pickerTypeResponsable.SelectedItem as DtoVP)?.IdVP).Value : 0,
                    demande_id = (int)InitierEdit.demande_id
                };
                // A failure shows the server message and keeps the page open so the user can
                // correct the form.
                RESTServiceResponse<DtoApiAccesSiteEditOutput> response = await RESTHelper.GetRequest<DtoApiAccesSiteEditOutput>("https://api.example/mobileapi/DemandeAcces/Edit", HttpVerbs.POST, null, param, "application/json", "");
                if (!response.success)
                {
                    AppsHelper.Snack(response.message, 5000, null);
                }
                else
                {
                    // Set only on success, just before leaving the page.
                    Vm.CanLoadMore = true;
                    AppsHelper.Snack(response.message, 5000, null);
                    await Navigation.PopAsync();
                }

                // Reached on both branches; the catch hides the loader itself when an exception
                // skips this line.
                AppsHelper.LoadingHide();
            }
            catch (Exception ex)
            {
                AppsHelper.LoadingHide();
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }
        public async void Annuler_Clicked(object sender, EventArgs e)
        {
            try
            {
                AppsHelper.LoadingShow();
                DtoApiAccesSiteActionRequest param = new DtoApiAccesSiteActionRequest()
                {
                    DemandeId = InitierEdit.demande_id
                };
                RESTServiceResponse<DtoApiAccesSiteEditOutput> response = await RESTHelper.GetRequest<DtoApiAccesSiteEditOutput>("https://api.example/mobileapi/DemandeAcces/Annuler", HttpVerbs.POST, null, param, "application/json", "");
                // The message is shown on failure and also on success whenever the server sent
                // text; the page is popped in either case.
                if (!response.success || !string.IsNullOrEmpty(response.message))
                {
                    AppsHelper.Snack(response.message, 5000, null);
                }
                Vm.CanLoadMore = true;
                AppsHelper.LoadingHide();
                await Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                AppsHelper.LoadingHide();
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }
        public async void Envoyer_Clicked(object sender, EventArgs e)
        {
            try
            {
                AppsHelper.LoadingShow();
                DtoApiAccesSiteActionRequest param = new DtoApiAccesSiteActionRequest()
                {
                    DemandeId = InitierEdit.demande_id
                };
                // The server message is shown whatever the outcome, but the page pops only on
                // success.
                RESTServiceResponse<DtoApiAccesSiteEditOutput> response = await RESTHelper.GetRequest<DtoApiAccesSiteEditOutput>(AppUrls.EnvoyerDemandeAcces, HttpVerbs.POST, null, param, "application/json", "");
                AppsHelper.Snack(response.message, 5000, null);
                if (response.success)
                {
                    Vm.CanLoadMore = true;
                    await Navigation.PopAsync();
                }
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
            finally
            {
                // The finally block hides the loader exactly once on every path, including after
                // the pop.
                AppsHelper.LoadingHide();
            }
        }
        public void Supprimer_Clicked(object sender, EventArgs e)
        {
            try
            {
                var item = pickerTypeResponsable.SelectedItem;
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }
        async void NouvelleVisiteur_Clicked(object sender, EventArgs e)
        {
            // The popup is built once and reused, so the handler is attached only once and a later
            // open adds no duplicate subscription.
            if(NouvelleVisiteurPopup == null)
            {
                NouvelleVisiteurPopup = new NouvelleVisiteurPopup();
                NouvelleVisiteurPopup.ParamsAddedAcquired += (object s, DtoVisiteur visiteur) =>
                {
                    // The visitor list is revealed on the first added visitor.
                    if (!VisiteursListView.IsVisible)
                    {
                        VisiteursListView.IsVisible = true;
                    }
                    // Appends to the cached list that Enregister_Clicked later copies into its
                    // request.
                    InitierEdit.VisiteursListEdit.Add(visiteur);
                };
            }

            await NavigationExtensions.PushPopupAsyncSingle(PopupNavigation.Instance, NouvelleVisiteurPopup, true);
        }
    }
}
