/*
 * Provides the page for editing a meeting room booking request, loading its editable data once and
 * then saving or cancelling it. On first appearance or on a reload signal, GetInitEdit asks the
 * view model for edit data using the constructor's request, rebinds the page to the result and
 * swaps the content to either the form or a reload view. The participant counter is kept in a
 * private field and mirrored into a text box by the plus and minus handlers. Saving and cancelling
 * read DemandeId from the loaded data, so they depend on a successful GetInitEdit. After a
 * successful save or cancel, the page flags the view model and pops itself.
 */
using ZalnoZo.XForms.Controles;
using ZalnoZo.XForms.httpREST.enums;
using ZalnoZo.XForms.httpREST;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.DayToDay.SalleReunion
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalleReunionEditPage : BasePage
    {
        NouvelleParticipantPopup NouvelleParticipantPopup;
        /// <summary>
        /// Request passed to the constructor and forwarded unchanged to InitierEditSalleReunion on
        /// the first load.
        /// </summary>
        DtoApiSalleReunionRequest PostParam;
        /// <summary>
        /// Null until a load succeeds. Once set, GetInitEdit does not fetch again, and the save and
        /// cancel handlers read its DemandeId.
        /// </summary>
        DtoApiSalleReunionInitierEdit InitierEdit;
        SalleReunionViewModel Vm;
        public List<DtoApiMoyenSalleReunion> moyenSalleReunionList;
        public List<DtoApiMoyenSalleReunion> MoyenSalleReunionList
        {
            get
            {
                return moyenSalleReunionList;
            }
            set
            {
                moyenSalleReunionList = value;
                OnPropertyChanged(nameof(MoyenSalleReunionList));
            }
        }
        /// <summary>
        /// Starts at 1 and is overwritten by NombrePersonne once the data loads. The minus handler
        /// never lets it drop below 1.
        /// </summary>
        private int NbrParticipants = 1;


        public SalleReunionEditPage(SalleReunionViewModel vm, DtoApiSalleReunionRequest postParam)
        {
            InitializeComponent();
            // Stores the XAML-built content in viewContenuAsync before any later assignment to
            // Content replaces it.
            viewContenuAsync = Content;

            PostParam = postParam;
            Vm = vm;
            // The page first binds to the view model. GetInitEdit replaces this with the loaded
            // edit data.
            BindingContext = Vm;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await GetInitEdit();

        }

        public override void OnPageParamsLoadAcquired(object sender, System.EventArgs e)
        {
            base.OnPageParamsLoadAcquired(sender, e);
            HidePageAsync(Content, (Color)Application.Current.Resources["DarkBlueColor"]);
        }

        public override async void OnPageParamsReLoadAcquired(object sender, System.EventArgs e)
        {
            base.OnPageParamsReLoadAcquired(sender, e);
            // A reload calls the same loader, which skips the request when InitierEdit is already
            // set, so only an earlier failed or empty load is retried.
            await GetInitEdit();
        }

        public async Task GetInitEdit()
        {
            try
            {
                if (InitierEdit == null)
                {
                    InitierEdit = await Vm.InitierEditSalleReunion(PostParam);
                    if (InitierEdit != null)
                    {
                        // Rebinds to the loaded data so the form's bindings read the request being
                        // edited rather than the view model.
                        BindingContext = InitierEdit;
                        NbrParticipants = InitierEdit.NombrePersonne;
                        // The counter text is set by code, not bound, so it must be refreshed
                        // whenever NbrParticipants changes.
                        txtNbrParticipants.Text = NbrParticipants.ToString();

                        Content = ShowPageAsync();
                    }
                    else
                        Content = ShowReloadAsync();
                }
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
                // Any exception leaves InitierEdit null and shows the reload view, so the next
                // reload signal tries again.
                Content = ShowReloadAsync();
            }
        }

        private void NbrParticipantsPlus_Clicked(object sender, EventArgs e)
        {
            NbrParticipants++;
            txtNbrParticipants.Text = NbrParticipants.ToString();
        }
        private void NbrParticipantsMoins_Clicked(object sender, EventArgs e)
        {
            // Example: at 1, the decrement gives 0 and the check resets it to 1.
            NbrParticipants--;
            if (NbrParticipants <= 1)
                NbrParticipants = 1;
            txtNbrParticipants.Text = NbrParticipants.ToString();
        }

        public async void Enregister_Clicked(object sender, EventArgs e)
        {
            AppsHelper.LoadingShow();

            // IdVP falls back to 0 when the picker has no selection or the selection is not a
            // DtoVP. Times are sent as TimeSpan strings such as "14:30:00". Only the Ids of
            // selected items are sent. The participants are copied into a new list.
            var request = new DtoApiDemandeReservationSalleReunion()
            {
                DemandeId = (int)InitierEdit.DemandeId,
                Entite = InitierEdit.Entite,
                IdVP = (pickerTypeResponsable.SelectedItem as DtoVP)?.IdVP ?? 0,

                DateDebutReunion = dateDebut.Date,
                DateFinReunion = dateFin.Date,
                HeureDebutReunion = dateHeuredebut.Time.ToString(),
                HeureFinReunion = dateHeureFin.Time.ToString(),
                NombrePersonne = NbrParticipants,
                ListePersonnes = new List<DtoApiParticipantUtilities>(InitierEdit.ListePersonnesEdit),
                ObjectReunion = txtObjectReunion.Text,
                MoyenSalleReunionSelectedList = InitierEdit.MoyenSalleReunionListEdit.Where(x => x.IsSelected).Select(d => d.Id).ToList(),
                IsSaveToBrouillon = true
            };

            // The save request is posted as a draft because IsSaveToBrouillon is true. A failure
            // shows the server message and keeps the page open.
            var result = await RESTHelper.GetRequest<DtoApiAccesSiteEditOutput>("https://mobile-backend.example/mobileapi/DemandeSalleReunion/Edit", HttpVerbs.POST, null, request);

            if (!result.success)
                AppsHelper.Snack(result.message, 5000);
            else
            {
                // Setting CanLoadMore before popping signals the view model that its data can be
                // loaded again.
                Vm.CanLoadMore = true;
                await Navigation.PopAsync();
            }

            AppsHelper.LoadingHide();
        }

        public async void Annuler_Clicked(object sender, EventArgs e)
        {
            try
            {
                AppsHelper.LoadingShow();

                // Cancelling sends only the request id.
                var request = new DtoApiSalleReunionRequest()
                {
                    DemandeId = (int)InitierEdit.DemandeId
                };

                var result = await RESTHelper.GetRequest<DtoApiAccesSiteEditOutput>("https://mobile-backend.example/mobileapi/DemandeSalleReunion/Annuler", HttpVerbs.POST, null, request);

                // The page pops only when the call succeeds and returns an empty message.
                // Otherwise the message is shown and the page stays open.
                if (!result.success || !string.IsNullOrEmpty(result.message))
                    AppsHelper.Snack(result.message, 5000);
                else
                {
                    Vm.CanLoadMore = true;
                    AppsHelper.Snack(result.message, 5000);
                    await Navigation.PopAsync();
                }
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
            finally
            {
                // The loader is hidden on every path, including after an exception.
                AppsHelper.LoadingHide();
            }
        }

        public void Envoyer_Clicked(object sender, EventArgs e)
        {
            try
            {
                var selectedItem = pickerTypeResponsable.SelectedItem;
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }

        public void Supprimer_Clicked(object sender, EventArgs e)
        {
            try
            {
                var selectedItem = pickerTypeResponsable.SelectedItem;
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }
    }
}
