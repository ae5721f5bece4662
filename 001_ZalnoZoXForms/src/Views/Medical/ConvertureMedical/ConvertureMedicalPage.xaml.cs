/*
 * Lists ListeDossier entries from a ConvertureMedicalViewModel the page creates itself, loading
 * them on each appearance while CanLoadMore is true. Tapping a row clears the selection, which
 * re-enters the handler with null and stops at the type check, then opens that entry's detail
 * page.
 */
using System;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Medical.ConvertureMedical
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConvertureMedicalPage : BasePage
    {
        ConvertureMedicalViewModel Vm;

        public ConvertureMedicalPage()
        {
            InitializeComponent();
            BindingContext = Vm = new ConvertureMedicalViewModel();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (Vm.CanLoadMore)
                await Vm.GetConvertureMedical();
        }

        async void ConvertureMedicalListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (!(e.SelectedItem is ListeDossier dossier))
                return;
            ConvertureMedicalListView.SelectedItem = null;
            await Navigation.PushAsyncSingle(new ConvertureMedicalDetailPage(dossier));
        }
    }
}
