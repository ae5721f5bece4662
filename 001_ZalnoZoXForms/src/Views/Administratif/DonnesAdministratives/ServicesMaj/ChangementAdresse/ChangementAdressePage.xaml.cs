/*
 * Shows an address-change form, fills its country and city pickers from the administrative view
 * model, and posts the entered address as a change request. When the page appears,
 * GetInitDonneePersonnelle fetches the initial data once, sorts the lists, binds them, preselects
 * the "Maroc" country entry and shows either the form or a reload view. The country picker decides
 * whether the city comes from a picker or from a free-text field. Confirmer_Clicked builds the
 * request from the cached data and the controls, sends it, and on success opens the history page
 * with the same view model.
 */
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.ViewModels;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Administratif.DonnesAdministratives.ServicesMaj.ChangementAdresse
{
    /// <summary>
    /// Vue chargée Du changement d'adresse.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangementAdressePage : BasePage
    {
        #region PropertyBank

        /// <summary>
        ///  instance du ViewModel administratif.
        /// </summary>
        private readonly AdministratifViewModel Vm;

        /// <summary>
        /// données personnelles initiales.
        /// </summary>
        private DtoApiWsInitDonneePersonnelle InitDonneePersonnelle;

        #endregion PropertyBank

        #region Constructeur et cycle de vie

        /// <summary>
        /// constructeur.
        /// </summary>
        /// <param name="vm"> instance du ViewModel administratif.</param>
        public ChangementAdressePage(AdministratifViewModel vm)
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, string.Empty);
            // Keeps the XAML-built content in viewContenuAsync before GetInitDonneePersonnelle
            // replaces Content with the result of ShowPageAsync or ShowReloadAsync.
            viewContenuAsync = Content;
            Vm = vm;
        }

        /// <summary>
        ///  Gestion d'evenement d'apparition.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();

            // OnAppearing runs every time the page appears, but the null guard in
            // GetInitDonneePersonnelle limits fetching to the first appearance or to times after
            // the cache is cleared.
            await GetInitDonneePersonnelle();
        }

        /// <summary>
        /// Gestion d'evenement Initialisation des données de page.
        /// </summary>
        public async System.Threading.Tasks.Task GetInitDonneePersonnelle()
        {
            try
            {
                // The cached result acts as a guard. RefreshView_Refreshing sets it back to null
                // to force a new fetch, and a failed fetch leaves it null so a retry can run.
                if (InitDonneePersonnelle == null)
                {
                    InitDonneePersonnelle = await Vm.InitDonneePersonnelle("CHANG_ADRESSE");

                    if (InitDonneePersonnelle != null)
                    {
                        // Sorting by Libelle happens before BindingContext is set, so the pickers
                        // show alphabetical lists and the index found below matches the sorted
                        // order.
                        InitDonneePersonnelle.ListVilles = InitDonneePersonnelle.ListVilles.OrderBy(x => x.Libelle).ToList();
                        InitDonneePersonnelle.ListPays = InitDonneePersonnelle.ListPays.OrderBy(x => x.Libelle).ToList();
                        BindingContext = InitDonneePersonnelle;

                        if (InitDonneePersonnelle.ListPays != null)
                        {
                            // Selects the first country whose Libelle is "Maroc". With a sorted
                            // list of Algérie, France, Maroc, index 2 is chosen. Changing
                            // SelectedIndex raises SelectedIndexChanged, which shows the city
                            // picker. If there is no match, the selection is left as it was.
                            for (int i = 0; i < InitDonneePersonnelle.ListPays.Count(); i++)
                            {
                                var data = InitDonneePersonnelle.ListPays[i];
                                if (data.Libelle == "Maroc")
                                {
                                    pickerPays.SelectedIndex = i;
                                    break;
                                }
                            }
                        }
                        Content = ShowPageAsync();
                        return;
                    }
                    else
                    {
                        // A null result shows the reload view, whose retry path calls
                        // OnPageParamsReLoadAcquired.
                        Content = ShowReloadAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }

        /// <summary>
        /// Gestion d'evenement lors le chargement dans la page.
        /// </summary>
        public override void OnPageParamsLoadAcquired(object sender, EventArgs e)
        {
            base.OnPageParamsLoadAcquired(sender, e);

            // The cast requires the "BlueColor" resource to be a Color.
            HidePageAsync(Content, ((Color)Application.Current.Resources["BlueColor"]));
        }

        /// <summary>
        /// Gestion d'evenement lors la réessayer le chargement dans la page.
        /// </summary>
        public async override void OnPageParamsReLoadAcquired(object sender, EventArgs e)
        {
            base.OnPageParamsReLoadAcquired(sender, e);

            // A retry only fetches because the earlier failure left InitDonneePersonnelle null.
            await GetInitDonneePersonnelle();
        }

        #endregion Constructeur et cycle de vie

        #region Gestion d'evenement

        /// <summary>
        /// Gestion d'evenement refrechir ma page.
        /// </summary>
        private async void RefreshView_Refreshing(object sender, EventArgs e)
        {
            if (AppsHelper.IsConnected())
            {
                refreshView.IsRefreshing = true;
                // Clears the cache so the next call fetches fresh data instead of returning at
                // once.
                InitDonneePersonnelle = null;
                await GetInitDonneePersonnelle();
                refreshView.IsRefreshing = false;
            }
            else
            {
                // When offline, the spinner is stopped at once and nothing is reloaded.
                refreshView.IsRefreshing = false;
                AppsHelper.Snack("Vous n'êtes pas connéctés !");
            }
        }


        /// <summary>
        /// Gestion d'evenement quand on change le coise du pays.
        /// </summary>
        private void PickerPays_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // SelectedItem is null when nothing is chosen. The null-conditional comparison is
                // then false, so the free-text city field is shown.
                var picker = pickerPays.SelectedItem as DtoApiWsKeyValue;
                if (picker?.Libelle == "Maroc")
                {
                    txtVille.IsVisible = false;
                    pickerVille.IsVisible = true;
                }
                else
                {
                    txtVille.IsVisible = true;
                    pickerVille.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }

        /// <summary>
        /// Gestion d'evenement click sur le confirmation.
        /// </summary>
        public async void Confirmer_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Nothing is sent until the initial data has loaded, because StepId comes from its
                // step list.
                if (InitDonneePersonnelle != null)
                {
                    // StepId is the first step's Code parsed as an int. DATE_EFFET is the current
                    // UTC time in ISO 8601 form. VILLE comes from the city picker when the
                    // selected country is "Maroc", and from the free-text field otherwise.
                    DtoApiAdresseApiRequest BodyRequest = new DtoApiAdresseApiRequest()
                    {
                        StepId = int.Parse(InitDonneePersonnelle.ListSteps.FirstOrDefault().Code),
                        DemandeDetails = new DtoChangeAdresseDetailRequestApi()
                        {
                            DATE_EFFET = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ"),
                            ADRESSE = txtAdresse.Text,
                            VILLE = ((pickerPays.SelectedItem as DtoApiWsKeyValue).Libelle.Equals("Maroc")) ? (pickerVille.SelectedItem as DtoApiWsKeyValue).Libelle : txtVille.Text,
                            PAYS = (pickerPays.SelectedItem as DtoApiWsKeyValue)?.Libelle,
                        }
                    };

                    // The loading indicator is shown only after the body is built. The finally
                    // block hides it on every exit path, including the early returns and
                    // exceptions.
                    AppsHelper.LoadingShow();

                    var res = await httpREST.RESTHelper.GetRequest<DtoApiWsTransactionResponse>("https://mobile-api.example/mobileapi/Administratif/ChangerAdresse", httpREST.enums.HttpVerbs.POST, null, BodyRequest, "application/json", "");

                    if (!res.success)
                    {
                        // A failure with no data but with a message shows that message. Otherwise
                        // each entry in RESPONSE_ERRORS is shown for 1500 and followed by an equal
                        // delay so the entries appear one after another. For example, three errors
                        // take about 4.5 seconds in total.
                        if (res.data == null && !string.IsNullOrWhiteSpace(res.message))
                        {
                            AppsHelper.Snack(res.message);
                        }
                        else
                        {
                            int DurationClosed = 1500;
                            foreach (var data in res.data.RESPONSE_ERRORS)
                            {
                                AppsHelper.Snack(data.ERROR_MESSAGE, (int)DurationClosed);
                                await System.Threading.Tasks.Task.Delay(DurationClosed);
                            }
                            return;
                        }
                        return;
                    }
                    // CanLoadMore is set on the shared view model before it is handed to the
                    // history page.
                    Vm.CanLoadMore = true;
                    AppsHelper.Snack("Demande envoyé");
                    await Navigation.PushAsyncSingle(new HistoriqueDonnesAdministrativesPage(Vm));

                }
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
            finally
            {
                // Runs after the success navigation, the error returns and any caught exception
                // alike.
                AppsHelper.LoadingHide();
            }
        }

        /// <summary>
        /// Gestion d'evenement  d'arriver au button annuler.
        /// </summary>
        public async void Annuler_Clicked(object sender, EventArgs e)
        {
            // Cancelling leaves the page without sending anything.
            await Navigation.PopAsync();
        }

        #endregion Gestion d'evenement
    }
}
