// Stands in for the phone's web view renderer: a small browser (HttpClient, cookies, redirects, forms) behind each Xamarin.Forms WebView.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;
using ZalnoZo.XForms.Controles;

namespace ZalnoZo.Phone
{
    /// <summary>
    /// Loads each WebView's Source with HttpClient, following redirects and keeping cookies in the
    /// view's container, then keeps the page as plain text plus the inputs of its first form. No
    /// page is drawn and no script runs, as they would in the phone's web view.
    /// </summary>
    static class Html
    {
        const RegexOptions O = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        public static string Text(string html)
        {
            if (string.IsNullOrEmpty(html)) return html;
            var s = Regex.Replace(html, @"<(script|style|head|title)\b.*?</\1\s*>|<!--.*?-->", "", O);
            s = Regex.Replace(s, @"<br\s*/?>|</?(p|div|h\d|li|tr|form|table|ul|ol|section|header|footer|pre)\b[^>]*>", "\n", O);
            s = WebUtility.HtmlDecode(Regex.Replace(s, "<[^>]*>", " ", O));
            return string.Join("\n", s.Split('\n').Select(l => Regex.Replace(l, @"[ \t\r\u00a0]+", " ").Trim()).Where(l => l != ""));
        }
        public static Dictionary<string, string> Attrs(string s) =>
            Regex.Matches(s, @"([\w-]+)(?:\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>""']+)))?", O)
                .GroupBy(m => m.Groups[1].Value.ToLowerInvariant()).ToDictionary(g => g.Key, g => WebUtility.HtmlDecode(g.First().Groups[2].Value + g.First().Groups[3].Value + g.First().Groups[4].Value));
    }

    public class WebField
    {
        public string Kind, Name, Id, Value, Label;
        public string Key => Name ?? Id;
    }

    public class Browser
    {
        static readonly HttpClient http = new(new HttpClientHandler { AllowAutoRedirect = false, UseCookies = false });
        static readonly ConditionalWeakTable<WebView, Browser> all = new();
        public readonly WebView View;
        public string Url, Body, Text;
        public List<WebField> Fields = new();
        string action, method;
        CancellationTokenSource cts;

        public static Browser For(WebView view) => all.GetValue(view, v => new Browser(v));

        Browser(WebView view)
        {
            View = view;
            // A CookieWebView starts from the app's session cookie (saved in the settings), as a phone's web view store lasts across starts.
            view.Cookies ??= view is CookieWebView ? ZalnoZo.XForms.App.MRHSessionCookies : new CookieContainer();
            view.EvaluateJavaScriptRequested += Eval;
            view.PropertyChanged += (s, e) => { if (e.PropertyName == WebView.SourceProperty.PropertyName) Load(); };
            Load();
        }

        void Load()
        {
            if (View.Source is UrlWebViewSource u && !string.IsNullOrEmpty(u.Url)) _ = Go(u.Url, null);
            else if (View.Source is HtmlWebViewSource h) { Show(h.BaseUrl ?? "about:blank", h.Html, "text/html"); Navigated(); }
        }

        public async Task Go(string url, HttpContent post)
        {
            cts?.Cancel();
            var c = cts = new CancellationTokenSource();
            string body, type = "text/html";
            try
            {
                for (int hop = 0; ; hop++)
                {
                    if (!Navigating(url)) return;
                    var req = new HttpRequestMessage(post == null ? HttpMethod.Get : HttpMethod.Post, ZalnoZo.XForms.httpREST.RESTHelper.ResolveUrl(url)) { Content = post };
                    var cookies = View.Cookies.GetCookieHeader(new Uri(url));
                    if (cookies != "") req.Headers.Add("Cookie", cookies);
                    var res = await http.SendAsync(req, c.Token);
                    if (res.Headers.TryGetValues("Set-Cookie", out var set))
                        foreach (var h in set) SetCookie(url, h);
                    if ((int)res.StatusCode is >= 300 and < 400 && res.Headers.Location != null && hop < 20)
                    {
                        var to = res.Headers.Location.IsAbsoluteUri ? res.Headers.Location : new Uri(req.RequestUri, res.Headers.Location);
                        url = to.Authority == req.RequestUri.Authority ? new Uri(new Uri(url), to.PathAndQuery + to.Fragment).ToString() : to.ToString();
                        post = null;
                        continue;
                    }
                    body = await res.Content.ReadAsStringAsync(c.Token);
                    type = res.Content.Headers.ContentType?.MediaType ?? type;
                    break;
                }
            }
            catch (OperationCanceledException) when (c.IsCancellationRequested) { return; }
            catch (Exception) { body = "<html><body><h2>Page Web non disponible</h2><p>net::ERR_CONNECTION_REFUSED</p></body></html>"; }
            if (c != cts) return;
            Show(url, body, type);
            Navigated();
        }

