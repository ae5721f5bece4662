/*
 * Shows the user's administrative profile. On appearing, or when the base page signals a reload,
 * it fetches the profile once through the shared view model, binds it and swaps in the page
 * content, or a reload view if nothing came back. The fetched profile is cached in ProfileData, so
 * only pull-to-refresh, which clears it, forces a new fetch. The add toolbar item and the history
 * page are created at most once and then reused.
 */
using ZalnoZo.XForms.Helpers;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.ViewModels;
using ZalnoZo.XForms.Views.Administratif.DonnesAdministratives.ServicesMaj;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Administratif.DonnesAdministratives
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DonnesAdministrativesPage : BasePage
    {
        private AdministratifViewModel Vm;
        private DtoApiWsProfile ProfileData;
        private bool isAddToolbar;
        private HistoriqueDonnesAdministrativesPage HistoriqueDonnesAdministrativesPage;

        public DonnesAdministrativesPage()
        {
            InitializeComponent();
            BindableLayout.SetItemTemplate(conjointLayout, new DataTemplate(new ConjointItemTemplate { root = this }.LoadDataTemplate));
            BindableLayout.SetItemTemplate(enfantLayout, new DataTemplate(new EnfantItemTemplate { root = this }.LoadDataTemplate));
            NavigationPage.SetBackButtonTitle(this, string.Empty);
            // Keeps the content built from XAML before Content is later replaced by the results of
            // ShowPageAsync or ShowReloadAsync.
            viewContenuAsync = Content;
            Vm = new AdministratifViewModel();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await GetProfile();
        }

        #region private methods

        public async void Historique_Clicked(object sender, EventArgs e)
        {
            // Built lazily on the first click and reused afterwards, sharing the same view model
            // as this page.
            if (HistoriqueDonnesAdministrativesPage == null)
            {
                HistoriqueDonnesAdministrativesPage = new HistoriqueDonnesAdministrativesPage(Vm);
            }

            await Application.Current.MainPage.Navigation.PushAsyncSingle(HistoriqueDonnesAdministrativesPage);
        }

        public async void ServiceMaj_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsyncSingle(new ServiceMajPage(Vm));
        }

        /// <summary>
        /// Get Profile data
        /// </summary>
        private async System.Threading.Tasks.Task GetProfile()
        {
            try
            {
                // ProfileData works as a cache: when it is already set, the whole method does
                // nothing, so returning to the page does not refetch.
                if (ProfileData == null)
                {
                    ProfileData = await Vm.GetProfile();

                    if (ProfileData != null)
                    {
                        BindingContext = ProfileData;
                        Settings.Matricule = ProfileData.Matricule;

                        // A null Matricule makes the comparison false. isAddToolbar stops a second
                        // add button from appearing when a refresh fetches the profile again.
                        if (ProfileData.Matricule?.Length == 4 && !isAddToolbar)
                        {
                            ToolbarItem toolbar_add = new ToolbarItem
                            {
                                Icon = "add",
                                Order = ToolbarItemOrder.Primary
                            };
                            ToolbarItems.Add(toolbar_add);
                            toolbar_add.Clicked += ServiceMaj_Clicked;
                            isAddToolbar = true;
                        }

                        // These sections are only switched on here and stay in whatever visibility
                        // state the XAML gives them otherwise.
                        if (ProfileData.IsConjointVisible)
                        {
                            viewConjoint.IsVisible = true;
                        }

                        if (ProfileData.IsEnfantVisible)
                        {
                            viewEnfant.IsVisible = true;
                        }

                        Content = ShowPageAsync();
                    }
                    else
                    {
                        Content = ShowReloadAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is shown in a snack for 5000 and leaves the current page content as
                // it was.
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }

        #endregion
        #region override

        public override void OnPageParamsLoadAcquired(object sender, System.EventArgs e)
        {
            base.OnPageParamsLoadAcquired(sender, e);
            // The "BlueColor" key must exist in the application resources, or the indexer throws.
            HidePageAsync(Content, ((Color)Xamarin.Forms.Application.Current.Resources["BlueColor"]));
        }

        public override async void OnPageParamsReLoadAcquired(object sender, System.EventArgs e)
        {
            base.OnPageParamsReLoadAcquired(sender, e);
            // This does nothing if a profile is already cached; only RefreshView_Refreshing clears
            // it.
            await GetProfile();
        }

        private async void RefreshView_Refreshing(object sender, EventArgs e)
        {
            if (AppsHelper.IsConnected())
            {
                refreshView.IsRefreshing = true;
                // Clearing the cache is what makes GetProfile fetch again instead of returning at
                // once.
                ProfileData = null;
                await GetProfile();
                refreshView.IsRefreshing = false;
            }
            else
            {
                // The spinner is stopped here too, because the control can start refreshing itself
                // before this handler runs.
                refreshView.IsRefreshing = false;
                AppsHelper.Snack("Vous n'êtes pas connéctés !", 5000, null);
            }
        }

        #endregion
    }
}
