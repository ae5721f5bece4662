/*
 * Shows one establishment row; its call button sends the Telephone of the bound
 * DtoMobileEtablissementSante to the view model's Phone_Command, passing null when the binding
 * context is another type or missing.
 */
using System;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Medical.CliniqueAgrees
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CliniqueAgreesCell : ContentView
    {
        EtablissementViewModel Vm;

        public CliniqueAgreesCell(EtablissementViewModel vm)
        {
            InitializeComponent();
            Vm = vm;
        }

        void BtnAppeler_Clicked(object sender, EventArgs e)
        {
            Vm.Phone_Command.Execute((BindingContext as DtoMobileEtablissementSante)?.Telephone);
        }
    }
}
