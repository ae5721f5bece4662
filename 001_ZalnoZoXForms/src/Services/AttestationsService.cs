/*
 * Calls the attestation endpoints: initialisation data for a new attestation request, the user's
 * list of attestations, and the details of one attestation. Each method brackets its POST with the
 * loading indicator and returns the response data on a successful reply that carries data.
 * Otherwise it shows a snackbar and returns null, so callers must check for null. No state is kept
 * between calls.
 */
using ZalnoZo.XForms.httpREST;
using ZalnoZo.XForms.httpREST.enums;
using ZalnoZo.XForms.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ZalnoZo.XForms.Services
{
    public class AttestationsService
    {

        public async Task<DtoApiWsInitAttestation> InitAttestation()
        {
            try
            {
                AppsHelper.LoadingShow();

                var dataToReturn = new DtoApiWsInitAttestation();
                // The body is the enum member's name, EMPLOYE, sent as a plain string rather than
                // wrapped in a DTO, so initialisation is requested for that profile on every call.
                var profile = EnumProfile.EMPLOYE.ToString();
                var restAPIResponse = await RESTHelper.GetRequest<DtoApiWsInitAttestation>("https://api.employee-portal.example/mobileapi/Administratif/InitAttestation",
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
                // Hidden in finally so that even the null returns and caught exceptions clear the
                // indicator.
                AppsHelper.LoadingHide();
            }
        }


        public async Task<List<DtoApiAttestationsListe>> GetListeAttestations()
        {
            try
            {
                AppsHelper.LoadingShow();

                var dataToReturn = new List<DtoApiAttestationsListe>();
                var restAPIResponse = await RESTHelper.GetRequest<List<DtoApiAttestationsListe>>("https://api.employee-portal.example/mobileapi/Administratif/ListeAttestations",
                    HttpVerbs.POST);

                if (restAPIResponse.success && restAPIResponse.data != null)
                {
                    // Unlike the personal-data list, nothing is filtered out: all entries are
                    // ordered newest DateInformation first, and an empty list stays an empty list
                    // rather than null.
                    return restAPIResponse.data.OrderByDescending(d => d.DateInformation).ToList();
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

        public async Task<DtoApiWsAttestationDetails> GetDetailsAttestations(string trId)
        {
            try
            {
                AppsHelper.LoadingShow();

                var dataToReturn = new DtoApiWsAttestationDetails();

                // The transaction id travels as TrId in the POST body. No Profile is set here,
                // unlike in the absence details request.
                DtoApiDetailRequest DM = new DtoApiDetailRequest()
                {
                    TrId = trId
                };
                var restAPIResponse = await RESTHelper.GetRequest<DtoApiWsAttestationDetails>("https://api.employee-portal.example/mobileapi/Administratif/AttestationDetails",
                    HttpVerbs.POST, postParams: DM);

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
