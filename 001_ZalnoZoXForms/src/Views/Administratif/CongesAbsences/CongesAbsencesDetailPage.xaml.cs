/*
 * Shows the details of one leave or absence request, built either from a pending request with its
 * workflow steps or from an already validated leave record. The two constructors differ in what
 * they bind. The first binds the first absence entry and lays out its steps as tappable actions.
 * The second binds the validated record and hides the action list. A manager profile reveals the
 * manager date section in both cases. Tapping a step asks for confirmation and posts that step for
 * the request; on an OK response the page flags the view model and navigates back.
 */
using System;
using System.Linq;
using ZalnoZo.XForms.Helpers;
using ZalnoZo.XForms.httpREST;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
namespace ZalnoZo.XForms.Views.Administratif.CongesAbsences
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CongesAbsencesDetailPage : BasePage
    {
        DtoApiWsAbsenceDetails AbssenceDetails;
        DtoApiCongeDetailResponse AbssenceValideDetails;
        CongeAbsenceViewModel Vm;
        string Profile;
        public CongesAbsencesDetailPage(CongeAbsenceViewModel vm, DtoApiWsAbsenceDetails abssenceDetails, string profile)
        {         
            InitializeComponent();
            viewContenuAsync = Content;            
            Profile = profile;
            Vm = vm;
            AbssenceDetails = abssenceDetails;
            if (Profile == EnumProfile.MANAGER.ToString())
            {
                ViewDateManager.IsVisible = true;
            }
            else
            {
                ViewDateManager.IsVisible = false;
            }
            // IsAnnulable is true only when at least one step exists; a null ListSteps makes the
            // comparison false. ListeAbences is expected to hold at least one entry.
            AbssenceDetails.ListeAbences.FirstOrDefault().IsAnnulable = AbssenceDetails.ListSteps?.Count() > 0;
            BindingContext = AbssenceDetails.ListeAbences.FirstOrDefault();
            // One step or none gives a single column with double-height rows; more steps give two
            // columns. For example, one step gives span 1, width 2 and height 80, while three
            // steps give span 2, width 1 and height 120.
            int span = (AbssenceDetails.ListSteps?.Count() ?? 0) <= 1 ? 1 : 2;
            int width = (AbssenceDetails.ListSteps?.Count() ?? 0) <= 1 ? 2 : 1;

            ActionList.ItemsLayout = new GridItemsLayout(span, ItemsLayoutOrientation.Vertical) { VerticalItemSpacing = 10, HorizontalItemSpacing = 10 };
            ActionList.ItemsSource = AbssenceDetails.ListSteps;
            // The height is steps × width × 40, so the grid fits all items without scrolling.
            ActionList.HeightRequest = ((AbssenceDetails.ListSteps?.Count() ?? 0) * width) * 40;
            ActionList.IsVisible = AbssenceDetails.ListSteps?.Any() ?? false;
        }
        public override void OnPageParamsLoadAcquired(object sender, EventArgs e)
        {
            base.OnPageParamsLoadAcquired(sender, e);
            // The content stays hidden behind the blue colour until OnSizeAllocated reports a real
            // size.
            HidePageAsync(Content, (Color)Application.Current.Resources["BlueColor"]);
        }
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Layout passes can report zero sizes, so the page is revealed only once both
            // dimensions are positive.
            if (width > 0 & height > 0)
            {
                ShowPageAsync();
            }
        }

        public CongesAbsencesDetailPage(CongeAbsenceViewModel vm, DtoApiCongeDetailResponse abssenceValideDetails, string profile)
        {
            InitializeComponent();
            viewContenuAsync = Content;
            Profile = profile;
            AbssenceValideDetails = abssenceValideDetails;
            Vm = vm;
            if (Profile == EnumProfile.MANAGER.ToString())
            {
                // Marks the bound record as a manager's view so the bindings can react to it.
                AbssenceValideDetails.IsManager = true;
                ViewDateManager.IsVisible = true;
            }
            else 
            {
                ViewDateManager.IsVisible = false;                
            }
            BindingContext = AbssenceValideDetails;
            // A validated record has no workflow steps to act on.
            ActionList.IsVisible = false;
        }

        private async void Action_Tapped(object sender, EventArgs e)
        {
            try
            {              
                AppsHelper.LoadingShow();
                var button = (sender as View);
                // Each action button is bound to its step, whose Code holds the numeric step id
                // and whose Libelle names the action.
                var item = button?.BindingContext as DtoApiWsKeyValue;
                if (item == null)
                {
                    AppsHelper.LoadingHide();
                    return;
                }
                var isSure = await DisplayAlert("Question?", "Vous voulez vraiment " + item.Libelle + " la demande",
                "Oui", "Non");
                if (isSure == false)
                {
                    AppsHelper.LoadingHide();
                    return;
                }
                // int.Parse throws on a non-numeric Code, and the catch below reports it. TR_ID
                // comes from the same first absence entry that the page binds.
                var objetRequest = new DtoApiActionManager() 
                { 
                    StepId = int.Parse(item.Code),
                    TrId = AbssenceDetails.ListeAbences.FirstOrDefault().TR_ID,
                    Profile = Profile,
                    Matricule = Settings.Matricule,
                    CodeProcess = "DEM_ABSENCE"
                };

                
                var result = await RESTHelper.GetRequest<DtoApiWsTransactionResponse>("https://mobileapi.example/mobileapi/Administratif/ExecuteActionManager", httpREST.enums.HttpVerbs.POST, null, objetRequest);
                AppsHelper.LoadingHide();
                if (result.success && result.data != null)
                {
                    if (result.data.RESPONSE_CODE == "OK")
                    {
                        // CanLoadMore is set on the shared view model before this page is popped.
                        Vm.CanLoadMore = true;
                        AppsHelper.Snack(result.data.RESPONSE_MESSAGE, 5000);
                        await Navigation.PopAsync();
                        return;
                    }
                }
                else
                {
                    // A failed call, or one that returns no data, shows the returned message.
                    AppsHelper.Snack(result.message, 5000);
                }
            }
            catch (Exception ex)
            {
              // Any exception, including a parse or network failure, hides the loader and shows
              // the error.
              AppsHelper.LoadingHide();
              AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }
    }
}
