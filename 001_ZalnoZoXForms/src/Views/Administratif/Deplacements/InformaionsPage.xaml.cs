/*
 * Finishes the page's setup on its first appearance against the DeplacementViewModel binding
 * context. It adds an Actions toolbar item when the data offers an OM file, an MSDF file or an
 * updatable status, plus a ✓ item that copies the entry and editor text into the view model. A
 * PropertyChanged handler swaps between these two items as InformationsEditMode changes. Edit mode
 * is switched off whenever the page disappears.
 */
using System;
using ZalnoZo.XForms.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Administratif.Deplacements
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class InformaionsPage : BasePage
	{
		#region Constructor

		public InformaionsPage()
		{
			InitializeComponent();
		}

		#endregion

		private ToolbarItem toolbarActions;
		private ToolbarItem toolbarSave;
        private bool isPageInit = false;

        #region events

        protected override void OnAppearing()
		{
			base.OnAppearing();

            try
            {
                // OnAppearing runs again on each return to the page, so this flag keeps handlers
                // and toolbar items from being added twice.
                if (isPageInit)
                    return;
                isPageInit = true;
                var vm = BindingContext as DeplacementViewModel;

                // Create toolbar items
                toolbarActions = new ToolbarItem { Text = "Actions", Order = ToolbarItemOrder.Primary };
                toolbarActions.Clicked += (sender, e) => {
                    vm.OpenInformationsActionsCommand.Execute(null);
                };

                toolbarSave = new ToolbarItem { Text = "✓", Order = ToolbarItemOrder.Primary };
                toolbarSave.Clicked += (sender, e) => {
                    try
                    {
                        // The entry and editor have no Text binding, so typed text reaches the
                        // view model only through this copy, made before leaving edit mode.
                        vm.DetailObjectMission = entryObjectMission.Text;
                        vm.DetailCommentMission = editorComment.Text;
                        vm.InformationsEditMode = false;
                    }
                    catch (Exception ex)
                    {
                        AppsHelper.Snack(ex.Message, 5000, ex);
                    }
                };

                // For example, CanDownloadOM true with a null OMFile counts only if the MSDF pair
                // or StatutUpdatable holds.
                if ((vm.DeplacementDetailsData.CanDownloadOM && vm.DeplacementDetailsData.OMFile != null) || (vm.DeplacementDetailsData.CanDownloadMSDF && vm.DeplacementDetailsData.MSDFFile != null) || vm.DeplacementDetailsData.StatutUpdatable)
                {
                    ToolbarItems.Add(toolbarActions);

                }
                // Leaving edit mode always shows Actions, without re-checking the condition above.
                vm.PropertyChanged += (sender, e) => {
                    if (e.PropertyName == "InformationsEditMode")
                    {
                        if (vm.InformationsEditMode)
                        {
                            ToolbarItems.Clear();
                            ToolbarItems.Add(toolbarSave);
                        }
                        else
                        {
                            ToolbarItems.Clear();
                            ToolbarItems.Add(toolbarActions);
                        }
                    }
                };

                // This seeding runs once, so later view-model changes are not copied into these
                // inputs here.
                entryObjectMission.Text = vm.DetailObjectMission;
                editorComment.Text = vm.DetailCommentMission;
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
                return;
            }



        }

        protected override void OnDisappearing()
        {
            (BindingContext as DeplacementViewModel).InformationsEditMode = false;
            base.OnDisappearing();
        }
        #endregion
    }
}
