/*
 * Wraps the administrative REST endpoints for the signed-in user: the profile, the list of
 * personal-data requests, the form initialisation for one request type, and the detail views for
 * address change, bank-details change, marriage declaration and child declaration. Every method
 * has the same shape. It shows the loading indicator and sends a POST through
 * RESTHelper.GetRequest, with an optional request DTO as the body. It returns the response data
 * when the call succeeded and carried data; otherwise it shows a snackbar and returns null. The
 * methods share no state and can be called in any order, and callers can tell failure from an
 * empty result only by the null.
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
    public class AdministratifService
    {
        /// <summary>
        /// Posts with no body and returns the profile DTO, or null after a snackbar when the
        /// response is unsuccessful, has no data, or the call throws.
        /// </summary>
        public async Task<DtoApiWsProfile> GetProfile()
        {
            try
            {
                // Shown before the request and hidden in the finally block, so the indicator is
                // cleared on every exit path, including the null returns and caught exceptions.
                AppsHelper.LoadingShow();

                var dataToReturn = new DtoApiWsProfile();
                var restAPIResponse = await RESTHelper.GetRequest<DtoApiWsProfile>("https://api.employee-portal.example/mobileapi/Administratif/Profile",
                    HttpVerbs.POST);

                // Both checks are needed: a response flagged successful but carrying null data is
                // still treated as a failure and reported with the response's message.
                if (restAPIResponse.success && restAPIResponse.data != null)
                {
                    return restAPIResponse.data;
                }
                else
                {
                    // Surfaces the message carried by the failed response to the user before the
                    // null return.
                    AppsHelper.Snack(restAPIResponse.message, 5000);
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Exceptions thrown by the call are not rethrown: the exception itself is handed
                // to the snackbar helper along with its message, and null is returned.
                AppsHelper.Snack(ex.Message, 5000, ex);
                return null;
            }
            finally
            {
                AppsHelper.LoadingHide();
            }
        }

        public async Task<List<DtoApiAttestationsListe>> GetDemandesDonneePersonnelle()
        {
            try
            {
                AppsHelper.LoadingShow();

                var dataToReturn = new List<DtoApiAttestationsListe>();
                var restAPIResponse = await RESTHelper.GetRequest<List<DtoApiAttestationsListe>>("https://api.employee-portal.example/mobileapi/Administratif/ListeDemandesDonneePersonnelle",
         HttpVerbs.POST);

                if (restAPIResponse.success && restAPIResponse.data != null)
                {


                    // Keeps only entries whose CodeService is CHANG_ADRESSE, CHANG_RIB, DM or
                    // DECL_ENF, then puts the newest DateInformation first. For example, three
                    // entries coded CHANG_RIB, some other code and DM yield two items, the
                    // later-dated one first. An empty or fully filtered list comes back as an
                    // empty list, not null, so null still means only failure.
                    return restAPIResponse.data.Where(x => x.CodeService == "CHANG_ADRESSE"
                            || x.CodeService == "CHANG_RIB"
                            || x.CodeService == "DM"
                            || x.CodeService == "DECL_ENF")
                .OrderByDescending(d => d.DateInformation)
                .ToList();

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
        /// Sends the requested service code wrapped in DtoCodeServiceExtended and returns the
        /// initialisation data for that request type. A null or unknown code is passed to the
        /// server unchecked.
        /// </summary>
        public async Task<DtoApiWsInitDonneePersonnelle> InitDonneePersonnelle(string _codeService)
        {
            try
            {
                AppsHelper.LoadingShow();

                DtoApiWsInitDonneePersonnelle dToReturn = new DtoApiWsInitDonneePersonnelle();


                DtoCodeServiceExtended code = new DtoCodeServiceExtended()
                {
                    CodeService = _codeService
                };

                var restAPIResponse = await RESTHelper.GetRequest<DtoApiWsInitDonneePersonnelle>("https://api.employee-portal.example/mobileapi/Administratif/InitDonneePersonnelle",
                    HttpVerbs.POST, postParams: code);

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
        /// Loads one address-change request by its transaction id, sent as TrId in a
        /// DtoApiDetailRequest body. The bank-details, marriage and child detail methods below use
        /// the same pattern, each against its own endpoint and response type.
        /// </summary>
        public async Task<DtoChangeAdresseDetailResponseApi> GetChangementAdresseDetails(string _trId)
        {
            try
            {
                AppsHelper.LoadingShow();

                DtoChangeAdresseDetailResponseApi dToReturn = new DtoChangeAdresseDetailResponseApi();


                DtoApiDetailRequest id = new DtoApiDetailRequest()
                {
                    TrId = _trId
                };

                var restAPIResponse = await RESTHelper.GetRequest<DtoChangeAdresseDetailResponseApi>("https://api.employee-portal.example/mobileapi/Administratif/ChangementAdresseDetails",
                    HttpVerbs.POST, postParams: id);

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
        /// Same request shape as the address-change details, returning the bank-details change DTO
        /// or null.
        /// </summary>
        public async Task<DtoChangeRIBDetailResponseApi> GetChangementRIBDetails(string _trId)
        {
            try
            {
                AppsHelper.LoadingShow();

                DtoChangeRIBDetailResponseApi dToReturn = new DtoChangeRIBDetailResponseApi();


                DtoApiDetailRequest id = new DtoApiDetailRequest()
                {
                    TrId = _trId
                };

                var dataJson = JsonConvert.SerializeObject(id);

                var restAPIResponse = await RESTHelper.GetRequest<DtoChangeRIBDetailResponseApi>("https://api.employee-portal.example/mobileapi/Administratif/ChangementRIBDetails",
                    HttpVerbs.POST, postParams: id);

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
        /// Returns the marriage declaration details for the given TrId, or null after a snackbar on
        /// any failure.
        /// </summary>
        public async Task<DtoDeclarationMariageDetailResponseApi> GetDeclarationMariageDetails(string _trId)
        {
            try
            {
                AppsHelper.LoadingShow();

                DtoDeclarationMariageDetailResponseApi dToReturn = new DtoDeclarationMariageDetailResponseApi();


                DtoApiDetailRequest id = new DtoApiDetailRequest()
                {
                    TrId = _trId
                };

                var restAPIResponse = await RESTHelper.GetRequest<DtoDeclarationMariageDetailResponseApi>("https://api.employee-portal.example/mobileapi/Administratif/DeclarerMariageDetails",
                    HttpVerbs.POST, postParams: id);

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
        /// Returns the child declaration details for the given TrId; as in the other detail calls,
        /// the id is not validated before it is sent.
        /// </summary>
        public async Task<DtoDeclarationEnfantDetailResponseApi> GetDeclarationNaissanceDetails(string _trId)
        {
            try
            {
                AppsHelper.LoadingShow();

                DtoDeclarationEnfantDetailResponseApi dToReturn = new DtoDeclarationEnfantDetailResponseApi();

                DtoApiDetailRequest id = new DtoApiDetailRequest()
                {
                    TrId = _trId
                };

                var dataJson = JsonConvert.SerializeObject(id);

                var restAPIResponse = await RESTHelper.GetRequest<DtoDeclarationEnfantDetailResponseApi>("https://api.employee-portal.example/mobileapi/Administratif/DeclarerEnfantDetails",
                    HttpVerbs.POST, postParams: id);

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
    }
}
