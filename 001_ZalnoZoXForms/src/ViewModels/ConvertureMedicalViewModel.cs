/*
 * Fetches a DtoMobileMedical record through ConvertureMedicalService, gives each of its file
 * entries a background colour by SORT code, and keeps the entries newest first in HistoriqueList
 * while exposing them as ConvertureMedicalList. Every change to SearchText runs Cherche_Command,
 * which filters HistoriqueList on several fields and replaces the shown list. GetConvertureMedical
 * has to finish first, because both the search and the member-information navigation use the state
 * it stores.
 */
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.Services;
using ZalnoZo.XForms.Views.Medical.ConvertureMedical;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace ZalnoZo.XForms.ViewModels
{
    public class ConvertureMedicalViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds the last response from GetConvertureMedical; InformationsAdherent_Command passes
        /// it to the member information page.
        /// </summary>
        public DtoMobileMedical ConvertureMedicalData;
        /// <summary>
        /// Keeps the full sorted result apart from the shown list, so each search filters the
        /// complete set and not the previous search result.
        /// </summary>
        List<ListeDossier> HistoriqueList;
        public List<ListeDossier> convertureMedicalList;

        public ICommand LoadMore { get; set; }

        public List<ListeDossier> ConvertureMedicalList
        {
            get => convertureMedicalList;
            set
            {
                SetProperty(ref convertureMedicalList, value);
                

            }


        }
        private string searchText;

        public string SearchText
        {
            get => searchText;
            set
            {
                SetProperty(ref searchText, value);
                // Each assignment searches at once. An empty string matches every entry because
                // Contains("") is true, so clearing the text restores the full list.
                Cherche_Command.Execute(searchText);
            }
        }

        public ConvertureMedicalViewModel()
        {
            HistoriqueList = new List<ListeDossier>();
          
        }
        public async Task<List<ListeDossier>> GetConvertureMedical()
        {
            try
            {
                var s = new ConvertureMedicalService();
                ConvertureMedicalData = await s.GetConvertureMedical();
                if (ConvertureMedicalData?.listeDossiers != null)
                {
                    foreach (var e in ConvertureMedicalData.listeDossiers)
                    {
                        // An entry gets an EtatBackground only when its SORT code maps to a
                        // non-empty colour in the shared map. Other entries keep the value they
                        // arrived with.
                        if (e?.SORT != null && ViewModelBase.CodeStatutsColor.TryGetValue(e.SORT, out string colors) && !string.IsNullOrEmpty(colors))
                        {
                            e.EtatBackground = colors;
                        }
                    }

                    HistoriqueList = ConvertureMedicalData.listeDossiers.OrderByDescending(x => x.DateDemande).ToList();
                    IsBusy = false;
                    CanLoadMore = false;

                    // Here the shown list and HistoriqueList are the same instance, until a search
                    // replaces the shown one with a filtered copy.
                    ConvertureMedicalList = HistoriqueList;
                    
                    return ConvertureMedicalList;
                }
                // When the response or its list is missing, the result is an empty list with
                // IsBusy and CanLoadMore both true. The catch below sets IsBusy but leaves
                // CanLoadMore unchanged.
                IsBusy = true;
                CanLoadMore = true;
                ConvertureMedicalList = new List<ListeDossier>();
                return ConvertureMedicalList;

            }
            catch (Exception e)
            {
                AppsHelper.Snack(e.Message, duration: 5000, exception: e);
                IsBusy = true;
                ConvertureMedicalList = new List<ListeDossier>();
                return ConvertureMedicalList;
            }
        }
        public Command InformationsAdherent_Command => new Command(async () => 
        { 
            
            try
            {
                // Does nothing until a load has filled ConvertureMedicalData with a non-empty
                // member name.
                if (ConvertureMedicalData != null && !string.IsNullOrEmpty(ConvertureMedicalData.NOM_PRENOM_ADHERENT))
                {
                    await App.Current.MainPage.Navigation.PushAsyncSingle(new InformationsAdherentPage(ConvertureMedicalData));
                }
            }
            catch (Exception e)
            {
                AppsHelper.Snack(e.Message, duration: 5000, exception: e);
            }
        });
        public Command<string> Cherche_Command => new Command<string>((string key) =>
        {
            try
            {
                // Only the key is lowered. The date, declaration number and amount fields are
                // compared as stored, so a key "12" matches an amount "1200". A null key throws
                // here and ends in the catch, leaving the list unchanged.
                key = key.ToLower();
                var h = HistoriqueList.Where(his =>
                    (his.SORT ?? "").ToLower().Contains(key) ||
                    (his.NOM_PRENOM_ASSURE ?? "").ToLower().Contains(key) ||
                    (his.DATE_REGLEMENT ?? "").Contains(key) ||
                    (his.DATE_SURVENANCE ?? "").Contains(key) ||
                    (his.NUM_DECLMARATION ?? "").Contains(key) ||
                    (his.MONTANT_REGLE ?? "").Contains(key) ||
                    (his.NUM_SINISTRE ?? "").ToLower().Contains(key)
                    ).ToList();
                // IsBusy becomes true exactly when the filter matched nothing.
                IsBusy = !h.Any();
                ConvertureMedicalList = new List<ListeDossier>(h);
            }
            catch (Exception e)
            {
                AppsHelper.Snack(e.Message, duration: 5000, exception: e);
            }
        });

    }
    
}
