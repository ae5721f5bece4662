/*
 * Client for the leave and absence endpoints: initialisation of a new absence request, execution
 * of a manager action, the list of absences, and the details of one absence. Each call shows the
 * loading indicator and POSTs through RESTHelper.GetRequest. On a failed response, missing data or
 * an exception it shows a snackbar and returns null, and the indicator is hidden in finally on
 * every path. GetAbsenceDetails differs in two ways: it returns the whole response wrapper, and it
 * lets the caller choose the result type.
 */
using ZalnoZo.XForms.httpREST;
using ZalnoZo.XForms.httpREST.enums;
using ZalnoZo.XForms.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ZalnoZo.XForms.Services
{
    public class CongesAbsencesService
    {
        public async Task<DtoApiWsInitAbsence> InitAbsence()
        {
            try
            {
                AppsHelper.LoadingShow();

                var dataToReturn = new DtoApiWsInitAbsence();
                // As in InitAttestation, the body is the string EMPLOYE taken from the enum
                // member's name, so initialisation is requested for the employee profile.
                var profile = EnumProfile.EMPLOYE.ToString();
                var restAPIResponse = await RESTHelper.GetRequest<DtoApiWsInitAbsence>("https://api.employee-portal.example/mobileapi/Administratif/InitAbsence",
                    HttpVerbs.POST, postParams: profile);

                if (restAPIResponse.success && restAPIResponse.data != null)
                {
                    return restAPIResponse.data;
                }
                else
                {
                    AppsHelper.Snack(restAPIResponse.message, 5000);
                    return null;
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

        /// <summary>
        /// Forwards the caller's action DTO unchanged as the POST body and returns the server's
        /// transaction response, or null; nothing is validated locally before sending.
        /// </summary>
        public  async Task<DtoApiWsTransactionResponse> ExecuteAction(DtoApiActionManager postParams)
        {
            try
            {
                AppsHelper.LoadingShow();

                var dataToReturn = new DtoApiWsTransactionResponse();
                var restAPIResponse = await RESTHelper.GetRequest<DtoApiWsTransactionResponse>("https://api.employee-portal.example/mobileapi/Administratif/ExecuteActionManager",
                    HttpVerbs.POST, postParams: postParams);

                if (restAPIResponse.success && restAPIResponse.data != null)
                {
                    return restAPIResponse.data;
                   
                }
                else
                {
                    AppsHelper.Snack(restAPIResponse.message, 5000);
                    return null;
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

        public async Task<List<DtoApiAbsencesListe>> GetListeAbsences()
        {
            try
            {
                AppsHelper.LoadingShow();

                var dataToReturn = new List<DtoApiAbsencesListe>();
                var restAPIResponse = await RESTHelper.GetRequest<List<DtoApiAbsencesListe>>("https://api.employee-portal.example/mobileapi/Administratif/ListeAbsences",
                    HttpVerbs.POST);

                if (restAPIResponse.success && restAPIResponse.data != null)
                {

                    // Orders by TrId descending rather than by date, using the default comparer
                    // for TrId's type. An empty list is returned as an empty list, not null.
                    return restAPIResponse.data.OrderByDescending(x => x.TrId).ToList();
                }
                else
                {
                    AppsHelper.Snack(restAPIResponse.message, 5000);
                    return null;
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

        /// <summary>
        /// The caller picks T, which must match the JSON returned by the chosen endpoint, and
        /// supplies the profile sent beside TrId. On success the full RESTServiceResponse is
        /// returned rather than just its data, so success and message remain available. Failures
        /// still collapse to null.
        /// </summary>
        public async Task<RESTServiceResponse<T>> GetAbsenceDetails<T>(string trId, string profile, bool isValide)
        {
            try
            {
                AppsHelper.LoadingShow();

                var dataToReturn = new RESTServiceResponse<T>();
                DtoApiDetailRequest postParams = new DtoApiDetailRequest()
                {
                    TrId = trId,
                    Profile = profile

                };
                var restAPIResponse = new RESTServiceResponse<T>();
                // isValide selects the endpoint: true asks AbsenceValideDetails and false asks
                // AbsenceDetails, and both receive the same body. The empty response created above
                // is replaced by whichever call runs.
                if (isValide)
                {
                    restAPIResponse = await RESTHelper.GetRequest<T>("https://api.employee-portal.example/mobileapi/Administratif/AbsenceValideDetails",
                   HttpVerbs.POST, postParams: postParams);
                }
                else
                {
                    restAPIResponse = await RESTHelper.GetRequest<T>("https://api.employee-portal.example/mobileapi/Administratif/AbsenceDetails",
                    HttpVerbs.POST, postParams: postParams);
                }


                if (restAPIResponse.success && restAPIResponse.data != null)
                {

                    return restAPIResponse;
                }
                else
                {
                    AppsHelper.Snack(restAPIResponse.message, 5000);
                    return null;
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
