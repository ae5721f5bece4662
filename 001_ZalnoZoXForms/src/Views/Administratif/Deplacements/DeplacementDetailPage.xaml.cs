/*
 * Binds a DeplacementViewModel and forwards the page's appearing and click events to that view
 * model's commands.
 */
using System;
using System.Runtime.CompilerServices;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.ViewModels;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Administratif.Deplacements
{
    public partial class DeplacementDetailPage : BasePage
    {
       

        public DeplacementDetailPage()
        {
            InitializeComponent();
            BindableLayout.SetItemTemplate(workflowLayout, new DataTemplate(LoadDataTemplate));
        }

        protected override async void OnAppearing()
        {
            // A view model set by the caller is kept; only a page opened without one gets a new
            // view model built from Navigation and two nulls.
            if (this.BindingContext == null)
            {
                this.BindingContext = new DeplacementViewModel(this.Navigation, null, null); 
            }
            // The init-edit command runs after the base call on every appearance, not only when
            // the view model was just created.
            base.OnAppearing();

            (this.BindingContext as DeplacementViewModel)?.GetInitEditCommand.Execute(null);
        }

        private void EditRequest_Clicked(object sender, EventArgs e)
        {
            (this.BindingContext as DeplacementViewModel).EditRequestCommand.Execute(null);
        }

        private void WorkFlow_Clicked(object sender, EventArgs e)
        {
            // The tapped row's binding context is its workflow item, and its Comment goes to the
            // comment popup command.
            var workFlow = (sender as View).BindingContext as DtoApiWsWorkflowDeplacement;
            (this.BindingContext as DeplacementViewModel)?.OpenCommentPupup.Execute(workFlow.Comment);
        }
    }
}
