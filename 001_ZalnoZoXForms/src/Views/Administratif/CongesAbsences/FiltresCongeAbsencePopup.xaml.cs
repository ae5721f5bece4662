/*
 * Collects filter choices from a radio-button group and, when the user applies them, closes the
 * popup and raises ParamsFilteredAcquired with a new filter object. Listeners receive it only
 * after the popup has been removed.
 */
using ZalnoZo.XForms.Models;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Administratif.CongesAbsences
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FiltresCongeAbsencePopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        public event EventHandler<DtoFiltresCongeAbsence> ParamsFilteredAcquired;

        private DtoFiltresCongeAbsence args = new DtoFiltresCongeAbsence();
        private List<string> ListAutoCompleted;

        public FiltresCongeAbsencePopup(List<string> listAutoCompleted, Dictionary<string, bool> listRadioButton)
        {
            InitializeComponent();

            rdGroup.CGRItemsSource = listRadioButton;
        }

        private async void ApliquerFilters_Clicked(object sender, EventArgs e)
        {
            // A fresh object is built on each apply; SearchKey is always empty here, so only the
            // radio selection carries a choice.
            this.args = new DtoFiltresCongeAbsence
            {
                SearchKey = string.Empty,
                TypeCongeAbsence = rdGroup.GetSource()
            };
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
            // Raised after PopAsync completes; with no subscribers the null-conditional call does
            // nothing.
            ParamsFilteredAcquired?.Invoke(this, args);
        }


        private void AutoCompletedView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                // Clearing the selection below raises ItemSelected again with a null item, and
                // this guard ends that second call.
                if (e.SelectedItem == null)
                    return;

                ((ListView)sender).SelectedItem = null;
            }
            catch(Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }
    }
}
