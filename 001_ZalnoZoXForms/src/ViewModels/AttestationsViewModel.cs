/*
 * Loads a list of attestation entries from AttestationsService, marks each entry with an IR flag
 * and a status color, and publishes it through AttestationsList for binding. AttestationsData
 * keeps the unfiltered load, and the filter and search commands rebuild AttestationsList from it,
 * so both do nothing until GetAttestations has returned data. Assigning SearchText runs the search
 * at once. AddAttestationList separately collects request items through the add and remove
 * commands, while the navigation commands open a new-request page or a cached history page bound
 * to this view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.Services;
using ZalnoZo.XForms.Views;
using ZalnoZo.XForms.Views.Administratif.Attestations;
using Xamarin.Forms;

namespace ZalnoZo.XForms.ViewModels
{
    public class AttestationsViewModel : ViewModelBase
    {
        #region Variables
        private string searchText;

        /// <summary>
        /// Unfiltered result of the last load; filtering and searching read from it and never
        /// change it.
        /// </summary>
        public List<DtoApiAttestationsListe> AttestationsData;
        public List<DtoApiAttestationsListe> attestationsList;

        public ObservableCollection<DtoApiAttestationRequest> addAttestationList;

        /// <summary>
        /// Created on the first history command and reused after that, so later visits show the
        /// same page bound to this view model.
        /// </summary>
        private AttestationsPage AttestationsPage;
        #endregion Variables

        #region Properties
        public string SearchText
        {
            get => searchText;
            set
            {
                SetProperty(ref searchText, value);
                // Every assignment reruns the search, even with an unchanged value, and each read
                // of Cherche_Command builds a new Command.
                Cherche_Command.Execute(searchText);
            }
        }
        public List<DtoApiAttestationsListe> AttestationsList { get => attestationsList; set => SetProperty(ref attestationsList, value); }
        public ObservableCollection<DtoApiAttestationRequest> AddAttestationList { get => addAttestationList; set => SetProperty(ref addAttestationList, value); }
        #endregion Properties

        #region Constructeurs
        public AttestationsViewModel() : base()
        {
            // Starts empty so the add and remove commands have a collection to work on.
            AddAttestationList = new ObservableCollection<DtoApiAttestationRequest>();
        }
        #endregion Constructeurs

        #region Methods 
        /// <summary>
        /// Fetches the list, sets IsAttestationIR and EtatBackground on each entry, and stores it
        /// in both AttestationsData and AttestationsList; a null service result gives an empty list
        /// and IsBusy true.
        /// </summary>
        public async Task<List<DtoApiAttestationsListe>> GetAttestations()
        {
            AttestationsService attestationsService = new AttestationsService();
            AttestationsData = await attestationsService.GetListeAttestations();
            if (AttestationsData != null)
            {
                foreach (var attestation in AttestationsData)
                {
                    // Exact, case-sensitive comparison, so any other spelling or casing sets the
                    // flag to false.
                    if (attestation.ServiceName.Equals("Attestation IR par périodé"))
                        attestation.IsAttestationIR = true;
                    else
                        attestation.IsAttestationIR = false;

                    string color;
                    // The color is set only when the entry has a status code that maps to a
                    // non-empty color; otherwise EtatBackground keeps its current value.
                    if (attestation?.CodeCategorieStatut != null && ViewModelBase.CodeStatutsColor.TryGetValue(attestation.CodeCategorieStatut, out color) && !string.IsNullOrEmpty(color))
                    {
                        attestation.EtatBackground = color;
                    }
                }

                AttestationsList = AttestationsData;
                #region UI (button loader)
                IsBusy = false;
                // The whole list arrives in one call, so no further loading is offered.
                CanLoadMore = false;
                #endregion UI(button loader)
                AttestationsList = AttestationsData;
            }
            else
            {
                // AttestationsData stays null here, so the filter and search commands return early
                // until a later load succeeds.
                IsBusy = true;
                AttestationsList = new List<DtoApiAttestationsListe>();
            }

            return AttestationsList;
        }

        /// <summary>
        /// Returns the service's initialization data as it is, or null when the service gives none.
        /// </summary>
        public async Task<DtoApiWsInitAttestation> InitAttestation()
        {
            AttestationsService attestationsService = new AttestationsService();
            DtoApiWsInitAttestation initAttestationData = await attestationsService.InitAttestation();
            if (initAttestationData != null)
            {
                return initAttestationData;
            }
            return null;
        }

        /// <summary>
        /// Fetches the details for one entry id and returns null when the service gives none.
        /// </summary>
        public async Task<DtoApiWsAttestationDetails> GetDetailsAttestations(string trId)
        {
            AttestationsService attestationsService = new AttestationsService();
            DtoApiWsAttestationDetails detailsAttestationData = await attestationsService.GetDetailsAttestations(trId);
            if (detailsAttestationData != null)
            {
                return detailsAttestationData;
            }
            return null;
        }
        #endregion Methods 

        #region Commands
        /// <summary>
        /// Builds a new page on each run, so its state is not kept between visits.
        /// </summary>
        public Command NouvelleAttestation_Command => new Command(async () =>
        {
            try
            {
                await Application.Current.MainPage.Navigation.PushAsyncSingle(new NouvelleAttestationPage());
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        });

        public Command Historique_Command => new Command(async () =>
        {
            try
            {
                if (AttestationsPage == null)
                {
                    AttestationsPage = new AttestationsPage(this);
                }
                await Application.Current.MainPage.Navigation.PushAsyncSingle(AttestationsPage);
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        });

        public Command<DtoApiAttestationRequest> AjouterDemandeAttestation_Command => new Command<DtoApiAttestationRequest>((attestation) =>
        {
            try
            {
                // Adds the item as given, with no check for null or duplicates, so the same
                // request can appear twice.
                AddAttestationList.Add(attestation);
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        });
        public Command<DtoApiAttestationRequest> RemoveAttestation_Command => new Command<DtoApiAttestationRequest>((attestation) =>
        {
            try
            {
                // Removes the first matching item and does nothing if it is absent.
                AddAttestationList.Remove(attestation);
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        });

        /// <summary>
        /// Keys are Contenu values. Only items whose key is present and true are kept; e.g. {"A":
        /// true, "B": false} keeps only "A". If nothing is kept, the full list is shown again.
        /// </summary>
        public Command<Dictionary<string, bool>> Filtrer_Command => new Command<Dictionary<string, bool>>((typeAttestations) =>
        {
            if (AttestationsData == null)
                return;
            List<DtoApiAttestationsListe> results = new List<DtoApiAttestationsListe>();
            foreach (var attestation in AttestationsData)
            {
                if (typeAttestations.TryGetValue(attestation?.Contenu, out bool value))
                {
                    if (value)
                        results.Add(attestation);
                }
            }

            // Both branches copy the list, so AttestationsList never shares its instance with
            // AttestationsData.
            AttestationsList = results.Count > 0 ? new List<DtoApiAttestationsListe>(results) : new List<DtoApiAttestationsListe>(AttestationsData);
            // Because an empty result falls back to the full list, this is true only when
            // AttestationsData itself is empty.
            IsBusy = !AttestationsList.Any();
        });

        public Command<string> Cherche_Command => new Command<string>((key) =>
        {
            if (AttestationsData == null)
                return;
            // The id, status and name are also lowercased, but the date text is not, and its
            // format follows the current culture; for example, the key "12" matches TrId 4512 or
            // any date whose text contains 12.
            key = key.ToLower();
            var results = AttestationsData.Where(his =>
                    his.TrId.ToString().ToLower().Contains(key) ||
                    his.DateInformation.Date.ToString().Contains(key) ||
                    (his.LibelleStatut ?? "").ToLower().Contains(key)||
                    (his.NameConcerne ?? "").ToLower().Contains(key));

            // Where is lazy, so Any and ToList each run the predicate over the data.
            IsBusy = !results.Any();
            AttestationsList = results.ToList();
        });
        #endregion Commands
    }
}
