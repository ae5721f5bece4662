/*
 * Binds the page to a DeplacementViewModel and runs its GetInitCreationCommand each time the page
 * appears. Pull-to-refresh clears the view model's creation data, mission details and route list,
 * then runs that command again. The send button forwards to SendRequestCommand.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using ZalnoZo.XForms.ViewModels;
using ZalnoZo.XForms.Models;

namespace ZalnoZo.XForms.Views.Administratif.Deplacements
{
    public partial class NouvelleDeplacementPage : BasePage
    {
        public NouvelleDeplacementPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            // A view model is created only when none was assigned, so one set by the caller is
            // kept.
            if(BindingContext == null)
            {
                BindingContext = new DeplacementViewModel(Navigation, null, null);
            }
            (BindingContext as DeplacementViewModel).GetInitCreationCommand.Execute(false);
            base.OnAppearing();
        }


        private async void RefreshView_Refreshing(object sender, EventArgs e)
        {
            if( AppsHelper.IsConnected())
            {
                refreshView.IsRefreshing = true;
                
                DeplacementViewModel vm = BindingContext as DeplacementViewModel;

                // The view model's state is reset before the init command runs again.
                vm.DeplacementInitCreateData = null;
                vm.AddMissionDetails = new MissionDetails();
                vm.TrajectsList.Clear();

                vm.GetInitCreationCommand.Execute(false);

                refreshView.IsRefreshing = false;
            }
            else
            {
                // When offline, the refresh only stops the spinner and leaves the view model
                // unchanged.
                refreshView.IsRefreshing = false;
            }
        }

        private void SendRequest_Clicked(object sender, EventArgs e)
        {
            (BindingContext as DeplacementViewModel).SendRequestCommand.Execute(false);
        }
    }
}
