/*
 * Fetches a text from ConfidentialiteService, converts its HTML to plain text through the platform
 * IHtmlToString service, and exposes it through CNDPString, with CndpIsVisible tracking whether it
 * is non-empty.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using ZalnoZo.XForms.Interfaces;
using ZalnoZo.XForms.Services;
using Xamarin.Forms;

namespace ZalnoZo.XForms.ViewModels
{
    public class ConfidentialiteViewModel : ViewModelBase
    {
        private string cndpString;
        public bool CndpIsVisible => !string.IsNullOrEmpty(CNDPString);
        /// <summary>
        /// CndpIsVisible is computed, so its change is raised here for bindings to refresh.
        /// </summary>
        public string CNDPString { get => cndpString; set { SetProperty(ref cndpString, value); OnPropertyChanged(nameof(CndpIsVisible)); } }
        public ConfidentialiteViewModel() : base()
        {
        }

        /// <summary>
        /// Returns the converted text, or an empty string with IsBusy true when the service returns
        /// null or throws.
        /// </summary>
        public async Task<string> GetCNDP()
        {
            try
            {
                ConfidentialiteService confidentialiteService = new ConfidentialiteService();
                string cndpData = await confidentialiteService.GetCNDP();
                if (cndpData != null)
                {
                    CNDPString = DependencyService.Get<IHtmlToString>().HtmlToString(cndpData);
                    #region UI (button loader)
                    IsBusy = false;
                    CanLoadMore = false;
                    #endregion UI(button loader)
                    return CNDPString;
                }
                else
                {
                    IsBusy = true;
                    return string.Empty;
                }
            }
            catch (Exception ex)
            {
                IsBusy = true;
                // The error is shown to the user rather than rethrown.
                AppsHelper.Snack(ex.Message, 5000, ex);
                return string.Empty;
            }

        }
    }
}
