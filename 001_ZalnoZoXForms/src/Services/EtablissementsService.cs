/*
 * Loads the list of health establishments as raw JSON through RESTHelper.GetRequestJson and
 * deserializes it with Newtonsoft into DtoMobileEtablissementSante objects. The loading indicator
 * stays up for the whole call, and exceptions are reported in a snack.
 */
using ZalnoZo.XForms;
using ZalnoZo.XForms.httpREST;
using ZalnoZo.XForms.httpREST.enums;
using ZalnoZo.XForms.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZalnoZo.XForms.Services
{
    public  class EtablissementsService
    {
        public async Task<List<DtoMobileEtablissementSante>> GetEtablissements()
        {
            try
            {
                AppsHelper.LoadingShow();
                List<DtoMobileEtablissementSante> objData = new List<DtoMobileEtablissementSante>();
                
                var json = await RESTHelper.GetRequestJson(
                "https://portal-api.example/EtablissementSante/getEtablissements",
                HttpVerbs.GET);
                // This response has no success flag to check. A JSON null body deserializes to
                // null, which is returned without any message. Malformed JSON makes
                // DeserializeObject throw, and the catch reports it.
                objData =Newtonsoft.Json.JsonConvert.DeserializeObject<List<DtoMobileEtablissementSante>>(json);
                if (objData!=null)
                {
                    return objData;
                }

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
