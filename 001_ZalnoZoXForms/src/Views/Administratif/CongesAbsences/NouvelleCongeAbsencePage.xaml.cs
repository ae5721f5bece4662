/*
 * Runs a Xamarin.Forms form for filing a leave or absence request. On first appearance it fetches
 * the initial data (absence types and steps) through the view model and fills the type picker,
 * preselecting code "277". It then swaps in the page content, or a reload view if the fetch
 * returned nothing. Choosing a type clears the per-type fields and shows only the inputs that code
 * uses. It also resets the start date to today and narrows the end-date range from that type's
 * MinAutorise/MaxAutorise. Ajouter builds a request from the pickers and those fields, posts it as
 * JSON, then runs the view model's history command.
 */
using ZalnoZo.XForms.Controles;
using ZalnoZo.XForms.httpREST;
using ZalnoZo.XForms.httpREST.enums;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Administratif.CongesAbsences
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NouvelleCongeAbsencePage : BasePage
    {
        #region Variables

        /// <summary>
        /// Code of the chosen absence type. It is null when the picker has no selection, and it is
        /// matched against ListTypesAbsences in ChangeDatesPolicies.
        /// </summary>
        private string selectedCongeAbsence;
        CongeAbsenceViewModel Vm;
        DtoApiWsInitAbsence InitCongeAbsence;
        /// <summary>
        /// These four strings are sent as-is in the request, with empty meaning not used by the
        /// chosen type. The type-change handler clears them all, and the switch gestures set the
        /// AM/PM ones to "M"/"A" and IFC to "Y"/"N".
        /// </summary>
        string IFC = string.Empty;
        string DEPART_AM_PM = string.Empty;
        string END_AM_PM = string.Empty;
        string DATE_NAISSANCE = string.Empty;

        #endregion

        #region Constructeur

        public NouvelleCongeAbsencePage()
        {
            InitializeComponent();
            this.viewContenuAsync = Content;

            Vm = new CongeAbsenceViewModel();
            // Both pickers start bounded to one year ahead of now. ChangeDatesPolicies later
            // rebases the end picker on the chosen start date.
            dateDu.MinimumDate = DateTime.Now;
            dateDu.MaximumDate = DateTime.Now.AddYears(1);
            dateAu.MinimumDate = DateTime.Now;
            dateAu.MaximumDate = DateTime.Now.AddYears(1);
            BindingContext = Vm;
        }

        #endregion

        #region Events

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // The fetch below is skipped once InitCongeAbsence is set, so coming back to this page
            // does not reload the data.
            await GetInitCongeAbsence();
        }

        #region OnPageParams

        public async Task GetInitCongeAbsence()
        {
            try
            {
                // Acts as a once-only cache. Only RefreshView_Refreshing clears it to force a new
                // fetch, and a null result leaves it null so a reload can retry.
                if (InitCongeAbsence == null)
                {
                    InitCongeAbsence = await Vm.InitCongeAbsence();
                    if (InitCongeAbsence != null)
                    {
                        if (InitCongeAbsence.ListTypesAbsences != null)
                        {
                            pickerTypeAbsence.ItemsSource = InitCongeAbsence.ListTypesAbsences;
                            // Setting SelectedIndex raises the picker's SelectedIndexChanged
                            // event. InitCongeAbsence is already assigned at this point, so the
                            // date rules can read its list.
                            for (int i = 0; i < InitCongeAbsence.ListTypesAbsences.Count(); i++)
                            {
                                if (InitCongeAbsence.ListTypesAbsences[i].Code == "277")
                                {
                                    pickerTypeAbsence.SelectedIndex = i;
                                    break;
                                }
                            }
                        }

                        parentSwitchDebutView.SwitchOne();
                        parentSwitchFinView.SwitchOne();
                        parentSwitchIndemniteForfaitaireView.SwitchOne();

                        Content = ShowPageAsync();
                    }
                    else
                    {
                        // No data came back, so the reload view is shown.
                        // OnPageParamsReLoadAcquired calls this method again, and the null cache
                        // lets the fetch run.
                        Content = ShowReloadAsync();
                    }
                }
            }
            catch (Exception err)
            {
                AppsHelper.Snack(err.Message, 5000, err);
            }
        }

        public override void OnPageParamsLoadAcquired(object sender, EventArgs e)
        {
            base.OnPageParamsLoadAcquired(sender, e);
            // Application.Current.Resources["BlueColor"] must exist and hold a Color, or the
            // indexer or the cast throws.
            HidePageAsync(Content, (Color)Application.Current.Resources["BlueColor"], false);
        }

        public override async void OnPageParamsReLoadAcquired(object sender, EventArgs e)
        {
            base.OnPageParamsReLoadAcquired(sender, e);
            await GetInitCongeAbsence();
        }

        private async void RefreshView_Refreshing(object sender, EventArgs e)
        {
            // Online, it drops the cache and refetches with the spinner on. Offline, it only stops
            // the spinner and shows a message.
            if (AppsHelper.IsConnected())
            {
                refreshView.IsRefreshing = true;
                InitCongeAbsence = null;
                await GetInitCongeAbsence();
                refreshView.IsRefreshing = false;
            }
            else
            {
                refreshView.IsRefreshing = false;
                AppsHelper.Snack("Vous n'êtes pas connéctés !", 5000, null);
            }
        }

        #endregion

        #region OnControl

        private void PickerTypeCongeAbsence_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // With no selection, the as/?. chain yields null. No code branch then matches, so
                // every optional view hides and ColumnSpan becomes 2.
                selectedCongeAbsence = (pickerTypeAbsence.SelectedItem as DtoApiWsTypeAbsence)?.Code;
                // Cleared first so values chosen for a previous type are never sent with a new
                // one.
                DEPART_AM_PM = string.Empty;
                END_AM_PM = string.Empty;
                DATE_NAISSANCE = string.Empty;
                IFC = string.Empty;
                Console.WriteLine("272");
                Console.WriteLine(selectedCongeAbsence);
                
                //Date Naissance
                if (selectedCongeAbsence == "272")
                {
                    viewDateNaissance.IsVisible = true;
                    // The birth date is read again when the request is sent. The "Z" is literal
                    // text: the value is local midnight with no conversion.
                    DATE_NAISSANCE = dateNaissance.Date.ToString("yyyy-MM-ddTHH:mm:ssZ");
                }
                else
                {
                    viewDateNaissance.IsVisible = false;
                }

                //Dates
                if (selectedCongeAbsence == "277")
                {
                    parentSwitchDebutView.IsVisible = true;
                    parentSwitchFinView.IsVisible = true;
                    // The view model is the BindingContext. Its ColumnSpan is 1 while the
                    // start/end switches are visible and 2 when they are hidden.
                    Vm.ColumnSpan = 1;
                    // Since both fields were just cleared, these always yield "M", matching the
                    // SwitchOne calls that follow.
                    DEPART_AM_PM = string.IsNullOrEmpty(DEPART_AM_PM) ? "M" : DEPART_AM_PM;
                    END_AM_PM = string.IsNullOrEmpty(END_AM_PM) ? "M" : END_AM_PM;
                    parentSwitchDebutView.SwitchOne();
                    parentSwitchFinView.SwitchOne();
                }
                else
                {
                    parentSwitchDebutView.IsVisible = false;
                    parentSwitchFinView.IsVisible = false;
                    Vm.ColumnSpan = 2;
                }

                //Indemnité Forfaitaire
                if (selectedCongeAbsence == "274")
                {
                    viewIndemniteForfaitaire.IsVisible = true;
                    IFC = string.IsNullOrEmpty(IFC) ? "Y" : IFC;
                    parentSwitchIndemniteForfaitaireView.SwitchOne();
                }
                else
                {
                    viewIndemniteForfaitaire.IsVisible = false;
                }

                // Every type change restarts the form at today's date and recomputes the allowed
                // end dates for the new code.
                dateDu.Date = DateTime.Now.Date;
                ChangeDatesPolicies(DateTime.Now);

            }
            catch (Exception err)
            {
                AppsHelper.Snack(err.Message, 5000, err);
            }
        }

        #region DateDu
        private void DateDu_DateSelected(object sender, DateChangedEventArgs e)
        {
            try
            {
                ChangeDatesPolicies(e.NewDate);
            }
            catch (Exception err)
            {
                AppsHelper.Snack(err.Message, 5000, err);
            }
        }
        /// <summary>
        /// Callers wrap this in try/catch, because it needs InitCongeAbsence and its list loaded.
        /// It first makes the end date equal the effective date within [start, start + 1 year]. It
        /// then narrows that by the matching type's limits, counted in days including the start
        /// day, hence the "- 1".
        /// </summary>
        private void ChangeDatesPolicies(DateTime dateEffet)
        {
            dateAu.Date = dateEffet.Date;
            dateAu.MaximumDate = dateDu.Date.AddYears(1).Date;
            dateAu.MinimumDate = dateDu.Date;

            foreach (var absence in InitCongeAbsence.ListTypesAbsences)
            {
                if (absence.Code == selectedCongeAbsence)
                {
                    if (!string.IsNullOrEmpty(absence.MinAutorise) && !string.IsNullOrEmpty(absence.MaxAutorise))
                    {
                        if (int.TryParse(absence.MinAutorise, out int minParsed) && int.TryParse(absence.MaxAutorise, out int maxParsed))
                        {
                            // Fixed length: for min = max = 3 and start day D, the end date is
                            // pinned to D+2, with min, max and value all equal.
                            if (minParsed == maxParsed)
                            {
                                var dateAuMin = dateDu.Date.AddDays(maxParsed - 1);
                                dateAu.Date = dateAuMin.Date;
                                dateAu.MinimumDate = dateAuMin.Date;
                                dateAu.MaximumDate = dateAuMin.Date;
                                break;
                            }
                            else
                            {
                                // Ranged: for min 2 and max 5, the end date becomes D+4 and is
                                // capped there, while its minimum stays at the start date.
                                var dateAuMax = dateDu.Date.AddDays(maxParsed - 1).Date;
                                dateAu.MaximumDate = dateAuMax.Date;
                                dateAu.Date = dateAuMax.Date;
                                break;
                            }
                        }
                        else
                        {
                            // Non-integer limits move on to the next type, so only another entry
                            // with the same code could still narrow the range.
                            continue;
                        }
                    }
                    else if (!string.IsNullOrEmpty(absence.MinAutorise) && string.IsNullOrEmpty(absence.MaxAutorise))
                    {
                        if (int.TryParse(absence.MinAutorise, out int minParsed))
                        {
                            if (minParsed >= 1)
                            {
                                // For min 5 alone, the end date starts at D+4 and cannot go
                                // earlier, but may run up to one year after the start.
                                var dateAuMin = dateDu.Date.AddDays(minParsed - 1).Date;
                                dateAu.Date = dateAuMin.Date;
                                dateAu.MinimumDate = dateAuMin.Date;
                                dateAu.MaximumDate = dateDu.Date.AddYears(1).Date;
                                break;
                            }
                            break;
                        }
                        else
                        {
                            // A "0.5" minimum pins the end date to the effective date itself, a
                            // single-day request. Any other non-integer leaves the loop running.
                            if (absence.MinAutorise == "0.5")
                            {
                                dateAu.Date = dateEffet.Date;
                                dateAu.MinimumDate = dateEffet.Date;
                                dateAu.MaximumDate = dateEffet.Date;
                                break;
                            }
                        }
                    }
                    else if (string.IsNullOrEmpty(absence.MinAutorise) && !string.IsNullOrEmpty(absence.MaxAutorise))
                    {
                        // With max alone, the end date defaults to start + max - 1, but the range
                        // stays start to one year later, so max is not a hard cap.
                        if (int.TryParse(absence.MaxAutorise, out int maxParsed) && maxParsed >= 1)
                        {
                            var dateAuMax = dateDu.Date.AddDays(maxParsed - 1).Date;
                            dateAu.Date = dateAuMax.Date;
                            dateAu.MinimumDate = dateDu.Date;
                            dateAu.MaximumDate = dateDu.Date.AddYears(1).Date;
                            break;
                        }
                        break;
                    }
                }
            }
        }
        #endregion

        #region DateAu
        private void DateAu_DateSelected(object sender, DateChangedEventArgs e)
        {

        }
        #endregion

        private async void Ajouter_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Without a selected type or loaded init data nothing is sent. The finally block
                // still calls LoadingHide.
                if (pickerTypeAbsence.SelectedItem != null && InitCongeAbsence != null)
                {
                    AppsHelper.LoadingShow();

                    #region Post
                    // int.Parse throws on a non-numeric type code, and an empty ListSteps makes
                    // FirstOrDefault return null. The catch shows either failure in a snack.
                    // DATE_NAISSANCE stays empty unless it was set by the type handler, in which
                    // case the birth date is read again here so a later change is sent.
                    var congeAbsenceRequest = new DtoApiDemanderCongerRequest
                    {
                        DemandeCongeDetails = new DtoApiCongeDetailRequest
                        {
                            ABSENCE_ATTENDANCE_TYPE_ID = int.Parse((pickerTypeAbsence.SelectedItem as DtoApiWsTypeAbsence)?.Code),
                            DATE_START = dateDu.Date.ToString("yyyy-MM-ddTHH:mm:ssZ"),
                            DATE_END = dateAu.Date.ToString("yyyy-MM-ddTHH:mm:ssZ"),
                            DEPART_AM_PM = DEPART_AM_PM,
                            END_AM_PM = END_AM_PM,
                            IFC = IFC,
                            DATE_NAISSANCE = string.IsNullOrEmpty(DATE_NAISSANCE) ? DATE_NAISSANCE : dateNaissance.Date.ToString("yyyy-MM-ddTHH:mm:ssZ")
                        },
                        StepId = int.Parse(InitCongeAbsence.ListSteps.FirstOrDefault().Code)
                    };
                    var res = await RESTHelper.GetRequest<DtoApiWsTransactionResponse>("https://api.example/mobileapi/Administratif/DemanderAbsence", HttpVerbs.POST, null, congeAbsenceRequest, "application/json", "");
                    if (!res.success)
                    {
                        // When res.data is null the snack gets a null message. An empty
                        // RESPONSE_ERRORS throws on FirstOrDefault(), and the catch reports that
                        // instead.
                        AppsHelper.Snack(res.data?.RESPONSE_ERRORS.FirstOrDefault().ERROR_MESSAGE, 5000, null);
                        return;
                    }
                    else
                    {
                        // CanLoadMore is set before the history command runs on the same view
                        // model.
                        Vm.CanLoadMore = true;
                        AppsHelper.Snack("Demande envoyée", 5000, null);
                        Vm.Historique_Command.Execute(null);
                    }
                    #endregion
                }
            }
            catch (Exception err)
            {
                AppsHelper.Snack(err.Message, 5000, err);
            }
            finally
            {
                AppsHelper.LoadingHide();
            }
        }

        public async void Historique_Clicked(object sender, EventArgs e)
        {
            // The same view model instance is handed to the history page, so both pages share its
            // state.
            await Navigation.PushAsyncSingle(new CongesAbsencesPage(Vm), true);
        }

        /// <summary>
        /// Each gesture writes the raw code sent in the request, "M"/"A" for the start and end
        /// halves and "Y"/"N" for IFC.
        /// </summary>
        private void GestureSwitchDebutOne(object sender, EventArgs e)
        {
            DEPART_AM_PM = "M";
        }
        private void GestureSwitchDebutTwo(object sender, EventArgs e)
        {
            DEPART_AM_PM = "A";
        }
        private void GestureSwitchFinOne(object sender, EventArgs e)
        {
            END_AM_PM = "M";
        }
        private void GestureSwitchFinTwo(object sender, EventArgs e)
        {
            END_AM_PM = "A";
        }
        private void GestureSwitchYes(object sender, EventArgs e)
        {
            IFC = "Y";
        }
        private void GestureSwitchNo(object sender, EventArgs e)
        {
            IFC = "N";
        }
        public async void Annuler_Clicked(object sender, EventArgs e)
        {
            // Pops without sending, so anything entered on the form is dropped.
            await Navigation.PopAsync();
        }

        #endregion

        #endregion
    }
}
