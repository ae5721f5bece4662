/*
 * Posts the manager's absence filter to the administrative API and returns the absences newest
 * first. On failure it returns null after showing the server's or the exception's message in a
 * snack, and the loading indicator stays up for the whole call.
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
    public  class ManagerService
    {
        public async Task<List<DtoApiAbsencesListe>> GetListeAbsencesManager(DemandeAbsenceManagerInput postParams)
        {
            try
            {
                AppsHelper.LoadingShow();
                List<DtoApiAbsencesListe> objData = new List<DtoApiAbsencesListe>();
               
                var resultat = await RESTHelper.GetRequest<List<DtoApiAbsencesListe>>
                   ("https://portal-api.example/mobileapi/Administratif/ListeAbsencesManager",
                    HttpVerbs.POST, null, postParams);
                if ((resultat.success) && (resultat.data != null))
                {
                    // Sorting uses DateInformation.Date, the day only. Two absences on the same
                    // day at 09:00 and 17:00 therefore tie and, since the sort is stable, keep the
                    // server's order.
                    return resultat.data.OrderByDescending(d => d.DateInformation.Date).ToList(); 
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
