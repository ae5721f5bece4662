/*
 * Shows a filter popup for missions. The caller supplies suggestion strings and a radio-button
 * set. Typing in the search box narrows the suggestions, and picking one copies it into the box.
 * The apply button raises ParamsFilteredAcquired with the search text and the radio group's
 * source, then closes the popup. The text-changed and selection handlers keep the suggestion
 * panel's items, height, scale and opacity in step.
 */
using ZalnoZo.XForms.Models;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Administratif.Deplacements
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FiltresMissionsPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        List<string> ListAutoCompleted;
        public event EventHandler<DtoFiltresMission> ParamsFilteredAcquired;
        public FiltresMissionsPopup(List<string> ListStatut, List<string> listAutoCompleted, Dictionary<string,bool> listRadioButton)
        {
            InitializeComponent();
            Title = "Filtres";
            ListAutoCompleted = listAutoCompleted;
            // The suggestion panel starts collapsed and transparent, so it stays hidden until text
            // is typed.
            AutoCompletedListView.HeightRequest = 0;
            viewAutoCompleted.ScaleTo(0, 10);
            viewAutoCompleted.FadeTo(0, 10);
            rdGroup.CGRItemsSource = listRadioButton;
            
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Any existing search text is fully selected, so new typing replaces it.
            if (!string.IsNullOrEmpty(txtCherche.Text))
            {
                txtCherche.CursorPosition = 0;
                txtCherche.Focus();
                txtCherche.SelectionLength = txtCherche.Text.Length;
            }
        }


        private void TxtCherche_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (ListAutoCompleted == null)
                    return;
                // The match is a trimmed, case-insensitive substring test, and the
                // null-conditional plus == true skips null entries. For example, typing "par "
                // matches "Paris".
                var listFilter = ListAutoCompleted.Where(x => x?.ToLower().Trim().Contains(e.NewTextValue.ToLower().Trim()) == true)?.ToList();
                
                // Empty text hides the panel even though every entry would match an empty string.
                if (!string.IsNullOrEmpty(e.NewTextValue) && listFilter != null)
                {
                    AutoCompletedListView.ItemsSource = listFilter;
                    // The list height grows with the match count: three matches give 3 × 53.3 =
                    // 159.9.
                    AutoCompletedListView.HeightRequest = listFilter.Count * 53.3;
                    viewAutoCompleted.ScaleTo(1, 10);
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
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }

        }

        private void AutoCompletedView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                var item = e.SelectedItem;
                if (item == null) { return; }
                // Setting Text raises TextChanged again, which refills the list, so the reset
                // below must come after this line.
                txtCherche.Text = item.ToString();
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

        private async void ApliquerFilters_Clicked(object sender, EventArgs e)
        {
            DtoFiltresMission paramsFiltresMission = new DtoFiltresMission
            {
                SearchKey = txtCherche.Text,
                TypeMission = rdGroup.GetSource()
            };
            // Subscribers receive the filters before the popup is popped.
            ParamsFilteredAcquired?.Invoke(this, paramsFiltresMission);
            await PopupNavigation.Instance.PopAsync();
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning true lets a background tap close the popup without raising
            // ParamsFilteredAcquired.
            return true;
        }
    }

}
