/*
 * Shows a filter popup with a city picker, a specialty picker, a radio group and a search box, and
 * hands the chosen values back to the caller. The constructor fills each picker with a sorted list
 * plus a trailing catch-all entry, which starts selected, and keeps the suggestion list. Typing
 * filters those suggestions into a dropdown whose height follows the number of matches. Choosing a
 * suggestion copies it into the search box and collapses the dropdown. Applying raises
 * ParamsFilteredAcquired and then pops the popup, so subscribers run before it closes.
 */
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using System.Linq;
using ZalnoZo.XForms.Models;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Medical.CliniqueAgrees
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FiltresCliniqueAgreesPopup : PopupPage
    {
        /// <summary>
        /// Suggestions for the search box, taken from the constructor; when null, typing never
        /// opens the dropdown.
        /// </summary>
        List<string> ListAutoCompleted;
        public event EventHandler<DtoFiltresCliniqueAgrees> ParamsFilteredAcquired;

        public FiltresCliniqueAgreesPopup(List<string> listVille, List<string> listSpecialite, List<string> listAutoCompleted
            , Dictionary<string, bool> listRadioButton)
        {
            InitializeComponent();

            Title = "Filtres";

            if (listVille != null)
            {
                var source = listVille.OrderBy(x => x).ToList();
                // The catch-all entry is added after sorting so it always stays last.
                source.Add("Tout le maroc");
                pickerVille.ItemsSource = source;
                // Count - 1 selects the catch-all; with three cities, indices 0 to 2 hold them
                // sorted and index 3 holds the catch-all.
                pickerVille.SelectedIndex = source.Count - 1;
            }

            if (listSpecialite != null)
            {
                var source = listSpecialite.OrderBy(x => x).ToList();
                source.Add("Toutes les spécialités");
                pickerSpecialite.ItemsSource = source;
                pickerSpecialite.SelectedIndex = source.Count - 1;
            }

            ListAutoCompleted = listAutoCompleted;

            // The dropdown starts collapsed and transparent and opens only once typed text has
            // matches.
            AutoCompletedListView.HeightRequest = 0;
            viewAutoCompleted.ScaleTo(0, 10);
            viewAutoCompleted.FadeTo(0, 10);

            rdGroup.CGRItemsSource = listRadioButton;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Selecting the whole existing text lets new typing replace it.
            if (!String.IsNullOrEmpty(txtCherche.Text))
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
                if (ListAutoCompleted!=null)
                {
                    // Matching is a case-insensitive substring test on trimmed values, and null
                    // entries are skipped.
                    var source = ListAutoCompleted.Where(x => x!=null && x.ToLower().Trim().Contains(e.NewTextValue.ToLower().Trim())).ToList();

                    // Empty text matches every entry, so this check hides the dropdown instead of
                    // listing everything.
                    if (!String.IsNullOrEmpty(e.NewTextValue) && source != null)
                    {
                        AutoCompletedListView.ItemsSource = source;
                        // Each row is given 53.3 units, so four matches request a height of about
                        // 213.2.
                        AutoCompletedListView.HeightRequest = source.Count * (65.3 - 12);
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
                // The selection is cleared at the end of this handler, which fires it again with
                // null; this return ignores that second call.
                if (item == null) return;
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

        async void ApliquerFilters_Clicked(object sender, EventArgs e)
        {
            // Pickers are read as text, and a picker with no selection gives null.
            var parameters = new DtoFiltresCliniqueAgrees
            {
                SearchKey = txtCherche.Text,
                TypeEtabSante = rdGroup.GetSource(),
                Ville = pickerVille.SelectedItem?.ToString(),
                SpecialiteEtabSante = pickerSpecialite.SelectedItem?.ToString()
            };

            // Subscribers receive the filters before the popup is removed.
            ParamsFilteredAcquired?.Invoke(this, parameters);
            await PopupNavigation.Instance.PopAsync();
        }

        protected override bool OnBackgroundClicked()
        {
            // A tap outside the popup never raises ParamsFilteredAcquired; only the apply button
            // does.
            return true;
        }
    }
}
