/*
 * Loads the health establishments from EtablissementsService and exposes them to a carousel page,
 * together with a filter popup, a text search and a phone dialer command. The full download is
 * kept in EtablissementsData. EtablissementsList holds what the carousel currently shows and is
 * rebuilt from EtablissementsData each time Filtrer runs. IndexIndicator shows the carousel place
 * as "n / total", or "- / -" when nothing is shown. GetEtablissements has to run first:
 * Filtres_Command returns early while EtablissementsList is null, and Filtrer reads
 * EtablissementsData.
 */
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.Services;
using ZalnoZo.XForms.Views.Medical.CliniqueAgrees;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ZalnoZo.XForms.ViewModels
{
    public class EtablissementViewModel : ViewModelBase
    {
        private int position;
        private int carouselPosition;

        #region Les Propriétés 
        #region ViewProperties
        public int Position
        {
            get => position;
            set => SetProperty(ref position, value); 
        }
        /// <summary>
        /// Setting the position also rewrites IndexIndicator as the one-based place over the count,
        /// so position 2 in a list of 10 gives "3 / 10". While EtablissementsList is null, the
        /// indicator keeps its previous text.
        /// </summary>
        public int CarouselPosition
        {
            get => carouselPosition;
            set
            {
                SetProperty(ref carouselPosition, value);
                /*ssi la liste des etablissements n'est pas vide  */
                if (EtablissementsList != null)
                {
                    IndexIndicator = string.Format("{0} / {1}",
                    carouselPosition + 1, EtablissementsList.Count);
                }
            }
        }
        /*Stock l'index et la taille de la liste des etablissements*/
        private string indexIndicator="- / -";
        public string IndexIndicator
        {
            get => indexIndicator;
            set => SetProperty(ref indexIndicator, value);
        }
        #endregion
        
        
        /// <summary>
        /// Method Data Source
        /// </summary>
        public List<DtoMobileEtablissementSante> EtablissementsData;

        /// <summary>
        /// Writing this field directly skips the change notification that the EtablissementsList
        /// setter raises.
        /// </summary>
        public List<DtoMobileEtablissementSante> etablissementsList;
         /// <summary>
         /// The list the carousel shows: the full EtablissementsData after loading, or a filtered
         /// copy after Filtrer.
         /// </summary>
         public List<DtoMobileEtablissementSante> EtablissementsList
         {
             get => etablissementsList;
             set => SetProperty(ref etablissementsList, value);
         }
        #endregion

        /// <summary>
        /// Nothing is loaded here; GetEtablissements must be called to fill the lists.
        /// </summary>
        internal EtablissementViewModel()
        {
        }

        #region méthode GetEtablissements
        //Appel du service WS Etablissements
        public async Task<List<DtoMobileEtablissementSante>> GetEtablissements()
        {
            try
            {
                var _webservice = new EtablissementsService();
                // The result replaces EtablissementsData, which Filtrer later uses as its
                // unfiltered source.
                EtablissementsData = await _webservice.GetEtablissements();
                if (EtablissementsData != null)
                {
                    // On success IsBusy and CanLoadMore are cleared, even for an empty result,
                    // unlike in Filtrer. Ten items give " 1 / 10", with a leading space, and an
                    // empty result gives "- / -".
                    IsBusy = false;
                    CanLoadMore = false;
                    EtablissementsList = EtablissementsData;
                    IndexIndicator = EtablissementsList.Any() ? $" 1 / {EtablissementsList.Count}" : "- / -";
                    return EtablissementsList;
                }
                // A null result keeps the previously shown EtablissementsList, sets IsBusy, and
                // returns an empty list rather than null, so callers can enumerate the result
                // without a null check.
                IsBusy = true;
                IndexIndicator = "- / -";
                return new List<DtoMobileEtablissementSante>();


            }
            catch (Exception ex)
            {
                // Exceptions follow the same path as a null result, and their message is also
                // shown through AppsHelper.Snack.
                IsBusy = true;
                IndexIndicator = "- / -";
                AppsHelper.Snack(ex.Message, 5000, ex);
                return new List<DtoMobileEtablissementSante>();
            }
        }
        #endregion

        #region Les commandes
        /// <summary>
        /// Each read of the property creates a new Command. The number is trimmed only for the
        /// emptiness test, so a blank number is not dialed and a non-blank one is passed untrimmed.
        /// A null number throws on Trim and ends in the catch, as do dialer failures.
        /// </summary>
        public Command<string> Phone_Command => new Command<string>((string numberPhone) =>
        {
            try
            {
                if (!string.IsNullOrEmpty(numberPhone.Trim()))
                {
                    PhoneDialer.Open(numberPhone);
                }
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        });

        /// <summary>
        /// Built on the first Filtres_Command run and reused afterwards, so its choices reflect
        /// EtablissementsList as it was at that first opening.
        /// </summary>
        public FiltresCliniqueAgreesPopup FiltresCliniqueAgreesPopup;

        public Command Filtres_Command => new Command(async () =>
                {
                    try
                    {
                        if (EtablissementsList == null)
                        {
                            return;
                        }
                        if (FiltresCliniqueAgreesPopup == null)
                        {
                            List<string> villesFilterList = new List<string>();
                            List<string> specialitesFilterList = new List<string>();
                            List<string> specialitesFusionFilterList = new List<string>();
                            Dictionary<string, bool> typesFilterDico = new Dictionary<string, bool>();

                            // Cities and specialities are collected in first-seen order with no
                            // duplicates.
                            foreach (var c in EtablissementsList)
                            {
                                if (!villesFilterList.Contains(c.ville))
                                    villesFilterList.Add(c.ville);
                                if (!specialitesFilterList.Contains(c.SpecialiteEtabSante))
                                    specialitesFilterList.Add(c.SpecialiteEtabSante);
                            }
                            // The GetFusion values of all establishments are flattened into one
                            // distinct list for the merged-speciality choices.
                            specialitesFusionFilterList =  EtablissementsList.SelectMany(a => a.GetFusion()).Distinct().ToList();
                            // Every type starts unselected, and Distinct keeps Dictionary.Add from
                            // throwing on a repeated type.
                            foreach (var c in EtablissementsList?.Select(x => x.TypeEtabSante).Distinct())
                            {
                                typesFilterDico.Add(c, false);
                            }

                            FiltresCliniqueAgreesPopup = new FiltresCliniqueAgreesPopup(
                               villesFilterList, specialitesFilterList, specialitesFusionFilterList, typesFilterDico
                           );
                            // The handler is attached only when the popup is created, so each
                            // confirmation of the filters runs Filtrer once.
                            FiltresCliniqueAgreesPopup.ParamsFilteredAcquired += (sender, e) =>
                            {
                                Filtrer.Execute(e);
                            };
                        }
                        await PopupNavigation.Instance.PushPopupAsyncSingle(FiltresCliniqueAgreesPopup);
                    }
                    catch (Exception ex)
                    {
                        AppsHelper.Snack(ex.Message, 5000, ex);
                    }
                });

        /// <summary>
        /// Works from the full EtablissementsData rather than the current list, so each filter
        /// starts again from all establishments.
        /// </summary>
        public Command<DtoFiltresCliniqueAgrees> Filtrer => new Command<DtoFiltresCliniqueAgrees>((filterCliniqueAgrees) =>
        {
            try
            {
                string searchKey = filterCliniqueAgrees?.SearchKey;
                List<DtoMobileEtablissementSante> finalResult = new List<DtoMobileEtablissementSante>();

                bool value = false,
                     isVilleSelected = false,
                     isSpecialiteSelected = false;

                // A type counts as selected when any dictionary entry is true. The two label
                // values compared below stand for no city chosen and no speciality chosen.
                value = filterCliniqueAgrees.TypeEtabSante.ContainsValue(true) ? true : false;
                if (filterCliniqueAgrees.Ville != "Tout le maroc")
                    isVilleSelected = true;
                if (filterCliniqueAgrees.SpecialiteEtabSante != "Toutes les spécialités")
                    isSpecialiteSelected = true;

                // The flags do not change inside the loop, so exactly one of the seven blocks
                // below applies, one per combination of selected criteria, and each establishment
                // is added at most once. Selected criteria combine with AND, while several checked
                // types act as OR among themselves. For example, types {Clinique: true}, Ville
                // "Rabat" and all specialities make value and isVilleSelected true, so the fourth
                // block keeps only the Rabat establishments of type Clinique.
                if (value || isVilleSelected || isSpecialiteSelected)
                {
                    bool isTypeSelected, isVille, isSpecialite;
                    foreach (var m in EtablissementsData)
                    {
                        // TryGetValue leaves isTypeSelected false for a type missing from the
                        // dictionary, so such establishments never pass a type filter.
                        filterCliniqueAgrees.TypeEtabSante.TryGetValue(m.TypeEtabSante, out isTypeSelected);
                        isVille = string.Equals(m.ville, filterCliniqueAgrees.Ville);
                        isSpecialite = string.Equals(m.SpecialiteEtabSante, filterCliniqueAgrees.SpecialiteEtabSante);

                        if (value && !isVilleSelected && !isSpecialiteSelected)
                        {
                            if (isTypeSelected)
                            {
                                finalResult.Add(m);
                            }
                        }
                        if (!value && isVilleSelected && !isSpecialiteSelected)
                        {
                            if (isVille)
                            {
                                finalResult.Add(m);
                            }
                        }
                        if (!value && !isVilleSelected && isSpecialiteSelected)
                        {
                            if (isSpecialite)
                            {
                                finalResult.Add(m);
                            }
                        }
                        if (value && isVilleSelected && !isSpecialiteSelected)
                        {
                            if (isTypeSelected && isVille)
                            {
                                finalResult.Add(m);
                            }
                        }
                        if (value && !isVilleSelected && isSpecialiteSelected)
                        {
                            if (isTypeSelected && isSpecialite)
                            {
                                finalResult.Add(m);
                            }
                        }
                        if (!value && isVilleSelected && isSpecialiteSelected)
                        {
                            if (isVille && isSpecialite)
                            {
                                finalResult.Add(m);
                            }
                        }
                        if (value && isVilleSelected && isSpecialiteSelected)
                        {
                            if (isTypeSelected && isVille && isSpecialite)
                            {
                                finalResult.Add(m);
                            }
                        }
                    }
                }
                else
                {
                    // With no criterion selected, every establishment goes on to the search step.
                    finalResult = EtablissementsData;
                }
                if (!string.IsNullOrEmpty(searchKey))
                {
                    // The search key matches case-insensitively as a substring of any of six
                    // fields, with null fields read as empty. It narrows whatever the criteria
                    // kept.
                    searchKey = searchKey.ToLower();
                    finalResult = finalResult.Where(his =>
                    (his.TypeEtabSante ?? "").ToLower().Contains(searchKey) ||
                    (his.Name ?? "").ToLower().Contains(searchKey) ||
                    (his.SpecialiteEtabSante ?? "").ToLower().Contains(searchKey) ||
                    (his.Adresse ?? "").ToLower().Contains(searchKey) ||
                    (his.ville ?? "").ToLower().Contains(searchKey) ||
                    (his.Medecin ?? "").ToLower().Contains(searchKey)
                ).ToList();
                }

                // Resetting the position first makes the setter write an indicator from the old
                // list, and the lines below overwrite it with the count of the new result.
                CarouselPosition = 0;
                // IsBusy marks an empty result here: it is true when nothing matched.
                IsBusy = finalResult.Any() ? false : true;
                IndexIndicator = finalResult.Any() ? string.Format("{0} / {1}",1, finalResult.Count()) : "- / -";
                // A new list is assigned every time, so EtablissementsList never shares an
                // instance with EtablissementsData and the setter always sees a changed reference.
                EtablissementsList = finalResult.Any() ? new List<DtoMobileEtablissementSante>(finalResult) : new List<DtoMobileEtablissementSante>();

            }
            catch (Exception ex)
            {
                // A failure, such as EtablissementsData still being null before loading, leaves
                // EtablissementsList as it was and shows the message.
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        });
        #endregion
    }
}
