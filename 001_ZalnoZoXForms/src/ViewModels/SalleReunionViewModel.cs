/*
 * Drives the meeting-room booking screens. It loads the booking history from SalleReunionService,
 * colours each entry by status, filters the history as the search text changes, and prepares
 * create and edit data for the forms. SalleReunionData holds the full loaded history and
 * SalleReunionList holds the filtered list bound to the view; each search starts again from
 * SalleReunionData. ParticipantsList is changed in place by the add and remove commands. Commands
 * are created anew on every property read, so the one run from the SearchText setter is a fresh
 * instance each time.
 */
using Acr.UserDialogs;
using FormsToolkit;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.Services;
using ZalnoZo.XForms.Views;
using ZalnoZo.XForms.Views.DayToDay.SalleReunion;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ZalnoZo.XForms.ViewModels
{
    public class SalleReunionViewModel : ViewModelBase
    {
        
        string searchText;
        public List<DtoApiDemandeSalleReunionHistorique>  SalleReunionData;
        List<DtoApiDemandeSalleReunionHistorique> salleReunionList;
        List<DtoApiMoyenSalleReunion> moyenSalleReunionList;
        ObservableCollection<DtoApiParticipantUtilities> participantsList;


        /// <summary>
        /// Every assignment immediately runs the search with the new text, so typing filters the
        /// list without a separate trigger.
        /// </summary>
        public string SearchText
        {
            get => searchText;
            set
            {
                SetProperty(ref searchText, value);
                Cherche_Command.Execute(searchText);

            }
        }
        public List<DtoApiDemandeSalleReunionHistorique> SalleReunionList
        {
            get => salleReunionList;
            set
            {
                SetProperty(ref salleReunionList, value);
            }
        }
        public List<DtoApiMoyenSalleReunion> MoyenSalleReunionList
        {
            get => moyenSalleReunionList;
            set
            {
                SetProperty(ref moyenSalleReunionList, value);
            }
        }


        public ObservableCollection<DtoApiParticipantUtilities> ParticipantsList
        {
            get => participantsList;
            set
            {
                SetProperty(ref participantsList, value);
                
            }
        }
        /// <summary>
        /// Starting with empty collections lets the search and participant commands run before any
        /// data has loaded.
        /// </summary>
        public SalleReunionViewModel() : base()
        {
            SalleReunionData = new List<DtoApiDemandeSalleReunionHistorique>();
            MoyenSalleReunionList = new List<DtoApiMoyenSalleReunion>();
            ParticipantsList = new ObservableCollection<DtoApiParticipantUtilities>();
        }

        /// <summary>
        /// On success, each entry whose status has a colour in CodeStatutsColor gets it as
        /// EtatBackground. Entries with no status or no match keep their current background.
        /// </summary>
        public async Task<List<DtoApiDemandeSalleReunionHistorique>> GetSalleReunion()
        {

            try
            {

                SalleReunionData = await new SalleReunionService().GetListDemandeSalleReunion();
                if (SalleReunionData != null)
                {
                    foreach (var item in SalleReunionData)
                    {
                        if (item?.StatutActuel != null && ViewModelBase.CodeStatutsColor.TryGetValue(item.StatutActuel, out string background))
                        {
                            item.EtatBackground = background;
                        } ;
                    }

                    IsBusy = false;
                    CanLoadMore = false;
                    SalleReunionList = SalleReunionData;
                    return SalleReunionList;
                }
                else
                {
                    // A null result leaves an empty list bound, and IsBusy true marks the empty
                    // state, as it does in Cherche_Command.
                    IsBusy = true;
                    SalleReunionList = new List<DtoApiDemandeSalleReunionHistorique>();
                    return SalleReunionList;
                }

            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5 * 1000, ex);
                IsBusy = true;
                return new List<DtoApiDemandeSalleReunionHistorique>();
            }

        }


        /// <summary>
        /// Returns the service result unchanged, null included.
        /// </summary>
        public async Task<DtoApiSalleReunionInitierCreate> InitierCreateSalleReunion()
        {
            SalleReunionService SalleReunionService = new SalleReunionService();

            DtoApiSalleReunionInitierCreate SalleReunionInitierCreate = await SalleReunionService.InitierCreateSalleReunion();
            if (SalleReunionInitierCreate != null)
            {
                return SalleReunionInitierCreate;
            }
            else
                return null;
        }
        /// <summary>
        /// Prepares edit data for display. It sorts the VP list by Nom, builds editable copies of
        /// the means and participant lists, enables editing only for "Brouillon" requests, and
        /// preselects the current VP and means.
        /// </summary>
        public async Task<DtoApiSalleReunionInitierEdit> InitierEditSalleReunion(DtoApiSalleReunionRequest postParam)
        {
            SalleReunionService SalleReunionService = new SalleReunionService();

            DtoApiSalleReunionInitierEdit SalleReunionInitierEdit = await SalleReunionService.InitierEditSalleReunion(postParam);
            if (SalleReunionInitierEdit != null)
            {
                SalleReunionInitierEdit.ListeVp = SalleReunionInitierEdit.ListeVp?.OrderBy(x => x.Nom).ToList();
                // Null source lists become empty collections, so the edit copies are never null.
                SalleReunionInitierEdit.MoyenSalleReunionListEdit = new List<DtoApiMoyenSalleReunion>(SalleReunionInitierEdit.MoyenSalleReunionList ?? Enumerable.Empty<DtoApiMoyenSalleReunion>());
                SalleReunionInitierEdit.ListePersonnesEdit = new ObservableCollection<DtoApiParticipantUtilities>(SalleReunionInitierEdit.ListePersonnes ?? Enumerable.Empty<DtoApiParticipantUtilities>());


				SalleReunionInitierEdit.IsEnabled = SalleReunionInitierEdit.StatutActuel == "Brouillon";

				// The index is looked up after sorting, so it points into the sorted ListeVp: with
				// [A id 7, B id 3] and IdVP 3, SelectedIndexVP becomes 1. With no match it is left
				// unchanged.
				if (SalleReunionInitierEdit.ListeVp != null && SalleReunionInitierEdit.IdVP != null)
				{
					for (int i = 0; i < SalleReunionInitierEdit.ListeVp?.Count; i++)
					{

						if (SalleReunionInitierEdit.ListeVp[i].IdVP == SalleReunionInitierEdit.IdVP)
						{
							SalleReunionInitierEdit.SelectedIndexVP = i;


							break;

						}

					}

				}
				// Each means whose Id appears in MoyenSalleReunionSelectedList is marked selected
				// and given the active radio image; the others keep their current values.
				if (SalleReunionInitierEdit.MoyenSalleReunionList != null && SalleReunionInitierEdit.MoyenSalleReunionSelectedList != null)
					for (int i = 0; i < SalleReunionInitierEdit.MoyenSalleReunionList?.Count; i++)
					{

						if ((SalleReunionInitierEdit.MoyenSalleReunionSelectedList).ToList().Contains(SalleReunionInitierEdit.MoyenSalleReunionList[i].Id))
						{
							SalleReunionInitierEdit.MoyenSalleReunionList[i].IsSelected = true;
							SalleReunionInitierEdit.MoyenSalleReunionList[i].RadioImage = "iconRadioActiveGray.png";
						}

					}
				return SalleReunionInitierEdit;
            }
            else
            
                return null;
            
        }

        public Command NouvelleSalleReunion_Command
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        await Application.Current.MainPage.Navigation.PushAsyncSingle(new NouvelleSalleReunionPage(), true);
                    }
                    catch (Exception ex)
                    {
                        AppsHelper.Snack(ex.Message, 5 * 1000, ex);
                    }
                });
            }
        }
        /// <summary>
        /// Cached after the first history open, so the same page, bound to this view model, is
        /// pushed each time.
        /// </summary>
        SalleReunionPage SalleReunionPage;
        public Command Historique_Command
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        if (SalleReunionPage == null)
                        {
                            SalleReunionPage = new SalleReunionPage(this);
                        }

                        await Application.Current.MainPage.Navigation.PushAsyncSingle(SalleReunionPage, true);
                    }
                    catch (Exception ex)
                    {
                        AppsHelper.Snack(ex.Message, 5 * 1000, ex);
                    }
                });
            }
        }
        public Command<DtoApiParticipantUtilities> RemoveParticipant
        {
            get
            {
                return new Command<DtoApiParticipantUtilities>((participant) =>
                {
                    try
                    {
                        // A participant not in the collection is left out by Remove without an
                        // error.
                        ParticipantsList.Remove(participant);

                    }
                    catch (Exception ex)
                    {
                        AppsHelper.Snack(ex.Message, 5 * 1000, ex);
                    }
                });
            }
        }
        public Command<DtoApiParticipantUtilities> AjouterParticipant
        {
            get
            {
                return new Command<DtoApiParticipantUtilities>((participant) =>
                {
                    // Ids come from the current count plus one: with two participants, the new one
                    // gets 3.
                    participant.ParticipantId = ParticipantsList.Count() + 1;
                    ParticipantsList.Add(participant);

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
                        // A null key throws here and is reported through the snackbar, leaving the
                        // list as it was.
                        key = key.ToLower();
                        // Text, id and status fields are matched case-insensitively. The three
                        // date strings are compared against the lowered key as they are, so their
                        // letter case matters.
                        var filteredData = SalleReunionData.Where(his => (his.ObjectReunion?.ToLower().Contains(key ?? "") == true
                                                      || his.DemandeId.ToString().ToLower().Contains(key ?? "") == true
                                                      || his.DateDebutReunion?.Contains(key) == true
                                                      || his.DateHeureDebut?.Contains(key) == true
                                                      || his.DateDemande?.Contains(key) == true
                                                      || his.StatutActuel?.ToLower().Contains(key ?? "") == true)).ToList();


                        // IsBusy true flags an empty result for the view.
                        IsBusy = !filteredData.Any();
                        SalleReunionList = new List<DtoApiDemandeSalleReunionHistorique>(filteredData);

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
