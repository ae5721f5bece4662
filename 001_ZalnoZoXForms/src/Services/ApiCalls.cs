/*
 * Static entry points for authentication: login, SMS code validation, SMS sending and password
 * change, each delegating to RESTHelper. Only the SMS validation adds logic of its own, a bounded
 * retry.
 */
using ZalnoZo.XForms.Helpers;
using ZalnoZo.XForms.httpREST;
using ZalnoZo.XForms.Models;
using System;
using System.Threading.Tasks;


namespace ZalnoZo.XForms.Services
{
    public static class ApiCalls
    {
        public static async Task<LoginResultModel> Login(string username, string password, string baseURL)
        {
            return await RESTHelper.POSTLoginResultModel(username, password, baseURL);

        }

        public static async Task<LoginResultModel> VAllSMS(string codeSMS, string refresh_token, string refresh_step, string baseURL)
        {
            var result = await RESTHelper.POSTVallSMSResultModel(codeSMS, refresh_token, refresh_step, baseURL);

            // While the result carries WsErrorMessageCode ATT_VAL_MACHINE, the refresh token it
            // returned is stored in Settings and validation is resent to a fixed token address
            // instead of baseURL, at most twice. Three replies in a row with that code mean three
            // calls, and the third reply is returned.
            for (int i = 0; i < 2; i++)
            {
                if (result == null || result.WsErrorMessageCode != "ATT_VAL_MACHINE")
                    break;
                Settings.RefreshToken = result.refresh_token;
                result = await RESTHelper.POSTVallSMSResultModel(codeSMS, result.refresh_token, refresh_step, "https://api.employee-portal.example/ADToken");
            }
            return result;
        }

        public static async Task<RESTServiceResponse<bool?>> SendSMS()
        {
            return await RESTHelper.SendSMSResultModel();
        }

        public static async Task<RESTServiceResponse<bool?>> ChangePassword(DtoMobileChangePawordUserNonAD dto)
        {
            return await RESTHelper.POSTChangePassword(dto);

        }
    }
}
