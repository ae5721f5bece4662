/*
 * Fetches the social partnership list as raw JSON and deserializes it into DtoMobilePartenariat
 * objects. It first refuses to call the API when AppsHelper reports no connection.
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
    public  class PartenariatsService
    {
        public async Task<List<DtoMobilePartenariat>> GetPartenariats()
        {
            try
            {
                AppsHelper.LoadingShow();
                // The check runs after LoadingShow, but the early return sits inside try, so
                // finally still hides the indicator.
                if (AppsHelper.IsConnected() == false)
                {
                    AppsHelper.Snack("Vous n'êtes pas connéctés !", 5000);
                    return null;
                }
                List<DtoMobilePartenariat> objData = new List<DtoMobilePartenariat>();

                var json = await RESTHelper.GetRequestJson(
                    "https://portal-api.example/PartenariatSocial/getPartenariats",
                HttpVerbs.GET);
                // A JSON null body gives null, which is returned without a message; invalid JSON
                // throws and is reported by the catch.
                objData = Newtonsoft.Json.JsonConvert.DeserializeObject<List<DtoMobilePartenariat>>(json);
                if (objData != null)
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
