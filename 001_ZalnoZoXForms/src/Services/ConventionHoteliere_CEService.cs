using System;
using System.Net.Http;
using System.Threading.Tasks;
using ZalnoZo.XForms.httpREST;
using ZalnoZo.XForms.Models;
using Newtonsoft.Json;
using Xamarin.Forms;
using ZalnoZo.XForms.httpREST.enums;
using Newtonsoft.Json.Linq;
using ZalnoZo.XForms.Helpers;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;

namespace ZalnoZo.XForms.Services
{
    /// <summary>
    /// Client calls for hotel-agreement bookings. Every method follows one pattern: show the
    /// loading indicator, call the endpoint, and return the payload only when success is true and
    /// data is non-null. Otherwise it shows the server message and returns null. Exceptions are
    /// shown with their message and also yield null, so callers must treat null as failure.
    /// </summary>
    public class ConventionHoteliere_CEService
    {
        
        public async Task<DtoMobileConsultationCatalogueOutput> GetConventionHoteliere()
        {
            try
            {
                // The finally block below hides this indicator on every exit path, including a
                // thrown exception.
                AppsHelper.LoadingShow();
                var data = new DtoMobileConsultationCatalogueOutput();
                var model = new DtoMobileConsultationCatalogueInput();

                model.dateEntree = DateTime.Now;
                 
                const string httpRequest = "https://services.portal.example/mobileapi/ConventionHoteliere/Catalogue";

                var result = await RESTHelper.GetRequest<DtoMobileConsultationCatalogueOutput>(httpRequest, HttpVerbs.POST);
                if (result.success == true && result.data != null)
                {
                    
                    // A null Catalogue makes ToList throw here. The catch then shows the message
                    // and the method returns null.
                    result.data.Catalogue = result.data.Catalogue.ToList();
                    return result.data;
                }
                else
                {
                    AppsHelper.Snack(result.message);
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

        public async Task<List<DtoMobileHistoriqueReservation>> GetHistoriqueReservation()
        {
            try
            {
                AppsHelper.LoadingShow();
                var data = new List<DtoMobileHistoriqueReservation>();

                const string httpRequest = "https://services.portal.example/mobileapi/ConventionHoteliere/HistoriqueReservation";

                var result = await RESTHelper.GetRequest<List<DtoMobileHistoriqueReservation>>(httpRequest, HttpVerbs.GET);
                if (result.success == true && result.data != null)
                {
                    // Bookings whose StatutActuel is exactly "Brouillon" are dropped. The
                    // comparison is case-sensitive, and entries with a null status are kept. An
                    // empty server list yields an empty list, not null.
                    return result.data.Where(x => x.StatutActuel != "Brouillon").ToList();

                }
                else
                {
                    AppsHelper.Snack(result.message);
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

        public async Task<DtoMobileConsulterDemandeOutput> GetReservationDetails(int demande_id)
        {
            try
            {
                AppsHelper.LoadingShow();
                var data = new DtoMobileConsulterDemandeOutput();

                const string httpRequest = "https://services.portal.example/mobileapi/ConventionHoteliere/Details/";

                // The id is appended as the last path segment, so 42 gives ".../Details/42". It is
                // not range-checked here.
                var result = await RESTHelper.GetRequest<DtoMobileConsulterDemandeOutput>(httpRequest + demande_id.ToString(), HttpVerbs.GET);
                if (result.success == true && result.data != null)
                {
                    return result.data;

                }
                else
                {
                    AppsHelper.Snack(result.message);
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

        /// <summary>
        /// Accept, refuse and delete all send the id in the path with GET. They share the
        /// DtoMobileAnnulerDemandeOutput result type with cancellation.
        /// </summary>
        public async Task<DtoMobileAnnulerDemandeOutput> AccepterReservation(int demande_id)
        {
            try
            {
                AppsHelper.LoadingShow();
                var data = new DtoMobileAnnulerDemandeOutput();

                const string httpRequest = "https://services.portal.example/mobileapi/ConventionHoteliere/AccepterProposition/";

                var result = await RESTHelper.GetRequest<DtoMobileAnnulerDemandeOutput>(httpRequest + demande_id.ToString(), HttpVerbs.GET);
                if (result.success == true && result.data != null)
                {
                    return result.data;

                }
                else
                {
                    AppsHelper.Snack(result.message);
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

        public async Task<DtoMobileAnnulerDemandeOutput> RefuserReservation(int demande_id)
        {
            try
            {
                AppsHelper.LoadingShow();
                var data = new DtoMobileAnnulerDemandeOutput();

                const string httpRequest = "https://services.portal.example/mobileapi/ConventionHoteliere/RefuserProposition/";

                var result = await RESTHelper.GetRequest<DtoMobileAnnulerDemandeOutput>(httpRequest + demande_id.ToString(), HttpVerbs.GET);
                if (result.success == true && result.data != null)
                {
                    return result.data;

                }
                else
                {
                    AppsHelper.Snack(result.message);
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

        /// <summary>
        /// Unlike the id-based calls, cancellation posts the whole postParam as the request body.
        /// </summary>
        public async Task<DtoMobileAnnulerDemandeOutput> AnnulerReservation(DtoMobileAnnulerDemandeInput postParam)
        {
            try
            {
                AppsHelper.LoadingShow();
                var data = new DtoMobileAnnulerDemandeOutput();

                const string httpRequest = "https://services.portal.example/mobileapi/ConventionHoteliere/Annuler";

                var result = await RESTHelper.GetRequest<DtoMobileAnnulerDemandeOutput>(httpRequest, HttpVerbs.POST,null,postParam);
                if (result.success == true && result.data != null)
                {
                    return result.data;

                }
                else
                {
                    AppsHelper.Snack(result.message);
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

        public async Task<DtoMobileAnnulerDemandeOutput> SupprimerReservation(int demande_id)
        {
            try
            {
                AppsHelper.LoadingShow();
                var data = new DtoMobileAnnulerDemandeOutput();

                const string httpRequest = "https://services.portal.example/mobileapi/ConventionHoteliere/Supprimer/";

                var result = await RESTHelper.GetRequest<DtoMobileAnnulerDemandeOutput>(httpRequest + demande_id.ToString(), HttpVerbs.GET);
                if (result.success == true && result.data != null)
                {
                    return result.data;

                }
                else
                {
                    AppsHelper.Snack(result.message);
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
    }
}
