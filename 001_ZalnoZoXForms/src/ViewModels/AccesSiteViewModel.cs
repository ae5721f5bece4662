/*
 * Backs the site-access request screens: it loads the request history from AccesSiteService,
 * colors each row by status and filters the rows as the user types. Each SearchText change runs
 * Cherche_Command, which filters the unfiltered AccesSiteData into the bound AccesSiteList, so a
 * search has rows to match only after GetAccesSite has filled AccesSiteData. For a new request,
 * OnActualiser loads responsables and zones and empties VisiteursList. The visitor popup then
 * fills that list through AjouterVisiteur, and RemoveVisiteur trims it. InitierEditAccesSite
 * instead shapes the server answer for editing an existing request. Each command property builds a
 * fresh Command on every read, while the history page and the visitor popup are created once and
 * reused.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.Views;
using Xamarin.Forms;
using ZalnoZo.XForms.Services;
using ZalnoZo.XForms.Views.DayToDay.AccesSite;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace ZalnoZo.XForms.ViewModels
{
    public class AccesSiteViewModel : ViewModelBase
    {
        #region Private variables
        string searchText;
        /// <summary>
        /// Unfiltered rows from the last successful load. Every search starts from this list rather
        /// than from AccesSiteList, so widening the search brings hidden rows back.
        /// </summary>
        List<DtoApiDemandeAccesHistorique> AccesSiteData;
        List<DtoApiDemandeAccesHistorique> accesSiteList;
        ObservableCollection<DtoVisiteur> visiteursList;
        List<DtoZone> zoneAccesList;
        List<DtoVP> listeVp;
        /// <summary>
        /// Created on first use and kept, so later visits reuse the same page, still bound to this
        /// view model.
        /// </summary>
        AccesSitePage AccesSitePage;
        /// <summary>
        /// Kept after first creation so its ParamsAddedAcquired handler is attached only once; each
        /// visitor the popup raises is then added a single time.
        /// </summary>
        NouvelleVisiteurPopup NouvelleVisiteurPopup;
        #endregion
        #region Constructors
        /// <summary>
        /// VisiteursList starts empty rather than null because OnActualiser clears it and
        /// AjouterVisiteur adds to it without a null check; AccesSiteList stays null until
        /// GetAccesSite runs.
        /// </summary>
        public AccesSiteViewModel() : base()
        {
            AccesSiteData = new List<DtoApiDemandeAccesHistorique>();
            ZoneAccesList = new List<DtoZone>();
            VisiteursList = new ObservableCollection<DtoVisiteur>();
        }
        #endregion
        #region Properties
          /// <summary>
          /// Every assignment reruns the search at once. An empty string matches every row because
          /// Contains("") is true.
          /// </summary>
          public string SearchText
        {
            get { return searchText; }
            set
            {
                SetProperty(ref searchText, value);
                Cherche_Command.Execute(searchText);
            }
        }
        public List<DtoApiDemandeAccesHistorique> AccesSiteList
        {
            get { return accesSiteList; }
            set
            {
                SetProperty(ref accesSiteList, value);
            }
        }
        public ObservableCollection<DtoVisiteur> VisiteursList
        {
            get { return visiteursList; }
            set
            {
                SetProperty(ref visiteursList, value);
            }
        }
        public List<DtoZone> ZoneAccesList
        {
            get { return zoneAccesList; }
            set
            {
                SetProperty(ref zoneAccesList, value);
            }
        }
        public List<DtoVP> ListeVp
        {
            get { return listeVp; }
            set
            {
                SetProperty(ref listeVp, value);
            }
        }
        public bool IsDeleteAuthorized { get; set; }
        public bool IsSaveAuthorized { get; set; }
        public bool IsCancelAuthorized { get; set; }
        public bool IsSendAuthorized { get; set; }
        public bool IsHasAction { get; set; }
        #endregion
        #region Methods

        /// <summary>
        /// Sets each row's EtatBackground from CodeStatutsColor keyed by StatutActuel; rows with no
        /// status or no matching key keep their color. A null answer publishes an empty list and
        /// leaves AccesSiteData null. An exception shows a snack and returns an empty list without
        /// touching AccesSiteList. IsBusy ends false only when data arrived.
        /// </summary>
        public async Task<List<DtoApiDemandeAccesHistorique>> GetAccesSite()
        {
            try
            {
                AccesSiteService accesSiteService = new AccesSiteService();
                AccesSiteData = await accesSiteService.GetListDemandeAcces();
                if (AccesSiteData != null)
                {
                    foreach (var item in AccesSiteData)
                    {

                        if (item?.StatutActuel != null && CodeStatutsColor.TryGetValue(item.StatutActuel, out var colorHex))
                        {
                            item.EtatBackground = colorHex;
                        }
                    }

                    this.IsBusy = false;
                    this.CanLoadMore = false;
                    AccesSiteList = AccesSiteData;
                    return AccesSiteList;
                }
                else
                {
                    IsBusy = true;
                    AccesSiteList = new List<DtoApiDemandeAccesHistorique>();
                    return AccesSiteList;
                }
            }
            catch (Exception ex)
            {
                IsBusy = true;
                AppsHelper.Snack(ex.Message, 5000, ex);
                return new List<DtoApiDemandeAccesHistorique>() ;
            };
        }
        public async Task<DtoApiAccesSiteInitierCreateOutput> InitierCreateAccesSite()
        {
            AccesSiteService accesSiteService = new AccesSiteService();
            var response = await accesSiteService.InitierCreateAccesSite();

            return response != null ? response  : null ;
        }
        /// <summary>
        /// Reloads the new request form: responsables, zones, and no visitor. Returns the init
        /// answer, whose start, end and host entity the page shows as its defaults.
        /// </summary>
        public async Task<DtoApiAccesSiteInitierCreateOutput> OnActualiser()
        {
            var response = await InitierCreateAccesSite();
            if (response == null)
                return null;
            // Sorted by Nom so the responsable picker lists names alphabetically.
            ListeVp = response.ListeVp.OrderBy(x => x.Nom).ToList();
            ZoneAccesList = response.ListeZone;
            // Cleared in place so a new request starts without visitors left from a previous one.
            VisiteursList.Clear();
            return response;
        }
        /// <summary>
        /// Shapes an existing request for the edit form: sorted responsables, zones and visitors
        /// copied into editable collections, editing enabled only for the "Brouillon" status, and
        /// the preselected responsable and zones. Returns null when the service answers null.
        /// </summary>
        public async Task<DtoApiAccesSiteInitierEditOutput> InitierEditAccesSite(DtoApiAccesSiteActionRequest postParam)
        {
            AccesSiteService accesSiteService = new AccesSiteService();
            var response = await accesSiteService.InitierEditAccesSite (postParam);

            if (response != null )
            {
                // The sort must come before the index search below, because SelectedIndexVP points
                // into this sorted order.
                response.ListeVp = response.ListeVp?.OrderBy(x => x.Nom).ToList();
                response.ZoneAccesListEdit = new List<DtoZone>(response.ListeZone ?? Enumerable.Empty<DtoZone>());
                response.VisiteursListEdit = new ObservableCollection<DtoVisiteur>(response.Visiteurs);
                response.IsEnabled = response.StatutActuel == "Brouillon";
                // Example: sorted ListeVp [Alpha (IdVP 7), Beta (IdVP 3)] with SelectedIdVP 3
                // gives SelectedIndexVP 1. The first match wins; with no match, SelectedIndexVP
                // keeps its incoming value.
                if (response.ListeVp != null && response.SelectedIdVP != null )
                    for (int i = 0 ; i < response.ListeVp.Count(); i++)
                    {
                        if ( response.ListeVp[i].IdVP == response.SelectedIdVP)
                        {
                            response.SelectedIndexVP = i;
                            break;
                        }
                    }
                // Flags every zone whose ZoneId is in SelectedAcces. For example, SelectedAcces
                // [2, 5] over zones 1, 2 and 5 flags the last two; other zones stay as received.
                if (response.ListeZone != null && response.SelectedAcces != null)
                {
                    for (int i = 0; i < response.ListeZone.Count; i++)
                    {
                        if (response.SelectedAcces.Contains(response.ListeZone[i].ZoneId))
                        {
                            response.ListeZone[i].IsSelected   = true;
                            response.ListeZone[i].RadioImage = "iconRadioActiveGray.png";

                        }
                    }
                }
                return response;
            }
            return null;
        }
        #endregion
        #region CommandExecution
        public Command NouvelleAccesSite_Command
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        await Application.Current.MainPage.Navigation.PushAsyncSingle(new NouvelleAccesSitePage(), true);
                    }
                    catch (Exception ex)
                    {
                        AppsHelper.Snack(ex.Message, 5000, ex);
                    }
                });
            }
        }
        public Command Historique_Command
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        // Built once with this view model as its context, so later visits show the
                        // same list and search state.
                        if (AccesSitePage == null)
                        {
                            AccesSitePage = new AccesSitePage(this);
                        }
                        await Application.Current.MainPage.Navigation.PushAsyncSingle(AccesSitePage, true);
                    }
                    catch (Exception ex)
                    {
                        AppsHelper.Snack(ex.Message, 5000, ex);
                    }
                });
            }
        }
        public Command<bool> OuvrirVisiteurAccesSitePage_Command
        {
            get
            {
                return new Command<bool>(async (bool sansResponsable) =>
                {
                    try
                    {
                        if (NouvelleVisiteurPopup == null)
                        {
                            NouvelleVisiteurPopup = new NouvelleVisiteurPopup();
                            NouvelleVisiteurPopup.ParamsAddedAcquired += (object s, DtoVisiteur visiteur) => AjouterVisiteur.Execute(visiteur);
                        }
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushPopupAsyncSingle(NouvelleVisiteurPopup, true);
                    }
                    catch (Exception ex)
                    {
                        AppsHelper.Snack(ex.Message, 5000, ex);
                    }
                });
            }
        }
        public Command<DtoVisiteur> RemoveVisiteur
        {
            get
            {
                return new Command<DtoVisiteur>((DtoVisiteur visiteur) =>
                {
                    try
                    {
                        // ObservableCollection.Remove returns false instead of throwing when the
                        // visitor is absent, so a repeated tap does nothing.
                        VisiteursList.Remove(visiteur);
                    }
                    catch (Exception ex)
                    {
                        AppsHelper.Snack(ex.Message, 5000, ex);
                    }
                });
            }
        }
        public Command<DtoVisiteur> AjouterVisiteur
        {
            get
            {
                return new Command<DtoVisiteur>((DtoVisiteur visiteur) =>
                {
                    try
                    {
                        VisiteursList.Add(visiteur);
                    }
                    catch (Exception ex)
                    {
                        AppsHelper.Snack(ex.Message, 5000, ex);
                    }
                });
            }
        }
        public Command<string> Cherche_Command
        {
            get
            {
                return new Command<string>((string key) =>
                {
                    try
                    {
                        // A null key throws here and is shown as a snack, leaving AccesSiteList
                        // unchanged.
                        key = key.ToLower();

                        // Matches case-insensitively on visitor count, request number, start and
                        // end dates formatted by the current culture, and status; a null status
                        // counts as empty. Example: the key "Brou" becomes "brou" and matches a
                        // StatutActuel of "Brouillon".
                        var searchResult = AccesSiteData.Where(his =>
                                            (his.NombreVisiteurs.ToString().ToLower().Contains(key) ||
                                            his.IdOrNumeroDemande.ToString().ToLower().Contains(key) ||
                                            his.DateDebut.ToString().ToLower().Contains(key) ||
                                            his.DateFin.ToString().ToLower().Contains(key) || 
                                            (his.StatutActuel ?? "").ToLower().Contains(key)
                                            )).ToList();

                        // IsBusy is set when nothing matched, as on the empty paths of
                        // GetAccesSite.
                        IsBusy = !searchResult.Any();
                        AccesSiteList = new List<DtoApiDemandeAccesHistorique>(searchResult);
                    }
                    catch (Exception ex)
                    {
                        AppsHelper.Snack(ex.Message, 5000, ex);
                    }
                });
            }
        }
        #endregion

    }
}
