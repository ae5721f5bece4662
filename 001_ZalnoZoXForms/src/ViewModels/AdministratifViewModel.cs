/*
 * Backs the administrative-data screens: it loads the user's profile and the history of
 * personal-data requests from AdministratifService, colors history rows by status category and
 * filters them as the user types. GetDemandesDonneePersonnelle fills the unfiltered
 * HistoriqueDemandesDonneePersonnelleData. Cherche_Command, run on each SearchText change, filters
 * that data into the bound HistoriqueDemandesDonneePersonnelleList. The remaining methods fetch
 * one request's details, or a service's init data, and hand the service result straight back. None
 * of these methods catches exceptions, so service errors reach the caller, whereas the commands
 * show them as a snack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FormsToolkit;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.Services;
using ZalnoZo.XForms.Views.Administratif.DonnesAdministratives;
using Xamarin.Forms;

namespace ZalnoZo.XForms.ViewModels
{
    public class AdministratifViewModel : ViewModelBase
    {
        #region Private variables
        string searchText;
        /// <summary>
        /// Unfiltered history from the last load. Searches start from here, so widening a search
        /// restores rows it hid.
        /// </summary>
        public List<DtoApiAttestationsListe> HistoriqueDemandesDonneePersonnelleData;
        public DtoApiWsInitDonneePersonnelle InitDonneePersonnelleData;
        List<DtoApiAttestationsListe> historiqueDemandesDonneePersonnelleList;
        DtoApiWsProfile profile;
        /// <summary>
        /// Created on first use with this view model and reused on later visits.
        /// </summary>
        HistoriqueDonnesAdministrativesPage HistoriqueDonnesAdministrativesPage;
        #endregion
        #region Constructors
        public AdministratifViewModel() : base()
        {
        }
        #endregion

        #region Properties
        public string SearchText
        {
            get { return searchText; }
            set
            {
                SetProperty(ref searchText, value);
                Cherche_Command.Execute(searchText);
            }
        }
        public List<DtoApiAttestationsListe> HistoriqueDemandesDonneePersonnelleList
        {
            get { return historiqueDemandesDonneePersonnelleList; }
            set
            {
                SetProperty(ref historiqueDemandesDonneePersonnelleList, value);
            }
        }
        public DtoApiWsProfile Profile
        {
            get { return profile; }
            set
            {
                SetProperty(ref profile, value);
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Stores a non-null profile in Profile for binding. A null answer leaves the previous
        /// Profile in place and returns null.
        /// </summary>
        public async Task<DtoApiWsProfile> GetProfile()
        {
            AdministratifService administratifService = new AdministratifService();
            var data = await administratifService.GetProfile();

            if (data != null)
            {
                Profile = data;
                return data;
            }
            return null;
        }
        /// <summary>
        /// Colors each row from CodeStatutsColor keyed by CodeCategorieStatut, skipping missing
        /// keys and empty color strings, so those rows keep their current EtatBackground. A null
        /// answer publishes an empty list, sets IsBusy and leaves the unfiltered data null.
        /// </summary>
        public async Task<List<DtoApiAttestationsListe>> GetDemandesDonneePersonnelle()
        {
            AdministratifService administratifService = new AdministratifService();
            HistoriqueDemandesDonneePersonnelleData = await administratifService.GetDemandesDonneePersonnelle();

            if (HistoriqueDemandesDonneePersonnelleData != null)
            {
                foreach (var item in HistoriqueDemandesDonneePersonnelleData)
                {
                    if (item?.CodeCategorieStatut != null && CodeStatutsColor.TryGetValue(item.CodeCategorieStatut, out var colorHex) && !string.IsNullOrEmpty(colorHex))
                    {
                        item.EtatBackground = colorHex;
                    }
                }
                this.IsBusy = false;
                this.CanLoadMore = false;
                HistoriqueDemandesDonneePersonnelleList = HistoriqueDemandesDonneePersonnelleData;
                return HistoriqueDemandesDonneePersonnelleList;
            }
            else
            {
                IsBusy = true;
                HistoriqueDemandesDonneePersonnelleList = new List<DtoApiAttestationsListe>();
                return HistoriqueDemandesDonneePersonnelleList;
            }
        }
        /// <summary>
        /// Returns the service's init data for codeService as it comes; the result is not stored in
        /// InitDonneePersonnelleData.
        /// </summary>
        public async Task<DtoApiWsInitDonneePersonnelle> InitDonneePersonnelle( string codeService)
        {
            AdministratifService administratifService = new AdministratifService();
            var data = await administratifService.InitDonneePersonnelle(codeService);

            if (data != null)
            {
                return data;
            }
            return null;

        }
        /// <summary>
        /// This method and the three below each pass trId to the matching AdministratifService call
        /// and return its result, null included.
        /// </summary>
        public async Task<DtoChangeAdresseDetailResponseApi> GetChangementAdresseDetails( string trId)
        {
            AdministratifService administratifService = new AdministratifService();
            var Data = await administratifService.GetChangementAdresseDetails(trId);

            if (Data != null)
            {
                return Data;
            }
            return null;

        }
        public async Task<DtoChangeRIBDetailResponseApi> GetChangementRIBDetails( string trId)
        {
            AdministratifService administratifService = new AdministratifService();
            var Data = await administratifService.GetChangementRIBDetails(trId);

            if (Data != null)
            {
                return Data;
            }
            return null;

        }
        public async  Task<DtoDeclarationMariageDetailResponseApi> GetDeclarationMariageDetails(string trId)
        {
            AdministratifService administratifService = new AdministratifService();
            var Data = await administratifService.GetDeclarationMariageDetails(trId);
            
            if (Data != null)
            {
                return Data;
            }
            return null;

        }
        public async Task<DtoDeclarationEnfantDetailResponseApi> GetDeclarationNaissanceDetails(string trId)
        {
            AdministratifService administratifService = new AdministratifService();
            var Data = await administratifService.GetDeclarationNaissanceDetails(trId);

            if (Data != null)
            {
                return Data;
            }
            return null;

        }
        #endregion

        #region CommandExecution
        public Command Historique_Command
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        if (HistoriqueDonnesAdministrativesPage == null)
                        {
                            HistoriqueDonnesAdministrativesPage = new HistoriqueDonnesAdministrativesPage(this);
                        }
                        await Application.Current.MainPage.Navigation.PushAsyncSingle(HistoriqueDonnesAdministrativesPage, true);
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
                        // A null key throws here and is shown as a snack, leaving the bound list
                        // unchanged.
                        key = key.ToLower();

                        // Matches on TrId, Contenu, LibelleStatut and the date part of
                        // DateInformation; null texts count as empty. The date text is not
                        // lowercased and, being DateTime.Date, carries a midnight time in the
                        // current culture's format. Example: the key "12" matches a TrId of 120.
                        // The query is lazy, so Any and ToList below each run it.
                        var searchResult = HistoriqueDemandesDonneePersonnelleData.Where(his =>
                                            (his.TrId.ToString().ToLower().Contains(key) ||
                                            (his.Contenu ?? "").ToLower().Contains(key) ||
                                            (his.LibelleStatut ?? "").ToLower().Contains(key) ||
                                            his.DateInformation.Date.ToString().Contains(key))
                                            );

                        // IsBusy is set when nothing matched, as on the empty path of
                        // GetDemandesDonneePersonnelle.
                        IsBusy = !searchResult.Any();
                        HistoriqueDemandesDonneePersonnelleList = searchResult.ToList();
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
