/*
 * Lists a manager's team missions. On first appearance the page creates a ManagerViewModel as its
 * binding context. Pull-to-refresh clears that model's mission data and reruns its
 * selected-segment command. Tapping a mission opens its history detail through a new
 * DeplacementViewModel in manager mode.
 */
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Manager.MonEquipe
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MonEquipePage : BasePage
    {
        public MonEquipePage()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            // Keeps any context set before appearing, so a later appearance reuses it instead of
            // building a new one.
            if (BindingContext == null)
            {
                BindingContext = new ManagerViewModel(Navigation, null, null);
            }

            base.OnAppearing();
        }
        private async void MissionListView_Refreshing(object sender, EventArgs e)
        {
            try
            {
                ManagerViewModel vm = BindingContext as ManagerViewModel;
                // Empties the current missions before the segment command runs again.
                vm._deplacementViewModel.MissionsListData = null;
                vm.GetSelectedSegmentViewItems.Execute(null);
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);

            }
            finally
            {
                // Runs even after a failure, so the refresh indicator always stops.
                MissionListView.EndRefresh();
            }
        }

        private void MissionListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                DtoApiDeplacementListe mission = e.SelectedItem as DtoApiDeplacementListe;
                // A null selection occurs when the selection is cleared, including by the reset
                // below, which raises this event again.
                if (mission == null)
                    return;

                DeplacementViewModel viewModel =
                    new DeplacementViewModel(this.Navigation, null, null)
                    {
                        IsManagerMode = true
                    };

                viewModel.OpenHistoriqueDetailCommand.Execute((mission, false, true));

                ((ListView)sender).SelectedItem = null;
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }

    }
}
