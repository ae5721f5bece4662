/*
 * Drives the meeting-room booking screens against the DemandeSalleReunion endpoints: it loads the
 * data to start a new request, the data to edit an existing one, and the request history. Each
 * method shows the loading indicator and awaits RESTHelper.GetRequest with POST. It returns the
 * typed data only on success with non-null data; otherwise it shows the server's or the
 * exception's message in a snack and returns null. Finally it hides the indicator.
 */
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.httpREST;
using ZalnoZo.XForms.httpREST.enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalnoZo.XForms;

namespace ZalnoZo.XForms.Services
{
    public  class SalleReunionService
    {
        /// <summary>
        /// Sends a POST with no body and returns the server's create payload as is.
        /// </summary>
        public async Task<DtoApiSalleReunionInitierCreate> InitierCreateSalleReunion()
        {
            try
            {

                AppsHelper.LoadingShow();
                DtoApiSalleReunionInitierCreate objData = new DtoApiSalleReunionInitierCreate();
                var resultat = await RESTHelper.GetRequest<DtoApiSalleReunionInitierCreate>
                    ("https://portal-api.example/mobileapi/DemandeSalleReunion/InitierCreate",
                    HttpVerbs.POST);
                if ((resultat.success) && (resultat.data != null))
                {
                    return resultat.data;
                }
                AppsHelper.Snack(resultat.message, 5000);
                return null;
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
        /// Sends the selected request in postParam and returns the edit payload the server builds
        /// for it.
        /// </summary>
        public async Task<DtoApiSalleReunionInitierEdit> InitierEditSalleReunion(DtoApiSalleReunionRequest postParam)
        {
            try
            {

                AppsHelper.LoadingShow();
                DtoApiSalleReunionInitierEdit objData = new DtoApiSalleReunionInitierEdit();
                var resultat = await RESTHelper.GetRequest<DtoApiSalleReunionInitierEdit>
                    ("https://portal-api.example/mobileapi/DemandeSalleReunion/InitierEdit",
                    HttpVerbs.POST, null, postParam);
                if ((resultat.success) && (resultat.data != null))
                {
                    AppsHelper.LoadingHide();
                    return resultat.data;
                }
                AppsHelper.Snack(resultat.message, 5000);
                return null;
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
        /// Returns the request history without drafts, highest request id first.
        /// </summary>
        public async Task<List<DtoApiDemandeSalleReunionHistorique>> GetListDemandeSalleReunion()
        {
            try
            {

                AppsHelper.LoadingShow();
                List<DtoApiDemandeSalleReunionHistorique> objData = new List<DtoApiDemandeSalleReunionHistorique>();
                var resultat = await RESTHelper.GetRequest<List<DtoApiDemandeSalleReunionHistorique>>
                    ("https://portal-api.example/mobileapi/DemandeSalleReunion/Historique",
                    HttpVerbs.POST);
                // A successful empty history returns an empty list rather than null.
                if ((resultat.success)&&(resultat.data!=null))
                {
                    // The filter compares StatutActuel to "Brouillon" with ordinal, case-sensitive
                    // string equality, so a status with different casing, or a null status, is
                    // kept. Ordering by DemandeId descending puts, for example, id 42 before id
                    // 17.
                    return resultat.data.Where(x=> x.StatutActuel != "Brouillon").OrderByDescending(x=>x.DemandeId).ToList();
                }
                AppsHelper.Snack(resultat.message, 5000);
                return null;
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
