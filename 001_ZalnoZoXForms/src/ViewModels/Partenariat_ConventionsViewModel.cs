/*
 * Loads the partnership list from PartenariatsService and lets the user narrow it through a filter
 * popup, showing the result in a carousel with a position label such as "2 / 5". PartenariatsData
 * keeps the full loaded list, while PartenariatsList holds the filtered list bound to the view.
 * Every filter run starts again from PartenariatsData. The popup is built once from the list
 * loaded at that time and raises an event that runs Filtrer. IsBusy is set true whenever the shown
 * list is empty and false when it has items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using FormsToolkit;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.Services;
using ZalnoZo.XForms.Views.Social.Partenariat_Conventions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace ZalnoZo.XForms.ViewModels
{
    public class Partenariat_ConventionsViewModel : ViewModelBase
    {
        public FiltresPartenariatsPopup FiltresPartenariatsPopup;
        /// <summary>
        /// Unfiltered source for every filter run; only GetPartenariats assigns it here.
        /// </summary>
        public List<DtoMobilePartenariat> PartenariatsData;
        public List<DtoMobilePartenariat> partenariatsList;
        private int carouselPosition = 0;
        /// <summary>
        /// Setting the position rebuilds the label from the current list count: position 2 in a
        /// list of 5 gives "3 / 5".
        /// </summary>
        public int CarouselPosition
        {
            get => carouselPosition;
            set
            {
                SetProperty(ref carouselPosition, value);

                if (PartenariatsList != null)
                {
                    IndexIndicator = string.Format("{0} / {1}", carouselPosition + 1, PartenariatsList.Count);
                }

            }
        }
        string indexIndicator = "- / -";
        public string IndexIndicator
        {
            get => indexIndicator;
            set
            {
                SetProperty(ref indexIndicator, value);
            }
        }
       
      

       
        public List<DtoMobilePartenariat> PartenariatsList
        {
            get => partenariatsList;
            set
            {
                SetProperty(ref partenariatsList, value);
            }
        }

        internal Partenariat_ConventionsViewModel() : base() { }
       
        /// <summary>
        /// Returns an empty list rather than null when the service yields nothing or throws, with
        /// the label reset to "- / -".
        /// </summary>
        public async Task<List<DtoMobilePartenariat>> GetPartenariats()
        {
           
            try
            {
                PartenariatsData = await new PartenariatsService().GetPartenariats();
                if (PartenariatsData != null)
                {
                    PartenariatsList = PartenariatsData;
                    // Sets the label for the first item directly, without going through
                    // CarouselPosition.
                    IndexIndicator = PartenariatsList.Count > 0 ? $" 1 / {PartenariatsList.Count}" : "- / -";
                    
                    IsBusy = false;
               
                    CanLoadMore = false;
                    return PartenariatsList;
                }

                IsBusy = true;
                IndexIndicator = "- / -";
                return new List<DtoMobilePartenariat>();
            }
            catch (Exception ex)
            {
                IsBusy = true;
                IndexIndicator = "- / -";
                AppsHelper.Snack(ex.Message, 5 * 1000, ex);
                return new List<DtoMobilePartenariat>();
            }


        }
        public Command Filtres_Command
        {
            get
            {
                return new Command(async () =>
                {

                    try
                    {
                        if (PartenariatsList == null)
                            return;

                        // The popup and its type choices are created only on the first open, so
                        // they come from PartenariatsList as it was at that moment.
                        if (FiltresPartenariatsPopup == null)
                        {
                            var TypesPartenariat = new List<string>();
                            var checkTypesPartenariat = new Dictionary<string, bool>();

                            TypesPartenariat = PartenariatsList?.SelectMany(a => a.GetFusion()).Distinct().ToList();
                            // Every distinct partnership type starts unchecked; Distinct keeps
                            // Dictionary.Add from meeting the same key twice.
                            foreach (var Type in PartenariatsList?.Select(x => x.TypePartenariat).Distinct())
                            {
                                checkTypesPartenariat.Add(Type, false);
                            }

                            FiltresPartenariatsPopup = new FiltresPartenariatsPopup(TypesPartenariat, checkTypesPartenariat);
                            // Each filter result raised by the popup is forwarded to Filtrer.
                            FiltresPartenariatsPopup.ParamsFilteredAcquired += (sender, e)
                            => Filtrer.Execute(e);

                        }

                       await NavigationExtensions.PushPopupAsyncSingle(PopupNavigation.Instance, FiltresPartenariatsPopup, true);


                    }
                    catch (Exception ex)
                    {
                        AppsHelper.Snack(ex.Message, 5 * 1000, ex);
                    }
                });
            }
        }
        public Command<DtoFiltresPartenariat> Filtrer
        {
            get
            {
                return new Command<DtoFiltresPartenariat>((filtresPartenariat) =>
                {
                    try
                    {

                        var key = filtresPartenariat.SearchKey?.ToLower();

                        var filteredData = new List<DtoMobilePartenariat>();
                        // With no type checked, all types pass. Otherwise only items whose type
                        // maps to true are kept, and types absent from the dictionary are dropped.
                        if (filtresPartenariat.TypePartenariat.ContainsValue(true))
                        {
                            foreach (var item in PartenariatsData)
                            {
                                if (filtresPartenariat.TypePartenariat.TryGetValue(item.TypePartenariat, out bool isChecked))
                                {
                                    if (isChecked)
                                    {
                                        filteredData.Add(item);
                                    }
                                }
                            }
                        }
                        else
                        {
                            filteredData = PartenariatsData;
                        }


                        // The search key is matched case-insensitively as a substring of six text
                        // fields; a null field simply does not match.
                        if (!string.IsNullOrEmpty(key))
                        {
                            filteredData = filteredData.Where(his => his.TypePartenariat?.ToLower().Contains(key) == true
                                                     || his.Societe?.ToLower().ToLower().Contains(key) == true
                                                     || his.AdresseSociete?.ToLower().ToLower().Contains(key) == true
                                                     || his.OffreTarifaire?.ToLower().Contains(key) == true
                                                     || his.Ville?.ToLower().Contains(key) == true
                                                     || his.Conditions?.ToLower().Contains(key) == true
                                             ).ToList();
                        }

                        // Resetting the position writes a label from the old list count, which the
                        // next lines replace with the new count. This order keeps the final label
                        // right.
                        CarouselPosition = 0;
                        IsBusy = !filteredData.Any();
                        IndexIndicator = filteredData.Any() ? $" 1 / {filteredData.Count}" : "- / -";
                        // Copies into a new list so the bound list is a separate object from
                        // PartenariatsData.
                        PartenariatsList = filteredData.Any() ? new List<DtoMobilePartenariat>(filteredData) : new List<DtoMobilePartenariat>();

                    }
                    catch (Exception ex)
                    {
                        AppsHelper.Snack(ex.Message, 5 * 1000, ex);
                    }
                });
            }
        }



    }
}
