/*
 * All HTTP traffic runs through one shared HttpClient. NewRequest rebases the url on
 * Settings.ApiServer and adds the bearer token, the session cookie and any extra headers.
 * SendAsync turns any exception into a failed result instead of throwing. GetRequest reads the
 * JSON envelope RESTServiceResponse, the text methods return the raw body and throw on a failed
 * status, and the token methods return a LoginResultModel even on failure.
 */
using ZalnoZo.XForms.Helpers;
using ZalnoZo.XForms.httpREST.enums;
using ZalnoZo.XForms.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace ZalnoZo.XForms.httpREST
{
    public static class RESTHelper
    {
        /// <summary>
        /// Cookie handling is off, so the handler keeps no cookies of its own and the session
        /// cookie is only the header NewRequest writes.
        /// </summary>
        private static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseCookies = false });

        /// <summary>
        /// When a server is set and url is absolute, only url's path and query are kept:
        /// "/api/list?id=3" becomes the server value, with trailing slashes removed, followed by
        /// "/api/list?id=3". A relative url or an empty server leaves url unchanged.
        /// </summary>
        public static string ResolveUrl(string url)
        {
            var server = Settings.ApiServer;
            if (string.IsNullOrEmpty(server) || !Uri.TryCreate(url, UriKind.Absolute, out var uri))
                return url;
            return server.TrimEnd('/') + uri.PathAndQuery;
        }

        public static async Task<RESTServiceResponse<T>> GetRequest<T>(string url, HttpVerbs verb, Dictionary<string, string> headers = null, object postParams = null, string contentType = "application/json", string strParams = "")
        {
            // strParams is joined with a slash, so a url ending in "items" with strParams "5"
            // gives "items/5".
            if (!string.IsNullOrEmpty(strParams))
                url += "/" + strParams;
            HttpContent content = null;
            // The body is serialized as JSON and labelled with the given content type, whatever
            // the verb.
            if (postParams != null)
                content = new StringContent(JsonConvert.SerializeObject(postParams), Encoding.UTF8, contentType);
            var (ok, body, error) = await SendTextAsync(url, verb, headers, content);
            // A null body only comes from a transport exception caught in SendAsync.
            if (body == null)
                return new RESTServiceResponse<T> { success = false, message = error };
            try
            {
                // A body that deserializes to null, such as the JSON literal null, gives an empty
                // envelope whose success is false.
                var result = JsonConvert.DeserializeObject<RESTServiceResponse<T>>(body) ?? new RESTServiceResponse<T>();
                // Success needs both the server's flag and a 2xx status. A JSON error body on a
                // failed status is still read for its message.
                result.success = result.success && ok;
                if (!result.success && string.IsNullOrEmpty(result.message))
                    result.message = error ?? "Réponse invalide du serveur.";
                return result;
            }
            catch (Exception ex)
            {
                // When T is string and the status succeeded, a body that is not JSON still counts
                // as the data, so plain-text answers come through.
                if (ok && typeof(T) == typeof(string))
                    return new RESTServiceResponse<T> { success = true, data = (T)(object)body };
                return new RESTServiceResponse<T> { success = false, message = error ?? ex.Message };
            }
        }

        public static async Task<string> GetRequestJson(string url, HttpVerbs verb)
        {
            return await GetRequestTextHtml(url, verb, "application/json");
        }

        public static async Task<string> GetRequestTextHtml(string url, HttpVerbs verb, string contentType = "text/html")
        {
            // contentType only sets the Accept header; the request has no body.
            var (ok, body, error) = await SendTextAsync(url, verb, new Dictionary<string, string> { { "Accept", contentType } }, null);
            if (!ok)
                throw new HttpRequestException(error);
            return body;
        }

        public static Task<LoginResultModel> POSTLoginResultModel(string username, string password, string baseURL)
        {
            return PostToken(baseURL, new Dictionary<string, string> { { "grant_type", "password" }, { "username", username }, { "password", password } });
        }

        public static Task<LoginResultModel> POSTVallSMSResultModel(string codeSMS, string refresh_token, string refresh_step, string baseURL)
        {
            return PostToken(baseURL, new Dictionary<string, string> { { "grant_type", "refresh_token" }, { "refresh_token", refresh_token }, { "refresh_step", refresh_step }, { "codeSMS", codeSMS } });
        }

        public static Task<RESTServiceResponse<bool?>> SendSMSResultModel()
        {
            return GetRequest<bool?>(AppUrls.SendSMSForChangePassword, HttpVerbs.POST);
        }

        public static Task<RESTServiceResponse<bool?>> POSTChangePassword(DtoMobileChangePawordUserNonAD dto)
        {
            return GetRequest<bool?>(AppUrls.ChangeUserPassword, HttpVerbs.POST, null, dto);
        }

        /// <summary>
        /// Token endpoints answer OAuth-style: the model itself, with error/error_description on a refusal.
        /// A transport or parse failure comes back as a model whose error holds the message.
        /// </summary>
        private static async Task<LoginResultModel> PostToken(string url, Dictionary<string, string> form)
        {
            var (ok, body, error) = await SendTextAsync(url, HttpVerbs.POST, null, new FormUrlEncodedContent(form));
            try
            {
                // The body is parsed whatever the status, so an OAuth refusal still yields its
                // error fields.
                var result = body == null ? null : JsonConvert.DeserializeObject<LoginResultModel>(body);
                if (result != null)
                    return result;
            }
            catch (Exception ex)
            {
                error = error ?? ex.Message;
            }
            return new LoginResultModel { error = error ?? "Réponse invalide du serveur." };
        }

        internal static async Task<(bool ok, byte[] bytes, string error)> SendAsync(string url, HttpVerbs verb, Dictionary<string, string> headers, HttpContent content)
        {
            try
            {
                using (var response = await client.SendAsync(NewRequest(url, verb, headers, content)))
                {
                    var bytes = await response.Content.ReadAsByteArrayAsync();
                    // The body is read for every status. A failure's message reads like "Erreur
                    // 404 : Not Found".
                    return (response.IsSuccessStatusCode, bytes, response.IsSuccessStatusCode ? null : $"Erreur {(int)response.StatusCode} : {response.ReasonPhrase}");
                }
            }
            catch (Exception ex)
            {
                return (false, null, ex.Message);
            }
        }

        private static async Task<(bool ok, string body, string error)> SendTextAsync(string url, HttpVerbs verb, Dictionary<string, string> headers, HttpContent content)
        {
            var (ok, bytes, error) = await SendAsync(url, verb, headers, content);
            return (ok, bytes == null ? null : Encoding.UTF8.GetString(bytes), error);
        }

        private static HttpRequestMessage NewRequest(string url, HttpVerbs verb, Dictionary<string, string> headers, HttpContent content)
        {
            // Any verb other than GET is sent as POST.
            var request = new HttpRequestMessage(verb == HttpVerbs.GET ? HttpMethod.Get : HttpMethod.Post, ResolveUrl(url)) { Content = content };
            if (!string.IsNullOrEmpty(Settings.auth))
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", Settings.auth);
            if (!string.IsNullOrEmpty(Settings.MRHSession))
                request.Headers.Add("Cookie", Constant.MRHSession + "=" + Settings.MRHSession);
            // TryAddWithoutValidation rejects content header names such as Content-Type on a
            // request, so those are dropped. The body's type comes from its HttpContent instead.
            foreach (var header in headers ?? new Dictionary<string, string>())
                request.Headers.TryAddWithoutValidation(header.Key, header.Value);
            return request;
        }
    }
}
