/*
 * Lets the user pick partnership filters in a popup: a search text with suggestions, and a
 * radio-button group of types. Typing filters the suggestion list passed to the constructor, and
 * picking a suggestion copies it into the search box. Apply builds the filter object, closes the
 * popup and only then raises ParamsFilteredAcquired, which is gated by FiltersSelected.
 */
using ZalnoZo.XForms.Controles;
using ZalnoZo.XForms.Models;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Social.Partenariat_Conventions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FiltresPartenariatsPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        private bool FiltersSelected = false;
        public event EventHandler<DtoFiltresPartenariat> ParamsFilteredAcquired;
        private DtoFiltresPartenariat args = new DtoFiltresPartenariat();
        List<string> ListAutoCompleted = null;

        /// <summary>
        /// The strings feed the suggestion filter, and the dictionary becomes the radio group's
        /// source.
        /// </summary>
        public FiltresPartenariatsPopup(List<string> listAutoCompleted,Dictionary<string,bool> listRadioButton)
        {
            InitializeComponent();
            ListAutoCompleted = listAutoCompleted;
            // Starts the suggestion panel collapsed and invisible until text is typed.
            AutoCompletedListView.HeightRequest = 0;
            viewAutoCompleted.ScaleTo(0, 10);
            viewAutoCompleted.FadeTo(0, 10);

            rdGroup.CGRItemsSource = listRadioButton;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (!string.IsNullOrEmpty(txtCherche.Text))
            {
                // Selecting the whole existing text lets the user overwrite a previous search in
                // one keystroke.
                txtCherche.CursorPosition = 0;
                txtCherche.Focus();
                txtCherche.SelectionLength = txtCherche.Text.Length;
            }
        }
        private void TxtCherche_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {

                if (ListAutoCompleted != null)
                {
                    // Matches ignore case and surrounding spaces, so typing " ass" matches
                    // "Association".
                    List<string> listPersoAuto = ListAutoCompleted.Where(x => x!= null && x.ToLower().Trim().Contains(e.NewTextValue.ToLower().Trim())).ToList();
                    if (!string.IsNullOrEmpty(e.NewTextValue) && listPersoAuto != null)
                    {
                        AutoCompletedListView.ItemsSource = listPersoAuto;
                        // Sizes the list to about one row per match, so 3 matches give 159.9. With
                        // no match, the panel is shown at height 0.
                        AutoCompletedListView.HeightRequest = listPersoAuto.Count * 53.3;
                        viewAutoCompleted.ScaleTo(1,10);
                        viewAutoCompleted.FadeTo(1, 10);
                        viewAutoCompleted.IsVisible = true;
                    }
                    else
                    {
                        viewAutoCompleted.ScaleTo(0, 10);
                        viewAutoCompleted.FadeTo(0, 10);
                        viewAutoCompleted.IsVisible = false;
                        AutoCompletedListView.ItemsSource = null;
                        AutoCompletedListView.HeightRequest = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }

        private async void ApliquerFilters_Clicked(object sender, EventArgs e)
        {
            args = new DtoFiltresPartenariat()
            {
                SearchKey = txtCherche.Text,
                TypePartenariat = rdGroup.GetSource()
            };
            // The popup is awaited closed before the event fires, so handlers run with it already
            // gone.
            await PopupNavigation.Instance.PopAsync(true);

            FiltersSelected = true;
            OnParamsFilteredAcquired();
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning true lets the library close the popup on a background tap. That path never
            // sets FiltersSelected, so no filters are sent.
            return true;
        }
        private void OnParamsFilteredAcquired()
        {
            if (FiltersSelected)
                ParamsFilteredAcquired?.Invoke(this, args);
        }

        private void AutoCompletedView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                var obj = e.SelectedItem;
                if (obj == null)
                    return;

                // Setting Text fires TextChanged, which re-fills the list. The lines after it then
                // collapse the panel again.
                txtCherche.Text = obj.ToString();
                viewAutoCompleted.ScaleTo(0, 200);
                viewAutoCompleted.FadeTo(0, 200);
                AutoCompletedListView.ItemsSource = null;
                AutoCompletedListView.HeightRequest = 0;
                ((ListView)sender).SelectedItem = null;
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }
    }
}