        void SetCookie(string url, string header)
        {
            try { View.Cookies.SetCookies(new Uri(url), header); }
            catch (CookieException)
            {
                var nv = header.Split(';')[0].Split('=', 2);
                View.Cookies.Add(new Uri(url), new Cookie(nv[0].Trim(), nv.Length > 1 ? nv[1].Trim() : ""));
            }
        }

        bool Navigating(string url)
        {
            if (View is CookieWebView c) { c.OnNavigating(new CookieNavigationEventArgs { Url = url }); return true; }
            var args = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, View.Source, url);
            View.SendNavigating(args);
            return !args.Cancel;
        }

        /// <summary>
        /// Navigated reports Success even when Go has put up its error page after a failed request,
        /// where Xamarin.Forms would report a failed result.
        /// </summary>
        void Navigated()
        {
            if (View is CookieWebView c) c.OnNavigated(new CookieNavigatedEventArgs { Url = Url, Cookies = View.Cookies.GetCookies(new Uri(Url)) });
            else View.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, View.Source, Url, WebNavigationResult.Success));
        }

        void Show(string url, string body, string type)
        {
            Url = url; Body = body ?? ""; Fields = new();
            if (!type.Contains("html")) { Text = Body; return; }
            Text = Html.Text(Body);
            // Only the first form is read, and only its input tags, so select and textarea fields
            // never reach Fields.
            var form = Regex.Match(Body, @"<form\b([^>]*)>(.*?)</form>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            var fa = Html.Attrs(form.Groups[1].Value);
            action = fa.GetValueOrDefault("action"); method = fa.GetValueOrDefault("method") ?? "get";
            foreach (Match m in Regex.Matches(form.Groups[2].Value, @"<input\b([^>]*)>", RegexOptions.IgnoreCase))
            {
                var a = Html.Attrs(m.Groups[1].Value);
                Fields.Add(new WebField { Kind = a.GetValueOrDefault("type", "text").ToLowerInvariant(), Name = a.GetValueOrDefault("name"), Id = a.GetValueOrDefault("id"),
                    Value = a.GetValueOrDefault("value"), Label = a.GetValueOrDefault("placeholder") });
            }
        }

        public WebField Field(string key) => Fields.FirstOrDefault(f => f.Id == key) ?? Fields.FirstOrDefault(f => f.Name == key);

        public Task Submit(WebField button)
        {
            var pairs = Fields.Where(f => f.Name != null && f.Kind != "submit")
                .Select(f => new KeyValuePair<string, string>(f.Name, f.Value ?? "")).ToList();
            if (button?.Name != null) pairs.Add(new(button.Name, button.Value ?? ""));
            var target = new Uri(new Uri(Url), string.IsNullOrEmpty(action) ? Url : action).ToString();
            if (method.Equals("post", StringComparison.OrdinalIgnoreCase)) return Go(target, new FormUrlEncodedContent(pairs));
            return Go(target.Split('?')[0] + "?" + new FormUrlEncodedContent(pairs).ReadAsStringAsync().Result, null);
        }

        /// <summary>
        /// No JavaScript runs here. Only three kinds of script are recognised: setting an element's
        /// value by id, a submit() call, and reading innerText or textContent. Any other script
        /// gets "null", where a real web view would run it.
        /// </summary>
        Task<string> Eval(string script)
        {
            var set = Regex.Match(script, @"getElementById\(\s*['""]([^'""]+)['""]\s*\)\.value\s*=\s*(['""])(.*)\2\s*;?\s*$", RegexOptions.Singleline);
            string r = null;
            if (set.Success) { var f = Field(set.Groups[1].Value); if (f != null) r = f.Value = set.Groups[3].Value; }
            else if (Regex.IsMatch(script, @"\.submit\(\)")) { _ = Submit(null); r = ""; }
            else if (Regex.IsMatch(script, "innerText|textContent")) r = Text;
            return Task.FromResult(r == null ? "null" : JsonConvert.SerializeObject(r));
        }
    }
}
