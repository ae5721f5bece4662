/*
 * Fetches the data from the CouvertureMedicale endpoint as a JSON string and deserializes it into
 * a DtoMobileMedical, keeping the shared loading indicator visible for the duration of the call.
 */
using System;
using System.Threading.Tasks;
using ZalnoZo.XForms.httpREST;
using ZalnoZo.XForms.httpREST.enums;
using ZalnoZo.XForms.Models;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ZalnoZo.XForms.Services
{
    public class ConvertureMedicalService
    {
        public async Task<DtoMobileMedical> GetConvertureMedical()
        {
            try
            {
                AppsHelper.LoadingShow();
                var data = new DtoMobileMedical();

                const string httpRequest = "https://services.portal.example/CouvertureMedicale/getData";
                var dataMedical = await RESTHelper.GetRequestJson(httpRequest, HttpVerbs.GET);
                // The raw JSON text is parsed here, so a malformed body throws and falls into the
                // catch below.
                return JsonConvert.DeserializeObject<DtoMobileMedical>(dataMedical);

            }
            catch (Exception e)
            {
                // Any network or parse failure is shown to the user, and the caller gets null
                // instead of an exception.
                AppsHelper.Snack(e.Message, 5000, e);
                return null;
            }
            finally
            {
                // Runs on success and on failure, so the indicator shown above is hidden either
                // way.
                AppsHelper.LoadingHide();
            }
        }
    }
}
