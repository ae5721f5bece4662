/*
 * A popup page fills a radio group from the caller's dictionary, closes itself when the apply
 * button is clicked, and then passes the group's selection to subscribers through an event.
 */
using System;
using System.Collections.Generic;

using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZalnoZo.XForms.Models;

namespace ZalnoZo.XForms.Views.Administratif.Attestations
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FiltresAttestationsPopUp : PopupPage
    {
        public event EventHandler<DtoFiltresAttestation> ParamsFilteredAcquired;

        #region Constructeur

        public FiltresAttestationsPopUp(List<string> listAutoCompleted, Dictionary<string, bool> listRadioButton)
        {
            InitializeComponent();

            // This must come after InitializeComponent, because rdGroup is only assigned when the
            // XAML loads.
            rdGroup.CGRItemsSource = listRadioButton;
        }
        #endregion

        private async void ApliquerFilters_Clicked(object sender, EventArgs e)
        {
            // The popup is closed before the event is raised.
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
            // With no subscribers, the null-conditional call does nothing and the selection is
            // dropped.
            ParamsFilteredAcquired?.Invoke(this, new DtoFiltresAttestation { TypeCongeAbsence = rdGroup.GetSource() });
        }
    }
}
