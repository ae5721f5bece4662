/*
 * Thin wrappers over RESTHelper.GetRequest that POST to fixed Administratif endpoints. They cover
 * travel lists, details, initialization data, mission creation and editing, manager actions,
 * weather lookup and attachment deletion. Each method passes its model as the request body and
 * returns the RESTServiceResponse as received. None of them shows a loading indicator, reports
 * errors or catches exceptions, so callers must check success and handle thrown errors themselves.
 */
using ZalnoZo.XForms.Helpers;
using ZalnoZo.XForms.httpREST;
using ZalnoZo.XForms.httpREST.enums;
using ZalnoZo.XForms.Models;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace ZalnoZo.XForms.Services
{
    public class DeplacementService : BaseService
    {
        /// <summary>
        /// The only base constructor argument is null; no per-instance state is set up here.
        /// </summary>
        public DeplacementService() : base(null)
        {
        }

        /// <summary>
        /// Sends no body, so the list depends only on what the request helper attaches. It returns
        /// the same type as the manager list, which differs only in its endpoint.
        /// </summary>
        public async Task<RESTServiceResponse<IEnumerable<DtoApiDeplacementListe>>> GetHistoriqueCollaborateurs()
        {
            return await RESTHelper.GetRequest<IEnumerable<DtoApiDeplacementListe>>(
                "https://services.portal.example/mobileapi/Administratif/ListeDeplacements",
                    HttpVerbs.POST);
        }

        public async Task<RESTServiceResponse<IEnumerable<DtoApiDeplacementListe>>> GetHistoriqueManager()
        {
            return await RESTHelper.GetRequest<IEnumerable<DtoApiDeplacementListe>>(
                "https://services.portal.example/mobileapi/Administratif/ListeDeplacementsManager",
                    HttpVerbs.POST);
        }

        /// <summary>
        /// In every call with a body, the third argument is null and the model goes in the fourth
        /// position.
        /// </summary>
        public async Task<RESTServiceResponse<DtoApiWsDeplacementDetails>> GetHistoriqueDetail(DtoApiDetailRequest postParams)
        {
            return await RESTHelper.GetRequest<DtoApiWsDeplacementDetails>(
                "https://services.portal.example/mobileapi/Administratif/DeplacementDetails",
                    HttpVerbs.POST, null, postParams);
        }

        public async Task<RESTServiceResponse<DtoApiWsInitDeplacement>> GetInitCreationDetail(DtoApiDetailRequest postParams)
        {
            return await RESTHelper.GetRequest<DtoApiWsInitDeplacement>(
                "https://services.portal.example/mobileapi/Administratif/InitDeplacement",
                    HttpVerbs.POST, null, postParams);
        }

        /// <summary>
        /// Uses the same InitDeplacement endpoint and request type as GetInitCreationDetail, so
        /// only the content of postParams can tell the server whether this is an edit or a
        /// creation.
        /// </summary>
        public async Task<RESTServiceResponse<DtoApiWsInitDeplacement>> GetInitEditDetail(DtoApiDetailRequest postParams)
        {
            return await RESTHelper.GetRequest<DtoApiWsInitDeplacement>(
                "https://services.portal.example/mobileapi/Administratif/InitDeplacement",
                    HttpVerbs.POST, null, postParams);
        }

        /// <summary>
        /// Creation and editing send different request models to AjouterMission and
        /// ModifierMission, but both return DtoApiWsTransactionResponse.
        /// </summary>
        public async Task<RESTServiceResponse<DtoApiWsTransactionResponse>> PostCreateMission(DtoApiAjouterMissonRequest model)
        {
            return await RESTHelper.GetRequest<DtoApiWsTransactionResponse>(
                "https://services.portal.example/mobileapi/Administratif/AjouterMission",
                    HttpVerbs.POST, null, model);
        }

        public async Task<RESTServiceResponse<DtoApiWsTransactionResponse>> PostEditMission(DtoApiModifierMissonRequest model)
        {
            return await RESTHelper.GetRequest<DtoApiWsTransactionResponse>(
                "https://services.portal.example/mobileapi/Administratif/ModifierMission",
                    HttpVerbs.POST, null, model);
        }

        /// <summary>
        /// Manager actions on a travel request go through their own endpoint and return the same
        /// transaction response type.
        /// </summary>
        public async Task<RESTServiceResponse<DtoApiWsTransactionResponse>> PostExecuteActionManager(DtoApiActionManager model)
        {
            return await RESTHelper.GetRequest<DtoApiWsTransactionResponse>(
                "https://services.portal.example/mobileapi/Administratif/ExecuteActionManagerDeplacement",
                    HttpVerbs.POST, null, model);
        }

        /// <summary>
        /// Weather data is requested through this same backend, with the coordinates carried in the
        /// model.
        /// </summary>
        public async Task<RESTServiceResponse<DtoApiMeteoResult>> GetWeatherByCoordinates(DtoMeteoRequest model)
        {
            return await RESTHelper.GetRequest<DtoApiMeteoResult>(
                "https://services.portal.example/mobileapi/Administratif/MeteoParCoordonnees",
                    HttpVerbs.POST, null, model);
        }

        /// <summary>
        /// Attachment deletion also returns DtoApiWsTransactionResponse, so callers read its
        /// outcome the same way as for mission updates.
        /// </summary>
        public async Task<RESTServiceResponse<DtoApiWsTransactionResponse>> PostDeletePJ(DtoFileDeleteRequest model)
        {
            return await RESTHelper.GetRequest<DtoApiWsTransactionResponse>(
                "https://services.portal.example/mobileapi/Administratif/SupprimerPJ",
                    HttpVerbs.POST, null, model);
        }
    }
}
