/*
 * Lets the user choose a room view, stay dates, family members and companions for a hotel offer,
 * and keeps a server price quote in step with those choices. Nearly every change ends in
 * ReserverHotelWS: tapping a view, adding or removing a person, or pulling to refresh. That method
 * posts the current selections and stores the reply in ReserverHotelData and the amount label.
 * Opening the calendar and sending both need that reply to exist first. Sending also needs a phone
 * number and, for one offer type, acceptance of a rules page. The flags isOpenCalandar and
 * isOpenCERegelement mark when this page is hidden by its own child pages, so OnDisappearing keeps
 * the selections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalnoZo.XForms.httpREST.enums;
using ZalnoZo.XForms.httpREST;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Rg.Plugins.Popup.Services;
namespace ZalnoZo.XForms.Views.Social.ConventionHoteliere_CE
{
    public partial class ConventionHoteliere_CEEditPage : BasePage
    {
        /// <summary>
        /// Order matters here: DateDebutFin is set before VuesEffect runs, because VuesEffect calls
        /// DetailOffre, which immediately posts a quote request that reads those dates.
        /// </summary>
        public ConventionHoteliere_CEEditPage(ConventionHoteliere_CEViewModel vm)
        {
            // These are the highlight and neutral colors that VuesEffect applies to the three view
            // cards.
            this.GreenColor = (Color)Xamarin.Forms.Application.Current.Resources["GreenColor"];
            BorderColor = (Color)Xamarin.Forms.Application.Current.Resources["BorderColor"];
            currentDate = DateTime.Now;
            this.EffectDelay = 5;
            this.InitializeComponent();
            BindableLayout.SetItemTemplate(FamilleListView, new DataTemplate(LoadDataTemplate));
            // Companion rows use a separate template object whose root points back to this page.
            // Family rows use the page's own LoadDataTemplate.
            BindableLayout.SetItemTemplate(AccompagnateurListView, new DataTemplate(new AccompagnateurTemplate { root = this }.LoadDataTemplate));
            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, string.Empty);
            Vm = vm;
            Title = Vm.ConventionHoteliere_CE.Offre.Etablissement;
            // Pieces of the view model's convention are cached in fields. Envoyer_Clicked later
            // reads Offre, and VuesEffect reads ConventionHoteliere_CE.IsCE.
            this.ConventionHoteliere_CE = Vm.ConventionHoteliere_CE;
            this.Offre = this.ConventionHoteliere_CE.Offre;
            this.membresFamille = this.ConventionHoteliere_CE.MembresFamille;
            this.lienFamilialList = this.ConventionHoteliere_CE.LienFamilialList;
            this.selectedVue = this.ConventionHoteliere_CE.SelectedVue;
            BindingContext = Vm;
            currentDate = DateTime.Now;
            // The default stay runs from tomorrow to the day after, tagged Utc without conversion.
            // At 15:00 local on the 10th this gives DateDebut 11th 15:00 and DateFin 12th 15:00,
            // both tagged Utc. ReserverHotelWS later drops the time with .Date.
            DateDebutFin = new DtoDateInterval { DateDebut = DateTime.SpecifyKind(currentDate.AddDays(1), DateTimeKind.Utc), DateFin = DateTime.SpecifyKind(currentDate.AddDays(2), DateTimeKind.Utc) };
            // Weekday name, month name and two-digit day are formatted with the current culture,
            // matching the two default dates.
            txtDayDebut.Text = currentDate.AddDays(1).ToString("dddd");
            txtMonthDebut.Text = currentDate.AddDays(1).ToString("MMMM");
            txtNumberDayDebut.Text = currentDate.AddDays(1).ToString("dd");
            txtDayFin.Text = currentDate.AddDays(2).ToString("dddd");
            txtMonthFin.Text = currentDate.AddDays(2).ToString("MMMM");
            txtNumberDayFin.Text = currentDate.AddDays(2).ToString("dd");
            // Only values 1 to 3 select a view. Any other value leaves DetailOffreId at zero and
            // triggers no quote.
            VuesEffect(this.selectedVue);
            if (Vm.FamilleList.Count > 0)
            {
                viewFamille.IsVisible = true;
            }
            // The companion section appears only for offers with typeoffre_id 4 that have at least
            // one family-link type.
            if (this.ConventionHoteliere_CE.Offre.typeoffre_id == 4)
            {
                if (Vm.ConventionHoteliere_CE.LienFamilialList.Count > 0)
                {
                    viewAccompagnateur.IsVisible = true;
                }
            }
            // A calendar page with default dates is prepared on the main thread.
            // DateDebutFin_Clicked replaces it with one seeded from the current interval.
            Device.BeginInvokeOnMainThread(() =>
            {
                CECalendrierPage = new CECalendrierPage(new DateTime(), new DateTime());
                CECalendrierPage.DatesSelectedAcquired += OnDatesSelectedAcquired;
            });
            InfiniteScale();
        }
        /// <summary>
        /// Both popups are created on first use and then reused, so each handler is subscribed only
        /// once.
        /// </summary>
        AjouterFamillePopup AjouterFamillePopup;
        AjouterAccompagnateurPopup AjouterAccompagnateurPopup;
        int selectedVue;
        bool IsCE;
        int NbrMaxEnfantChbreParent;
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        protected override void OnDisappearing()
        {
            // Selections are cleared only when the page is left for something other than the
            // calendar or the rules page. Returning from those two keeps the chosen family,
            // companions and phone number.
            if (!isOpenCalandar && !isOpenCERegelement)
            {
                foreach (var famille in Vm.FamilleList)
                {
                    famille.IsSelected = false;
                }
                txtNumeroTel.Text = "";
                Vm.AccompagnateurList.Clear();
                Vm.SelectedFamilleList.Clear();
            }
            base.OnDisappearing();
        }

        private async void RefreshView_Refreshing(object sender, EventArgs e)
        {
            // When offline, the spinner is stopped and a message is shown instead of a quote
            // request.
            if (AppsHelper.IsConnected())
            {
                refreshView.IsRefreshing = true;
                await ReserverHotelWS();
                refreshView.IsRefreshing = false;
            }
            else
            {
                refreshView.IsRefreshing = false;
                AppsHelper.Snack("Vous n'êtes pas connéctés !");
            }
        }

        DtoMobileOffre Offre;
        ConventionHoteliere_CEViewModel Vm;
        DtoConventionHoteliere_CEEdit ConventionHoteliere_CE;
        CECalendrierPage CECalendrierPage;
        int DetailOffreId;
        DtoMobileReserverOutput ReserverHotelData;
        DtoMobileEnregistrerOutput EnregistrerHotelDataSplit;
        DtoDateInterval DateDebutFin;
        List<ListeLienFamilial> lienFamilialList;
        List<DtoAccompagnateur> AccompagnateursList;
        MembresFamille membresFamille;
        DateTime currentDate;
        public async void InfiniteScale()
        {
            Random random = new Random();
            int nextValue = random.Next(10);
            // If the loop is already running under this name, the method returns, so repeated
            // calls do not restart it.
            if (this.AnimationIsRunning("EnlargeEffectAnimation"))
                return;


            var animation = new Animation();
            // There are five keyframes over one cycle. Scale grows 1 to 1.2 in the first quarter,
            // settles to 1.13, rises to 1.15 then 1.2, and returns to 1. With a 40000 ms length,
            // the first quarter lasts 10 seconds.
            animation.Add(0, 0.25, new Animation((f) => imgHotel.Scale = f, 1, 1.2));
            animation.Add(0.25, 0.5, new Animation((f) => imgHotel.Scale = f, 1.2, 1.13));
            animation.Add(0.5, 0.6, new Animation((f) => imgHotel.Scale = f, 1.13, 1.15));
            animation.Add(0.6, 0.75, new Animation((f) => imgHotel.Scale = f, 1.15, 1.2));
            animation.Add(0.75, 1.0, new Animation((f) => imgHotel.Scale = f, 1.2, 1));

            // The page owns the animation, which ticks every 16 ms. The repeat callback returns
            // true, so it loops until aborted.
            animation.Commit(this, "EnlargeEffectAnimation", 16,
                40000, null, null, () => true);

        }

        /// <summary>
        /// Each view button passes its fixed index (1 standard, 2 sea, 3 pool) to VuesEffect.
        /// </summary>
        private void VueStandard_Clicked(object sender, EventArgs e)
        {
            VuesEffect(1);
        }
        private void VueMer_Clicked(object sender, EventArgs e)
        {
            VuesEffect(2);
        }
        private void VuePiscine_Clicked(object sender, EventArgs e)
        {
            VuesEffect(3);
        }
        int EffectDelay;
        bool isOpenCalandar;
        bool isOpenCERegelement;
        private async void DateDebutFin_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The calendar opens only once a quote exists. Otherwise the user is told there is
                // no data and a quote is requested again.
                if (ReserverHotelData != null)
                {
                    // Setting this flag before pushing keeps OnDisappearing from clearing the
                    // selections while the calendar is shown.
                    isOpenCalandar = true;
                    // A fresh calendar is built on each open, seeded with the current interval and
                    // subscribed to the date callback.
                    CECalendrierPage = new CECalendrierPage(DateDebutFin.DateDebut, DateDebutFin.DateFin);
                    CECalendrierPage.DatesSelectedAcquired += OnDatesSelectedAcquired;
                    await Navigation.PushAsyncSingle(CECalendrierPage);
                }
                else
                {
                    AppsHelper.Snack("Aucune donnée");
                    await ReserverHotelWS();
                }
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, exception: ex);
            }
        }
        /// <summary>
        /// VuesEffect passes index 0, 1 or 2 here. If ListeDetailOffre has fewer entries, or there
        /// is no first tariff, the exception is caught and shown as a snack.
        /// </summary>
        private async void DetailOffre(int index)
        {
            try
            {
                DetailOffreId = Vm.ConventionHoteliere_CE.Offre.ListeDetailOffre[index].detail_offre_id;
                // The first tariff value is shown at once. The quote request that follows
                // overwrites it with the server amount on success.
                txtMontant.Text = Vm.ConventionHoteliere_CE.Offre.ListeDetailOffre[index].ListeTarifs.FirstOrDefault().Value;
                await ReserverHotelWS();
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, exception: ex);
            }
        }
        bool isAleardyAcceptReglementInterieur;
        private async void Reserver_Clicked(object sender, EventArgs e)
        {
            try
            {
                AppsHelper.LoadingShow();
                // This request sends empty child and spouse lists and the dates with their time of
                // day. Only companions are included.
                var data = new DtoMobileReserverInput()
                {
                    detail_offre_id = DetailOffreId,
                    dateEntree = DateDebutFin.DateDebut,
                    dateSortie = DateDebutFin.DateFin,
                    listeEnfant = new List<int>(),
                    listeConjoint = new List<int>(),
                    isCollabParticipant = true,
                    listeAccompagnateurs = Vm.AccompagnateurList.ToList()
                };
                var result = await RESTHelper.GetRequest<DtoMobileReserverOutput>("https://mobile-api.example/mobileapi/ConventionHoteliere/Reserver", HttpVerbs.POST, null, data);
                AppsHelper.LoadingHide();
                // Here a server message is shown only when the call failed.
                if (!result.success && !string.IsNullOrEmpty(result.message))
                {
                    AppsHelper.Snack(result.message);
                }
                if (result.success)
                {
                    Vm.CanLoadMore = true;
                    ReserverHotelData = result.data;
                    // The cast to int truncates the amount, so 1234.75 is shown as "1234 MAD".
                    txtMontant.Text = string.Format("{0} {1}", (int)ReserverHotelData.Montant.Value, "MAD");
                }
            }
            catch (Exception ex)
            {
                AppsHelper.LoadingHide();
                AppsHelper.Snack(ex.Message, exception: ex);
            }
        }
        private async void NouvelleFamille_Clicked(object sender, EventArgs e)
        {
            if (AjouterFamillePopup == null)
            {
                AjouterFamillePopup = new AjouterFamillePopup(Vm);
                AjouterFamillePopup.ParamsSelectedAcquired += OnParamsAddedFamilleAcquired;
            }
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushPopupAsyncSingle(AjouterFamillePopup);
        }
        private async void NouvelleAccompagnateur_Clicked(object sender, EventArgs e)
        {
            if (AjouterAccompagnateurPopup == null)
            {
                // The popup receives a copy of the family-link list taken when it is first
                // created.
                AjouterAccompagnateurPopup = new AjouterAccompagnateurPopup(Vm.ConventionHoteliere_CE.LienFamilialList.ToList());
                AjouterAccompagnateurPopup.ParamsAddedAccompagnateurAcquired += OnParamsAddedAccompagnateurAcquired;
            }
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushPopupAsyncSingle(AjouterAccompagnateurPopup);
        }
        private async void RemoveFamille_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The row's BindingContext is the family member it displays, so the tapped button
                // identifies which member to remove.
                var famille = (sender as View)?.BindingContext as DtoFamille;
                Vm?.RemoveFamille_Command.Execute(famille); // Remove the added family from the list.
                Vm?.SelectedFamille_Command.Execute(famille);
                Vm.NbrSelectedFmAcc--;
                CheckSelectedFmAcc();
                await ReserverHotelWS();
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, exception: ex);
            }
        }
        private async void RemoveAccompagnateur_Clicked(object sender, EventArgs e)
        {
            try
            {
                var accompagnateur = (sender as View)?.BindingContext as DtoAccompagnateur;
                Vm?.RemoveAccompagnateur_Command.Execute(accompagnateur); // Remove the added accompagnateur from the list.
                Vm.NbrSelectedFmAcc += Vm.SelectedFamilleList.Count;
                CheckSelectedFmAcc();
                await ReserverHotelWS();
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, exception: ex);
            }
        }

        /// <summary>
        /// The popup event is marshalled to the UI thread before any controls or bound collections
        /// are touched.
        /// </summary>
        private void OnParamsAddedFamilleAcquired(object sender, List<DtoFamille> selectedFamilleList)
        {
            // UI thread - generic - based on OnParamsAddedFamilleAcquired
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (!this.FamilleListView.IsVisible)
                {
                    this.FamilleListView.IsVisible = true;
                }
                // The selected list is replaced by a new collection built from the popup's result.
                // The counter grows by its size, so three members add 3.
                Vm.SelectedFamilleList = new System.Collections.ObjectModel.ObservableCollection<DtoFamille>(selectedFamilleList);
                Vm.NbrSelectedFmAcc += Vm.SelectedFamilleList.Count;
                CheckSelectedFmAcc();
                await ReserverHotelWS();
            });
        }
        private void OnParamsAddedAccompagnateurAcquired(object sender, DtoAccompagnateur e)
        {
            // UI thread - generic - based on OnParamsAddedAccompagnateurAcquired
            Device.BeginInvokeOnMainThread(async () =>
            {
                Vm?.AjouterAccompagnateur_Command.Execute(e);
                Vm.NbrSelectedFmAcc++;
                CheckSelectedFmAcc();
                await ReserverHotelWS();
            });
        }
        private void CheckSelectedFmAcc()
        {
        }


        /// <summary>
        /// Checks run in order. With no quote, a new one is requested and the send stops. An empty
        /// phone number stops it next. Only then is the offer type examined.
        /// </summary>
        private async void Envoyer_Clicked(object sender, EventArgs e)
        {
            if (ReserverHotelData == null)
            {
                AppsHelper.Snack("Aucune donnée");
                await ReserverHotelWS();
                return;
            }
            if (string.IsNullOrEmpty(txtNumeroTel.Text))
            {
                AppsHelper.Snack("Numéro de téléphone est obligatoire");
                return;
            }
            // The offer type is compared lower-cased with the invariant culture, so differences in
            // letter case still match.
            if (Offre.typeoffre.ToLowerInvariant() == "centre d'estivage")
            {
                isOpenCERegelement = true;
                
                // The rules page receives whether the user has accepted before, so the choice can
                // carry across repeated sends.
                CEReglementInterieurPage cEReglementInterieurPage = new CEReglementInterieurPage(isAleardyAcceptReglementInterieur);
                cEReglementInterieurPage.ChoiceSelectedAcquired += async (object ob, bool choice) =>
                {
                    // The flag is cleared on either answer. Declining only returns without
                    // sending.
                    isOpenCERegelement = false;
                    if (choice)
                    {
                        
                        // Acceptance is remembered for this page instance before the send request
                        // is made.
                        isAleardyAcceptReglementInterieur = true;
                        await EnregisterEnvoyerHotelWS("https://mobile-api.example/mobileapi/ConventionHoteliere/EnvoyerReservation");
                        
                    }
                };
                await Navigation.PushModalAsyncSingle(cEReglementInterieurPage);
            }
            else
            {
                await EnregisterEnvoyerHotelWS("https://mobile-api.example/mobileapi/ConventionHoteliere/EnvoyerReservation");
            }
        }
        private async void Enregistrer_Clicked(object sender, EventArgs e)
        {
            // Saving goes straight to the save endpoint. Unlike sending, no quote or phone check
            // runs first.
            await EnregisterEnvoyerHotelWS("https://mobile-api.example/mobileapi/ConventionHoteliere/EnregistrerReservation");
        }
        /// <summary>
        /// The chosen card gets GreenColor on its border and title, and the other two get
        /// BorderColor. When IsCE is true, every icon uses the standard artwork in green or
        /// neutral. Otherwise each card uses its own icon. Case n then loads detail offer n-1.
        /// </summary>
        public void VuesEffect(int _selectedVue)
        {
            switch (_selectedVue)
            {
                case 1:
                    viewVueStandard.BorderColor = GreenColor;
                    titleVueStandard.TextColor = GreenColor;
                    imgVueStandard.Source = ConventionHoteliere_CE.IsCE ? "iconVueStandardGreen.png" : "iconVueStandardGreen.png";
                    viewVueMer.BorderColor = BorderColor;
                    titleVueMer.TextColor = BorderColor;
                    imgVueMer.Source = ConventionHoteliere_CE.IsCE ? "iconVueStandard.png" : "iconVueMer.png";
                    viewVuePiscine.BorderColor = BorderColor;
                    titleVuePiscine.TextColor = BorderColor;
                    imgVuePiscine.Source = ConventionHoteliere_CE.IsCE ? "iconVueStandard.png" : "iconVuePiscine.png";
                    DetailOffre(0);
                    break;
                case 2:
                    viewVueStandard.BorderColor = BorderColor;
                    titleVueStandard.TextColor = BorderColor;
                    imgVueStandard.Source = ConventionHoteliere_CE.IsCE ? "iconVueStandard.png" : "iconVueStandard.png";
                    viewVueMer.BorderColor = GreenColor;
                    titleVueMer.TextColor = GreenColor;
                    imgVueMer.Source = ConventionHoteliere_CE.IsCE ? "iconVueStandardGreen.png" : "iconVueMerGreen.png";
                    viewVuePiscine.BorderColor = BorderColor;
                    titleVuePiscine.TextColor = BorderColor;
                    imgVuePiscine.Source = ConventionHoteliere_CE.IsCE ? "iconVueStandard.png" : "iconVuePiscine.png";
                    DetailOffre(1);
                    break;
                case 3:
                    viewVueStandard.BorderColor = BorderColor;
                    titleVueStandard.TextColor = BorderColor;
                    imgVueStandard.Source = ConventionHoteliere_CE.IsCE ? "iconVueStandard.png" : "iconVueStandard.png";
                    viewVueMer.BorderColor = BorderColor;
                    titleVueMer.TextColor = BorderColor;
                    imgVueMer.Source = ConventionHoteliere_CE.IsCE ? "iconVueStandard.png" : "iconVueMer.png";
                    viewVuePiscine.BorderColor = GreenColor;
                    titleVuePiscine.TextColor = GreenColor;
                    imgVuePiscine.Source = ConventionHoteliere_CE.IsCE ? "iconVueStandardGreen.png" : "iconVuePiscineGreen.png";
                    DetailOffre(2);
                    break;
                default:
                    break;
            }
        }
        private async Task ReserverHotelSplit()
        {
            try
            {
                AppsHelper.LoadingShow();
                // This request carries the room configuration from the last quote and the phone
                // number. If no quote exists yet, reading ConfigurationChambres throws, and the
                // catch shows the message.
                var data = new DtoMobileEnregistrerInput()
                {
                    detail_offre_id = DetailOffreId,
                    dateEntree = DateDebutFin.DateDebut,
                    dateSortie = DateDebutFin.DateFin,
                    listeEnfant = new List<int>(),
                    listeConjoint = new List<int>(),
                    isCollabParticipant = true,
                    telephone = txtNumeroTel.Text,
                    listeChambre = ReserverHotelData.ConfigurationChambres,
                    listeAccompagnateurs = Vm.AccompagnateurList.ToList()
                };
                var result = await RESTHelper.GetRequest<DtoMobileEnregistrerOutput>("https://mobile-api.example/mobileapi/ConventionHoteliere/SplitReservation", HttpVerbs.POST, null, data);
                AppsHelper.LoadingHide();
                // Any server message is shown here, whether the call succeeded or failed.
                if (!string.IsNullOrEmpty(result.message))
                {
                    AppsHelper.Snack(result.message);
                }
                if (result.success)
                {
                    Vm.CanLoadMore = true;
                    EnregistrerHotelDataSplit = result.data;
                    // The label still shows the amount from the last quote, not from the split
                    // result.
                    txtMontant.Text = string.Format("{0} {1}", (int)ReserverHotelData.Montant.Value, "MAD");
                }
            }
            catch (Exception ex)
            {
                AppsHelper.LoadingHide();
                AppsHelper.Snack(ex.Message, exception: ex);
            }
        }
        /// <summary>
        /// Pour reserver nouvelle offre avec famille et accompagnateur comme il faut.
        /// </summary>
        private async Task ReserverHotelWS()
        {
            try
            {
                AppsHelper.LoadingShow();
                // The dates are cut to midnight with .Date, so the time of day from DateDebutFin
                // is not sent.
                var data = new DtoMobileReserverInput()
                {
                    detail_offre_id = DetailOffreId,
                    dateEntree = DateDebutFin.DateDebut.Date,
                    dateSortie = DateDebutFin.DateFin.Date,
                    listeEnfant = Vm.SelectedFamilleList.Where(x => x.Sexe != null).Select(x => (int)x.RELATION_ID).ToList(),
                    listeConjoint = Vm.SelectedFamilleList.Where(x => x.Sexe == null).Select(x => (int)x.RELATION_ID).ToList(),
                    isCollabParticipant = true,
                    listeAccompagnateurs = Vm.AccompagnateurList.ToList()
                };
                var result = await RESTHelper.GetRequest<DtoMobileReserverOutput>("https://mobile-api.example/mobileapi/ConventionHoteliere/Reserver", HttpVerbs.POST, null, data);
                // The loader is hidden on both the normal and the exception path, so a failed call
                // does not leave it showing.
                AppsHelper.LoadingHide();
                if (!string.IsNullOrEmpty(result.message))
                {
                    AppsHelper.Snack(result.message);
                }
                // On failure the previous quote stays in ReserverHotelData, so the calendar and
                // send checks still see the last good reply.
                if (result.success)
                {
                    Vm.CanLoadMore = true;
                    ReserverHotelData = result.data;
                    txtMontant.Text = string.Format("{0} {1}", (int)ReserverHotelData.Montant.Value, "MAD");
                    // The server's per-room child limit is copied to the view model along with the
                    // new quote.
                    Vm.NbrMaxEnfantChbreParent = ReserverHotelData.Nbr_Max_Enfant_Chbre_Parent;
                }
            }
            catch (Exception ex)
            {
                AppsHelper.LoadingHide();
                AppsHelper.Snack(ex.Message, exception: ex);
            }
        }
    }
}
