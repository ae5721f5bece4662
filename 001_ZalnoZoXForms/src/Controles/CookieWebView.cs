/*
 * Declares a WebView whose Navigating and Navigated events carry a URL and, after navigation, a
 * cookie collection. Anyone holding the view can raise them through the public On methods.
 */
using System;
using System.Net;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Controles
{
    public class CookieNavigationEventArgs : EventArgs
    {
        public string Url { get; set; }
    }

    public class CookieNavigatedEventArgs : EventArgs
    {
        public string Url { get; set; }
        public CookieCollection Cookies { get; set; }
    }

    /// <summary>
    /// WebView whose platform renderer reports each navigation with the page's cookies.
    /// </summary>
    public class CookieWebView : WebView
    {
        /// <summary>
        /// Because these events hide the base ones with new, handlers attached through a plain
        /// WebView reference subscribe to the base events instead.
        /// </summary>
        public new event EventHandler<CookieNavigationEventArgs> Navigating;
        public new event EventHandler<CookieNavigatedEventArgs> Navigated;

        public void OnNavigating(CookieNavigationEventArgs args) => Navigating?.Invoke(this, args);

        public void OnNavigated(CookieNavigatedEventArgs args) => Navigated?.Invoke(this, args);
    }
}
