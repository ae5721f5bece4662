/*
 * Builds the dashboard request list from one endpoint, plus a second web-service endpoint when
 * App.AuthorizedWsServices is set, then keeps only a fixed set of service codes sorted newest
 * first. It also fetches a short detail payload of a caller-chosen type and posts an acceptance
 * call. Each method wraps its requests in the shared loading indicator. Each method also turns
 * exceptions into a snackbar message plus a null or false result, so callers check the return
 * value instead of catching.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalnoZo.XForms.httpREST;
using ZalnoZo.XForms.httpREST.enums;
using ZalnoZo.XForms.Models;
using Xamarin.Forms;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
namespace ZalnoZo.XForms.Services
{
    public class DashboardDemandeService
    {
        public async Task<List<DtoApiDashboardDemande>> GetListeDemandes( bool isShowLoading = true)
        {
            try
            {
                // Passing false skips showing the indicator, but the finally block still calls
                // LoadingHide.
                if (isShowLoading)
                {
                    AppsHelper.LoadingShow();
                }

                var servicesAdministratif = App.AuthorizedWsServices;
                var ListeDemandes = new List<DtoApiDashboardDemande>();

                var result = await RESTHelper.GetRequest<List<DtoApiDashboardDemande>>("https://services.portal.example/mobileapi/Dashboard/DemandesList", HttpVerbs.POST);

                var servicesWsResult = new RESTServiceResponse<List<DtoApiDashboardDemande>>();
                
                // The second list is requested only when authorized web services exist; otherwise
                // the first response alone decides the result.
                if (servicesAdministratif!=null)
                {
                    servicesWsResult = await RESTHelper.GetRequest<List<DtoApiDashboardDemande>>("https://services.portal.example/mobileapi/Dashboard/WsDemandesList", HttpVerbs.POST);

                    // Both calls succeeding concatenates the lists, e.g. 3 + 2 items gives 5
                    // before filtering. If both fail, or success and data disagree, no branch
                    // matches and ListeDemandes stays the empty list created above.
                    if (result.success == true && result.data != null && servicesWsResult.success == true && servicesWsResult.data != null)
                    {
                        ListeDemandes = result.data.Concat(servicesWsResult.data).ToList();
                    }
                    else if (result.success == true && result.data != null && servicesWsResult.success == false && servicesWsResult.data == null)
                    {
                        // One side failing still returns the other side's data, with the failed
                        // side's message shown.
                        ListeDemandes = result.data;
                        AppsHelper.Snack(servicesWsResult.message);
                    }
                    else if (result.success == false && result.data == null && servicesWsResult.success == true && servicesWsResult.data != null)
                    {
                        ListeDemandes = servicesWsResult.data;
                        AppsHelper.Snack(result.message);
                    }
                }
                else
                {
                    if (result.success == true && result.data != null)
                    {
                        ListeDemandes = result.data;
                    }
                    else
                    {
                        // With no second source, a failed first call shows its message and the
                        // empty list is returned.
                        AppsHelper.Snack(result.message);
                    }
                }

                if (ListeDemandes != null)
                {
                    // Entries whose CodeService is not one of these exact, case-sensitive strings
                    // are dropped. The survivors are ordered by DateInformation, latest first.
                    ListeDemandes = ListeDemandes
                    .Where(x => x.CodeService == "DemandeReservationHotel" || x.CodeService == "DemandeAcces" || x.CodeService == "ReservationSalleReunion" 
                                || x.CodeService == "MELVOLIX_ETAT" || x.CodeService =="DEM_ABSENCE"
                                || x.CodeService== "CHANG_ADRESSE" || x.CodeService== "CHANG_RIB" || x.CodeService== "DM" || x.CodeService== "DECL_ENF"
                                || x.CodeService == "HC_MISSIONS")
                    .OrderByDescending(d => d.DateInformation).ToList();
                }
                return ListeDemandes;

            }
            catch (Exception e)
            {
                AppsHelper.Snack(e.Message, 5000, e);
                // An exception yields null, unlike a plain request failure, which yields an empty
                // list.
                return null;
            }
            finally
            {
                AppsHelper.LoadingHide();
            }
        }

        /// <summary>
        /// Returns the whole response only when success is true and data is non-null. Otherwise the
        /// server message is shown and null is returned, so a non-null result always carries data.
        /// </summary>
        public async Task<RESTServiceResponse<T>> GetShortDashoardDetails<T>(DtoApiShortDetailRequest postParams)
        {
            try
            {
                AppsHelper.LoadingShow();
                var result = new RESTServiceResponse<T>();

                RESTServiceResponse<T> resultat = await RESTHelper.GetRequest<T>("https://services.portal.example/mobileapi/Dashboard/ShortDashoardDetails", HttpVerbs.POST,null,postParams);

                if (resultat.success == true && resultat.data != null)
                {
                    return resultat;
                }
                else
                {
                    AppsHelper.Snack(resultat.message);
                    return null;
                }
            }
            catch (Exception e)
            {
                AppsHelper.Snack(e.Message, 5000, e);
                return null;
            }
            finally
            {
                AppsHelper.LoadingHide();
            }
        }

        public async Task<bool> AccepterMentionCNDPMobile()
        {
            try
            {
                AppsHelper.LoadingShow();
                // Only the outer success flag reaches the caller; an exception yields false.
                var result = await RESTHelper.GetRequest<RESTServiceResponse<bool>>("https://services.portal.example/mobileapi/Dashboard/AccepterMentionCNDPMobile", HttpVerbs.POST);

                return result.success;
            }
            catch (Exception e)
            {
                AppsHelper.Snack(e.Message, 5000, e);
                return false;
            }
            finally
            {
                AppsHelper.LoadingHide();
            }
        }
    }
}
