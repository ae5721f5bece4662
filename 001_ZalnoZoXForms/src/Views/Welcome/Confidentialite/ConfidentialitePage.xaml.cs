/*
 * Runs a two-step confidentiality screen in which one button either moves to the next step or
 * finishes. The Position setter keeps that button's label in step with the current step. The click
 * handler mirrors the same branches when choosing its action. At the last step, a user who has not
 * yet accepted goes through the view model's acceptance call, which on success swaps the app root
 * to the tabbed main page. In every other case the modal is closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using FormsToolkit;
using Microsoft.AppCenter.Crashes;
using ZalnoZo.XForms.ViewModels;
using Newtonsoft.Json;
using Plugin.FilePicker;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Welcome.Confidentialite
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfidentialitePage : BasePage
    {
        /// <summary>
        /// The last step is the one at index Count - 1, so with these two views Position 1 is the
        /// final step.
        /// </summary>
        public List<ContentView> ListPages { get; set; }
        int position;
        /// <summary>
        /// Created on the first acceptance attempt and reused on later taps.
        /// </summary>
        DashboardDemandeViewModel Vm;
        bool isAnimationViewHeightChanged;

        /// <summary>
        /// With two views, Position 0 shows SUIVANT. Position 1 shows J'ACCEPTE only when user info
        /// exists and acceptance is still false; otherwise it shows TERMINER.
        /// </summary>
        public int Position
        {
            get { return position; }
            set
            {
                position = value;
                OnPropertyChanged("Position");

                if (Position < ListPages.Count() - 1)
                {
                    if (txtSuivant.CBText != "SUIVANT")
                        txtSuivant.CBText = "SUIVANT";
                }
                else if (Position == ListPages.Count() - 1)
                {
                    if (App.UserInfo != null)
                    {
                        txtSuivant.CBText = App.UserInfo.HasAcceptedCNDPMobile ? "TERMINER" : "J'ACCEPTE";
                    }
                    else
                    {
                        txtSuivant.CBText = "TERMINER";
                    }
                }
            }
        }

        public ConfidentialitePage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            // add items
            ListPages = new List<ContentView>
             {
                  new Confidentialite1() ,
                  new Confidentialite2(),


             };


            BindingContext = this;
        }

        /// <summary>
        /// These cache the last allocated size so the animation view is resized only when the size
        /// actually changes.
        /// </summary>
        double width;
        double height;

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            if (Width <= 0 || height <= 0 || width != this.width || height != this.height)
            {
                this.width = width;
                this.height = height;

                // Portrait gets a third of the width unscaled, landscape a sixth stretched 2.5
                // times. For example, a 600-wide portrait page gives a height of 200.
                if (height > width)
                {
                    animationView.HeightRequest = Width / 3;
                    animationView.ScaleX = 1;

                }
                else
                {

                    animationView.HeightRequest = Width / 6;
                    animationView.ScaleX = 2.5;

                }
            }


        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = (Color)Application.Current.Resources["BarBackgroundColor"];
            ((NavigationPage)Application.Current.MainPage).BarTextColor = (Color)Application.Current.Resources["BarBackgroundColor"];
            // Publishes the Primary colour to any subscriber of this status bar message.
            MessagingService.Current.SendMessage<Color>("ChangeStatutBarColor", (Color)Application.Current.Resources["Primary"]);
        }




        private async void Close_Clicked(object sender, EventArgs e)
        {


            await Navigation.PopModalAsync(true);
        }

        private async void Suivant_Clicked(object sender, EventArgs e)
        {
           try
            {
                // Uses the same branches as the Position setter, so the action always matches the
                // label shown.
                if (Position < ListPages.Count() - 1)
                {
                    Position++;
                }
                else
                {
                    if (App.UserInfo != null)
                    {
                        if (App.UserInfo.HasAcceptedCNDPMobile)
                        {

                            await Navigation.PopModalAsync();
                        }
                        else
                        {
                            if (Vm == null)
                            {
                                Vm = new DashboardDemandeViewModel();
                            }

                            var res = await Vm.AccepterMentionCNDPMobile();

                            // When acceptance returns false, nothing happens and the page stays
                            // open on the last step.
                            if (res)
                            {
                                // Replaces the whole root instead of popping the modal, so the
                                // tabbed page starts a fresh navigation stack.
                                Application.Current.MainPage = new NavigationPage(new TabbedPagePrincipale());
                            }
                        }
                    }
                    else
                    {
                        await Navigation.PopModalAsync();

                    }
                }
            }
            catch (Exception exc)
            {

                // Any exception, including from the acceptance call, is shown for five seconds
                // instead of escaping this async void handler.
                AppsHelper.Snack(exc.Message, 5000, exc);

            }

        }
    }
}
