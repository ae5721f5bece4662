/*
 * Fetches the privacy-policy HTML page for display. It returns the page text, an empty string when
 * the helper returns null, or null when offline or when the request throws.
 */
using ZalnoZo.XForms.httpREST;
using ZalnoZo.XForms.httpREST.enums;
using System;
using System.Threading.Tasks;

namespace ZalnoZo.XForms.Services
{
    public class ConfidentialiteService
    {
        public async Task<string> GetCNDP()
        {
            try
            {
                AppsHelper.LoadingShow();

                // Connectivity is checked before any request, so an offline device gets a snackbar
                // and null without a network attempt, and the finally block still hides the
                // indicator.
                if (!AppsHelper.IsConnected())
                {
                    AppsHelper.Snack("Vous n'êtes pas connéctés !", 5000);
                    return null;

                }
                var dataToReturn = string.Empty;
                var htmlpage = await RESTHelper.GetRequestTextHtml("https://cgu.employee-portal.example/cndp.html",
                    HttpVerbs.GET, contentType: "text/html");

                if (htmlpage != null)
                {
                    return htmlpage;
                }
                else
                {
                    return string.Empty; ;
                }
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
                return null;
            }
            finally
            {
                AppsHelper.LoadingHide();
            }

        }
    }
}
