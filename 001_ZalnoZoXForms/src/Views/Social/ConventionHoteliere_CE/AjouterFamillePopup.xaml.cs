/*
 * A popup lets the user tick family members from the view model's list without changing that list
 * until confirmation. On appearing, it copies each member's IsSelected into a private array and
 * sets each row's check button to match. Taps toggle a row's button and the array entry at that
 * member's list index. Confirmer writes the array back onto the list, raises
 * ParamsSelectedAcquired with the selected members and closes the popup. Annuler only closes it,
 * so the list keeps its earlier selection.
 */
using ZalnoZo.XForms.Controles;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.ViewModels;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Social.ConventionHoteliere_CE
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AjouterFamillePopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Raised on confirmation with the members whose IsSelected is true after the copy-back;
        /// the list is empty if none are ticked.
        /// </summary>
        public event EventHandler<List<DtoFamille>> ParamsSelectedAcquired;

        /// <summary>
        /// Pending selection, indexed like Vm.FamilleList; it is built in OnAppearing and must
        /// exist before any tap or confirmation reads it.
        /// </summary>
        private bool[] SelectedFamilleList;
        private ConventionHoteliere_CEViewModel Vm;

        /// <summary>
        /// Construire un nouveau popup d'ajout des membres de la famille
        /// </summary>
        public AjouterFamillePopup(ConventionHoteliere_CEViewModel vm)
        {
            InitializeComponent();
            Vm = vm;
            // Rows bind to the same DtoFamille objects the view model holds, so IndexOf below
            // finds them by reference.
            BindingContext = Vm;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            try
            {
                // Garder une copie des élements selectionés 
                SelectedFamilleList = Vm.FamilleList.Select(x => x.IsSelected).ToArray();

                // Each row is a Grid whose first Frame holds a StackLayout; the last
                // CustomRadioButton there is the row's check mark.
                foreach (View item in FamilleListView.Children)
                {
                    var childRCF = (item as Grid).Children.OfType<Frame>().FirstOrDefault().Content as StackLayout;
                    CustomRadioButton RCF = childRCF.Children.OfType<CustomRadioButton>().LastOrDefault();
                    if (RCF != null)
                    {
                        int index = Vm.FamilleList.IndexOf(item.BindingContext as DtoFamille);
                        RCF.CRChecked = Vm.FamilleList[index].IsSelected;
                    }
                }
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }

        private async void AjouterFamille_Clicked(object sender, EventArgs e)
        {
            try
            {
                View view = sender as View;
                CustomRadioButton RCF = (view as StackLayout)?.Children?.OfType<CustomRadioButton>()?.LastOrDefault();
                var itemChecked = view?.BindingContext as DtoFamille;
                if (RCF != null)
                {
                    // Tapping the third row flips the button and writes its new state to
                    // SelectedFamilleList[2] only.
                    RCF.CRChecked = !RCF.CRChecked;
                    var index = Vm.FamilleList.IndexOf(itemChecked);
                    SelectedFamilleList[index] = RCF.CRChecked;
                }
                await AppsHelper.EffectClick((View)view.Parent);
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }

        private async void Confirmer_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Mise a jour de la liste des familles depuis le tableau temporaire
                foreach (var (value, index) in Vm.FamilleList.Select((value, index) => (value, index)))
                {
                    // Copying back by position assumes the list has the same order and count as
                    // when the popup appeared.
                    value.IsSelected = SelectedFamilleList[index];
                }

                List<DtoFamille> result = Vm.FamilleList.Where(x => x.IsSelected).ToList();
                ParamsSelectedAcquired?.Invoke(this, result);

                await PopupNavigation.Instance.PopAsync(true);
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }

        private async void Annuler_Clicked(object sender, EventArgs e)
        {
            // Pending taps are discarded, since the array is never copied back.
            await PopupNavigation.Instance.PopAsync(true);
        }
    }
}
