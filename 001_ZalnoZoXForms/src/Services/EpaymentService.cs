/*
 * Wraps the portal API's online-payment endpoints for the mobile app: starting a gateway payment,
 * listing the user's payments and requests, cancelling, adding and paying, and loading the detail
 * of a line or a request. Every method shows the loading indicator and awaits RESTHelper. All but
 * InitierEPayment return the typed data only when the response reports success with non-null data.
 * On a failed response or an exception, the message is shown in a snack and the method returns
 * null, so callers can read null as a failure already shown to the user. The class keeps no state
 * between calls.
 */
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.httpREST;
using ZalnoZo.XForms.httpREST.enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ZalnoZo.XForms.Services
{
    /// <summary>
    /// Holds no fields, so each call is independent of earlier ones.
    /// </summary>
    public class EpaymentService
    {
        //https://testpayment.cmi.co.ma/fim/est3Dgate
        public async Task<string> InitierEPayment(string postParam)
        {
            try
            {

                AppsHelper.LoadingShow();
                var objData = await RESTHelper.GetRequest<String>(
                    "https://testpayment.cmi.co.ma/fim/est3Dgate", HttpVerbs.POST,
                    null, postParam);
                return objData.data;
            }
            catch (Exception ex)
            {
                // The exception object is passed to Snack along with its message, and null tells
                // the caller the payment could not be started.
                AppsHelper.Snack(ex.Message, 5000, ex);
                return null;
            }
            finally
            {
                // Runs on every exit, including the return inside catch, so the indicator is
                // hidden whether the request succeeded or threw.
                AppsHelper.LoadingHide();

            }
        }

        /// <summary>
        /// Fetches the user's online payment lines and returns them newest first by
        /// DateDebutDemandeEstivage.
        /// </summary>
        public async Task<List<DtoLignePaiementEnligneMobile>> GetListMesPaiementEnLigne()
        {
            try
            {

                AppsHelper.LoadingShow();
                List<DtoLignePaiementEnligneMobile> objData = new List<DtoLignePaiementEnligneMobile>();
                var resultat = await RESTHelper.GetRequest<List<DtoLignePaiementEnligneMobile>>("https://portal-api.example/mobileapi/Epaiement/MesPaiments",
                    HttpVerbs.GET);
                // A successful response with an empty list returns an empty list, not null; null
                // is kept for failures.
                if (resultat.success && resultat.data != null)
                {
                    // OrderByDescending is a stable sort, so lines sharing the same date keep the
                    // order the server sent them in.
                    return resultat.data.OrderByDescending(d => d.DateDebutDemandeEstivage).ToList();
                }
                // Reached when success is false or data is null; the server's message is shown
                // before returning null.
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
        /// Same flow as the payment list, for the user's payment requests, sorted newest first by
        /// DateDemande.
        /// </summary>
        public async Task<List<DtoDemandePaiementEnLigneMobileInitEdit>> GetListDemandePaiementEnLigne()
        {
            try
            {

                AppsHelper.LoadingShow();
                List<DtoDemandePaiementEnLigneMobileInitEdit> objData = new List<DtoDemandePaiementEnLigneMobileInitEdit>();
                var resultat = await RESTHelper.GetRequest<List<DtoDemandePaiementEnLigneMobileInitEdit>>("https://portal-api.example/mobileapi/Epaiement/MesDemandes",
                    HttpVerbs.GET);
                if (resultat.success && resultat.data != null)
                {
                    return resultat.data.OrderByDescending(d => d.DateDemande).ToList();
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
        /// Posts the cancellation input and returns the server's output, or null after showing the
        /// message.
        /// </summary>
        public async Task<DtoMobileAnnulerDemandePaiemenOutput> CancelPayement(DtoMobileAnnulerDemandeInput postParam)
        {
            try
            {

                AppsHelper.LoadingShow();
                DtoMobileAnnulerDemandePaiemenOutput objData = new DtoMobileAnnulerDemandePaiemenOutput();
                var result = await RESTHelper.GetRequest<DtoMobileAnnulerDemandePaiemenOutput>(
                    "https://portal-api.example/mobileapi/Epaiement/Annuler", HttpVerbs.POST,
                    null, postParam);
                if (result.success && result.data != null)
                    return result.data;
                AppsHelper.Snack(result.message, 5000);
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
        /// Hides the loading indicator itself before each return instead of in a finally block, so
        /// any new exit path added here must call LoadingHide as well.
        /// </summary>
        public async Task<DtoMobilePayerOutput> AddPayement(DtoMobilePayerInput postParam)
        {
            try
            {

                AppsHelper.LoadingShow();
                DtoMobilePayerOutput objData = new DtoMobilePayerOutput();
                var result = await RESTHelper.GetRequest<DtoMobilePayerOutput>(
                   "https://portal-api.example/mobileapi/Epaiement/AjouterPaiement", HttpVerbs.POST,
                    null, postParam);
                if (result.success && result.data != null)
                {
                    AppsHelper.LoadingHide();
                    return result.data;
                }
                AppsHelper.Snack(result.message, 5000);
                AppsHelper.LoadingHide();
                return null;
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
                AppsHelper.LoadingHide();
                return null;
            }

        }

        /// <summary>
        /// Same request shape as AddPayement, posting a DtoMobilePayerCMIInput to the PayerCMI
        /// endpoint and returning the same output type, with the indicator hidden in finally.
        /// </summary>
        public async Task<DtoMobilePayerOutput> PayementCMI(DtoMobilePayerCMIInput postParam)
        {
            try
            {

                AppsHelper.LoadingShow();
                DtoMobilePayerOutput objData = new DtoMobilePayerOutput();
                var result = await RESTHelper.GetRequest<DtoMobilePayerOutput>(
                    "https://portal-api.example/mobileapi/Epaiement/PayerCMI", HttpVerbs.POST,
                    null, postParam);
                if (result.success && result.data != null)
                    return result.data;
                AppsHelper.Snack(result.message, 5000);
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
        /// Fetches one payment line by its id. The id goes in as the last GetRequest argument,
        /// after a null body and the JSON content type, because this GET sends no body.
        /// </summary>
        public async Task<DtoLignePaiementEnligneMobile> GetDetailPayement(string idPayement)
        {
            try
            {

                AppsHelper.LoadingShow();
                DtoLignePaiementEnligneMobile objData = new DtoLignePaiementEnligneMobile();
                string strParam = idPayement;
                var result = await RESTHelper.GetRequest<DtoLignePaiementEnligneMobile>("https://portal-api.example/mobileapi/Epaiement/DetailsLigne",
                    HttpVerbs.GET, null, null, "application/json", strParam);
                if (result.success && result.data != null)
                    return result.data;
                AppsHelper.Snack(result.message, 5000);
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
        /// Loads one payment request's detail from the InitEditDemande endpoint, passing the id the
        /// same way as GetDetailPayement.
        /// </summary>
        public async Task<DtoDemandePaiementEnLigneMobileDetail> GetDetailDemande(string idPayement)
        {
            try
            {
                AppsHelper.LoadingShow();
                DtoDemandePaiementEnLigneMobileDetail objData = new DtoDemandePaiementEnLigneMobileDetail();
                string strParam = idPayement;
                var result = await RESTHelper.GetRequest<DtoDemandePaiementEnLigneMobileDetail>("https://portal-api.example/mobileapi/Epaiement/InitEditDemande",
                    HttpVerbs.GET, null, null, "application/json", strParam);
                if (result.success && result.data != null)
                    return result.data;
                AppsHelper.Snack(result.message, 5000);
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
