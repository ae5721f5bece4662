/*
 * Makes WebClient requests share the cookie container in App.MRHSessionCookies, so cookies
 * received by one request are sent on later ones.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;

namespace ZalnoZo.XForms
{
    public class CookieWebClient : WebClient
    {
        public CookieWebClient() : base() { }
        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(address);
            var httpRequest = request as HttpWebRequest;
            // Non-HTTP requests, such as file URIs, get no cookies.
            if (httpRequest != null)
            {
                httpRequest.CookieContainer = App.MRHSessionCookies;
            }
            return request;
        }
    }
}
