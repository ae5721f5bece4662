/*
 * Wraps three calls to the access-request endpoints of the mobile API: starting a new request,
 * starting an edit of an existing one, and fetching the request history. Each method follows the
 * same shape: show the loading indicator, await RESTHelper.GetRequest, and return the payload when
 * success is set and data is non-null. Otherwise it shows the response message in a snackbar and
 * returns null. The finally block hides the indicator on every path, including exceptions, so
 * callers only need to check the result for null.
 */
using Acr.UserDialogs;
using FormsToolkit;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.Services;
using ZalnoZo.XForms.httpREST;
using ZalnoZo.XForms.httpREST.enums;
using ZalnoZo.XForms.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Services
{
    public class AccesSiteService
    {
        
        /// <summary>
        /// Sends a POST with no content argument; the result is the starting data for a new
        /// request, or null on failure.
        /// </summary>
        public async Task<DtoApiAccesSiteInitierCreateOutput> InitierCreateAccesSite()
        {
            try
            {
                AppsHelper.LoadingShow();
                DtoApiAccesSiteInitierCreateOutput AccesSiteInitierCreateOutput = new DtoApiAccesSiteInitierCreateOutput();

                var response = await RESTHelper.GetRequest<DtoApiAccesSiteInitierCreateOutput>("https://api.example/mobileapi/DemandeAcces/InitierCreate", HttpVerbs.POST, null, null, "application/json", "");

                if (response.success && response.data != null)
                {
                    return response.data;
                }
                else
                {
                    AppsHelper.Snack(response.message, 5 * 1000);
                }

                return null;
                

            }
            catch (Exception ex)
            {
                // Exceptions stop here: the message goes to the snackbar together with the
                // exception object, and the caller sees null, just as for a failed response.
                AppsHelper.Snack(ex.Message, 5 * 1000, ex);
                return null;
            }
            finally
            {
                AppsHelper.LoadingHide();
            }
        }

        /// <summary>
        /// Entries whose StatutActuel is "Brouillon" are dropped and the rest are ordered by
        /// DemandeId, highest first. For ids 3, 7 and 5 where 5 is "Brouillon", the result is 7
        /// then 3.
        /// </summary>
        public async Task<List<DtoApiDemandeAccesHistorique>> GetListDemandeAcces()
        {

            try
            {
                AppsHelper.LoadingShow();
                List<DtoApiDemandeAccesHistorique> AccesSiteHistorique = new List<DtoApiDemandeAccesHistorique>();

                var response = await RESTHelper.GetRequest<List<DtoApiDemandeAccesHistorique>>("https://api.example/mobileapi/DemandeAcces/Historique", HttpVerbs.GET, null, null, "application/json", "");
                if (response.success && response.data != null)
                {
                    return response.data.Where(x => x.StatutActuel != "Brouillon").OrderByDescending(x => x.DemandeId).ToList();

                }

                else
                {
                    AppsHelper.Snack(response.message, 5 * 1000);
                }


                return null;


            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5 * 1000, ex);
                return null;
            }
            finally
            {
                AppsHelper.LoadingHide();
            }
        }
        /// <summary>
        /// Same flow as InitierCreateAccesSite, but postParam is passed as the request content
        /// argument.
        /// </summary>
        public async Task<DtoApiAccesSiteInitierEditOutput> InitierEditAccesSite(DtoApiAccesSiteActionRequest postParam)
        {
            try
            {
                AppsHelper.LoadingShow();
                DtoApiAccesSiteInitierEditOutput AccesSiteInitierEditOutput = new DtoApiAccesSiteInitierEditOutput();

                var response = await RESTHelper.GetRequest<DtoApiAccesSiteInitierEditOutput>("https://api.example/mobileapi/DemandeAcces/InitierEdit", HttpVerbs.POST, null, postParam, "application/json", "");

                if (response.success && response.data != null)
                {
                    return response.data;
                }
                else
                {
                    AppsHelper.Snack(response.message, 5 * 1000);
                }

                return null;


            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5 * 1000, ex);
                return null;
            }
            finally
            {
                AppsHelper.LoadingHide();
            }
        }

    }
}
