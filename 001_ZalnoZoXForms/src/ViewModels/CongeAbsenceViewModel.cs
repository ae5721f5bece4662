/*
 * Holds the leave and absence list for the views and bridges them to the absence and manager
 * services. GetCongeAbsence or GetListeAbsencesManager loads the full result into
 * CongesAbsencesData, colours each row from CodeStatutsColor and publishes it as CongeAbsenceList.
 * Cherche_Command and Filtrer_Command then narrow that stored copy in memory and publish a fresh
 * list, so they depend on a prior load. The remaining methods pass detail, init and action calls
 * through to CongesAbsencesService, and the navigation commands open the related pages.
 */
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.Services;
using ZalnoZo.XForms.httpREST;
using ZalnoZo.XForms.Views.Administratif.CongesAbsences;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ZalnoZo.XForms.ViewModels
{
    public class CongeAbsenceViewModel : ViewModelBase
    {
        private string searchText;
        /// <summary>
        /// Unfiltered rows from the last load; the search and filter commands always read from here
        /// and never change it, so clearing a search restores every row.
        /// </summary>
        public List<DtoApiAbsencesListe> CongesAbsencesData;
        private List<DtoApiAbsencesListe> congeAbsenceList;
        private CongesAbsencesPage CongesAbsencesPage;
        private FiltresCongeAbsencePopup FiltresCongeAbsencePopup;
        public string SearchText
        {
            get { return searchText; }
            set
            {
                SetProperty(ref searchText, value);
                // Each keystroke reruns the search. The command getter builds a new Command on
                // every read, so no command state carries over between calls.
                Cherche_Command.Execute(searchText);
            }
        }
        public List<DtoApiAbsencesListe> CongeAbsenceList
        {
            get { return congeAbsenceList; }
            set
            {
                SetProperty(ref congeAbsenceList, value);
            }
        }
        /// <summary>
        /// Starts at 1 and raises change notification through SetProperty when set.
        /// </summary>
        private int columnSpan = 1;
        public int ColumnSpan
        {
            get { return columnSpan; }
            set { SetProperty(ref columnSpan, value); }
        }
        public CongeAbsenceViewModel()
        {
            CongesAbsencesData = new List<DtoApiAbsencesListe>();
        }

        /// <summary>
        /// When the service returns null, IsBusy is set to true and an empty list is published.
        /// Otherwise each row whose CodeCategorieStatut has a non-empty entry in CodeStatutsColor
        /// gets that colour as EtatBackground. Rows with no match keep their existing
        /// EtatBackground.
        /// </summary>
        public async Task<List<DtoApiAbsencesListe>> GetCongeAbsence()
        {
            CongesAbsencesData = await new CongesAbsencesService().GetListeAbsences();
            if (CongesAbsencesData != null)
            {
                foreach (var item in CongesAbsencesData)
                {
                    string statutColor;
                    if (item?.CodeCategorieStatut != null && CodeStatutsColor.TryGetValue(item.CodeCategorieStatut, out statutColor))
                    {
                        if (!string.IsNullOrEmpty(statutColor))
                        {
                            item.EtatBackground = statutColor;
                        }
                    }
                }
                IsBusy = false;
                CanLoadMore = false;
                CongeAbsenceList = CongesAbsencesData;
                return CongeAbsenceList;
            }
            else
            {
                IsBusy = true;
                CongeAbsenceList = new List<DtoApiAbsencesListe>();
                return CongeAbsenceList;
            }
        }
        /// <summary>
        /// Works the same way as GetCongeAbsence, except that the rows come from ManagerService
        /// using the given request parameters. The result also replaces CongesAbsencesData, so
        /// later searches and filters run over the manager's list.
        /// </summary>
        public async Task<List<DtoApiAbsencesListe>> GetListeAbsencesManager(DemandeAbsenceManagerInput postParams)
        {
            CongesAbsencesData = await new ManagerService().GetListeAbsencesManager(postParams);
            if (CongesAbsencesData != null)
            {
                foreach (var item in CongesAbsencesData)
                {
                    string statutColor;
                    if (item?.CodeCategorieStatut != null && CodeStatutsColor.TryGetValue(item.CodeCategorieStatut, out statutColor))
                    {
                        if (!string.IsNullOrEmpty(statutColor))
                        {
                            item.EtatBackground = statutColor;
                        }
                    }
                }
                IsBusy = false;
                CanLoadMore = false;
                CongeAbsenceList = CongesAbsencesData;
                return CongeAbsenceList;
            }
            else
            {
                IsBusy = true;
                CongeAbsenceList = new List<DtoApiAbsencesListe>();
                return CongeAbsenceList;
            }
        }
        public async Task<DtoApiWsInitAbsence> InitCongeAbsence()
        {
            // This local holds a service instance and hides the CongesAbsencesData field, which
            // this method leaves unchanged.
            var CongesAbsencesData = new CongesAbsencesService();
            var initCongesAbsences = await CongesAbsencesData.InitAbsence();
            if (initCongesAbsences != null)
            {
                return initCongesAbsences;
            }
            return null;
        }

        public async Task<RESTServiceResponse<T>> GetAbsenceDetails<T>(string trId, string profile, bool isValid)
        {
            var congesAbsencesData = new CongesAbsencesService();
            // The whole response is returned whenever it is non-null, whether or not its data
            // could be coloured.
            var _DtoApiWsAbsenceDetails = await congesAbsencesData.GetAbsenceDetails<T>(trId, profile, isValid);
            if (_DtoApiWsAbsenceDetails != null)
            {
                // The colouring only runs when T's payload is a DtoApiWsAbsenceDetails; for any
                // other T, the as cast yields null and the steps are skipped. Steps are matched on
                // Libelle rather than on a status code.
                var data = _DtoApiWsAbsenceDetails.data as DtoApiWsAbsenceDetails;
                if (data != null)
                {
                    foreach (var item in data.ListSteps)
                    {
                        string statutColor;
                        if (item?.Libelle != null && CodeStatutsColor.TryGetValue(item.Libelle, out statutColor))
                        {
                            if (!string.IsNullOrEmpty(statutColor))
                            {
                                item.EtatBackground = statutColor;
                            }
                        }
                    }
                }
                return _DtoApiWsAbsenceDetails;
            }
            return null;
        }
        public async Task<DtoApiWsTransactionResponse> ExecuteAction(DtoApiActionManager postParam)
        {
            var congesAbsencesData = new CongesAbsencesService();
            var result = await congesAbsencesData.ExecuteAction(postParam);
            if (result != null)
            {
                return result;
            }
            return null;
        }
        public async Task<DtoApiWsTransactionResponse> ExecuteAction2(DtoApiActionManager postParam)
        {
            var congesAbsencesData = new CongesAbsencesService();
            var result = await congesAbsencesData.ExecuteAction(postParam);
            if (result != null)
            {
                return result;
            }
            return null;
        }

        /// <summary>
        /// Pushes a newly built NouvelleCongeAbsencePage. Any navigation exception is shown for
        /// 5000 ms through AppsHelper.Snack.
        /// </summary>
        public Command NouvelleCongeAbsense_Command
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        await Application.Current.MainPage.Navigation.PushAsyncSingle(new NouvelleCongeAbsencePage());
                    }
                    catch (Exception ex)
                    {
                        AppsHelper.Snack(ex.Message, 5000, ex);
                    }
                });
            }
        }

        public Command<DtoCongeAbsence> AjouterDemandeCongeAbsence_Command
        {
            get
            {
                return new Command<DtoCongeAbsence>((DtoCongeAbsence CongeAbsence) =>
                {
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
                        // The history page is created once, bound to this view model, and the same
                        // instance is pushed again on later taps.
                        if (CongesAbsencesPage == null)
                        {
                            CongesAbsencesPage = new CongesAbsencesPage(this);
                        }
                        await Application.Current.MainPage.Navigation.PushAsyncSingle(CongesAbsencesPage);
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
                return new Command<string>((key) =>
                {
                    try
                    {
                        // The key and every text field are lowercased because Contains is
                        // case-sensitive. A null key, or a null CongesAbsencesData after a failed
                        // load, throws inside the try and is reported through the snackbar. Null
                        // fields are treated as empty strings, so they never match a non-empty
                        // key.
                        key = key.ToLower();
                        var datas = from his in CongesAbsencesData
                                    where (his.TrOrAbsenceId ?? "").ToLower().Contains(key)
                                        || (his.Nom ?? "").ToLower().Contains(key)
                                        || (his.Prenom ?? "").ToLower().Contains(key)
                                        || his.DateInformation.Date.ToString().Contains(key)
                                        || (his.Contenu ?? "").ToLower().Contains(key)
                                        || (his.Statut ?? "").ToLower().Contains(key)
                                        || (his.NbrJours ?? "").ToLower().Contains(key)
                                    select his;
                        // IsBusy is true exactly when nothing matched, and false otherwise.
                        IsBusy = !datas.Any();
                        CongeAbsenceList = new List<DtoApiAbsencesListe>(datas);
                    }
                    catch (Exception ex)
                    {
                        AppsHelper.Snack(ex.Message, 5000, ex);
                    }
                });
            }
        }

        public Command<DtoFiltresCongeAbsence> Filtrer_Command
        {
            get
            {
                return new Command<DtoFiltresCongeAbsence>(async (DtoFiltresCongeAbsence filtresCongeAbsence) =>
                {
                    try
                    {
                        // The search key is optional here. It stays null when SearchKey is null,
                        // and then the text filter below is skipped.
                        var key = filtresCongeAbsence.SearchKey?.ToLower();
                        var TypeConges = filtresCongeAbsence.TypeCongeAbsence;
                        List<DtoApiAbsencesListe> SelectListTypeConges = new List<DtoApiAbsencesListe>();
                        // TypeCongeAbsence maps a Contenu value to whether it is ticked. With
                        // {"A": true, "B": false}, only rows whose Contenu is "A" are kept. Rows
                        // whose Contenu is missing from the map are dropped. When nothing is
                        // ticked, every row passes.
                        if (TypeConges.ContainsValue(true))
                        {
                            foreach (var item in CongesAbsencesData)
                            {
                                // A row with a null Contenu makes TryGetValue throw on a
                                // Dictionary. That exception is caught below and shown as a
                                // snackbar, and no list is published.
                                if (TypeConges.TryGetValue(item.Contenu, out var Conges))
                                {
                                    if (Conges)
                                    {
                                        SelectListTypeConges.Add(item);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // This aliases the stored list rather than copying it. Both branches
                            // below build a new list, so CongeAbsenceList never shares
                            // CongesAbsencesData.
                            SelectListTypeConges = CongesAbsencesData;
                        }
                        if (!string.IsNullOrEmpty(key))
                        {
                            // Unlike Cherche_Command, this search does not look at Nom or Prenom.
                            SelectListTypeConges = SelectListTypeConges.Where(his => (his.TrOrAbsenceId ?? "").ToLower().Contains(key)
                                        || his.DateInformation.Date.ToString().Contains(key)
                                        || (his.Contenu ?? "").ToLower().Contains(key)
                                        || (his.Statut ?? "").ToLower().Contains(key)
                                        || (his.NbrJours ?? "").ToLower().Contains(key)
                                    ).ToList();
                        }

                        IsBusy = !SelectListTypeConges.Any();
                        // Publishes a new list in both branches, so bound views receive a
                        // different instance even when the result is empty.
                        CongeAbsenceList = SelectListTypeConges.Any() ?
                            new List<DtoApiAbsencesListe>(SelectListTypeConges)
                            : new List<DtoApiAbsencesListe>();
                    }
                    catch (Exception ex)
                    {
                        AppsHelper.Snack(ex.Message, 5000, ex);
                    }
                });
            }
        }
    }
}
