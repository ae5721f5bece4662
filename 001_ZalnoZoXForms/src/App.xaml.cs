/*
 * Sets up the Xamarin.Forms application and holds state shared across the whole process as static
 * members. Session data such as the profile, API URLs, authorized services and user info is saved
 * as JSON strings in Settings. Each property deserializes its string lazily under its own lock,
 * and most keep the result in a private field. The IsLogout flag makes the profile and service
 * getters reread Settings instead of returning their cached value. The constructor opens the login
 * page, and OnStart turns on App Center analytics and crash reporting.
 */
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.Helpers;
using ZalnoZo.XForms.Views.Login;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net;
using Xamarin.Forms;

namespace ZalnoZo.XForms
{
    public partial class App : Application
    {
        #region Public
        public static string UrlContent;
        public static bool IsShopShow = true;
        /// <summary>
        /// When true, ServiceParProfil and AuthorizedWsServices ignore their caches and reload from
        /// Settings.
        /// </summary>
        public static bool IsLogout = false;
        public static bool IsAppLock = true;
        public static bool IsShakeActionRunning = false;
        public static double StandardPageHeight;
        public static double StandardPageWidth;
        public static bool isLoginAnimationDone = false;
        public static bool CanLoadMoreDemande = true;

        #endregion

        #region Private
        #endregion

        #region Properties

        /// <summary>
        /// Each cached value has its own lock object, so reading one property never waits on
        /// another.
        /// </summary>
        private static readonly object lockerServiceParProfil = new object();
        private static readonly object lockerApiUrls = new object();
        private static readonly object lockerWs = new object();
        private static readonly object lockerUserInfo = new object();
        private static readonly object _lockerMRHSessionCookies = new object();
        /// <summary>
        /// These caches are filled from the JSON in Settings by the matching property getters.
        /// </summary>
        private static DtoApiProfile _serviceParProfil;
        private static DtoApiUrls _apiUrls;
        private static List<DtoApiProfile> _authorizedWsServices;
        private static DtoApiUserInfo _userInfo;
        private static CookieContainer _mrhSessionCookies;

        #endregion

        #region Ctor
        public App()
        {
            InitializeComponent();
            // Wrapping the login page in a NavigationPage lets later pages be pushed onto a
            // navigation stack.
            MainPage = new NavigationPage(new LoginF5Page());
        }
        #endregion

        #region Functions
        #region Public

        #endregion

        #region Private
        #endregion
        #region Proprites
        /// <summary>
        /// Returns the cached profile unless IsLogout is set. Otherwise it deserializes
        /// Settings.ServiceParProfil and caches the result. If that setting is empty, it returns
        /// null but leaves the old value in the field.
        /// </summary>
        public static DtoApiProfile ServiceParProfil
        {
            get
            {
                lock (lockerServiceParProfil)
                {
                    if (_serviceParProfil != null && !IsLogout)
                        return _serviceParProfil;
                    else if (!string.IsNullOrEmpty(Settings.ServiceParProfil))
                        return _serviceParProfil = JsonConvert.DeserializeObject<DtoApiProfile>(Settings.ServiceParProfil);
                    else
                        return null;
                }
            }
            set
            {
                lock (lockerServiceParProfil)
                    _serviceParProfil = value;
            }
        }
        /// <summary>
        /// This getter does not check IsLogout, so once loaded the URLs stay cached until the
        /// setter replaces them. Setting null makes the next read fall back to Settings.
        /// </summary>
        public static DtoApiUrls ApiUrls
        {
            get
            {
                lock (lockerApiUrls)
                {
                    if (_apiUrls != null)
                        return _apiUrls;
                    else if (!string.IsNullOrEmpty(Settings.ApiUrls))
                        return _apiUrls = JsonConvert.DeserializeObject<DtoApiUrls>(Settings.ApiUrls);
                    else
                        return null;
                }
            }
            set
            {
                lock (lockerApiUrls)
                    _apiUrls = value;
            }
        }
        public static List<DtoApiProfile> AuthorizedWsServices
        {
            get
            {
                lock (lockerWs)
                {
                    // As for ServiceParProfil, IsLogout forces a reload from Settings. When nothing
                    // is saved, it returns null and clears this cache too.
                    if (_authorizedWsServices != null && !IsLogout)
                        return _authorizedWsServices;
                    else if (!string.IsNullOrEmpty(Settings.AuthorizedWsServices))
                        return _authorizedWsServices = JsonConvert.DeserializeObject<List<DtoApiProfile>>(Settings.AuthorizedWsServices);
                    else
                        return _authorizedWsServices = null;
                }
            }
            set
            {
                lock (lockerWs)
                    _authorizedWsServices = value;
            }
        }
        /// <summary>
        /// Reads Settings.UserInfo on every call rather than returning the cached field. Malformed
        /// JSON is reported in a snackbar for 5000 ms and the saved string is cleared, so later
        /// reads return null without throwing again.
        /// </summary>
        public static DtoApiUserInfo UserInfo
        {
            get
            {
                lock (lockerUserInfo)
                {
                    try
                    {
                        if (!string.IsNullOrEmpty(Settings.UserInfo))
                            return _userInfo = JsonConvert.DeserializeObject<DtoApiUserInfo>(Settings.UserInfo);
                        else
                            return null;
                    }
                    catch (System.Exception ex)
                    {
                        AppsHelper.Snack(ex.Message, 5000, ex);
                        Settings.UserInfo = string.Empty;
                        return null;
                    }
                }
            }
            set
            {
                lock (lockerUserInfo)
                    _userInfo = value;
            }
        }
        /// <summary>
        /// Each read builds a new container with a single MRHSession cookie, taken from
        /// Settings.MRHSession with path "/" and scoped to the API domain. A container passed to
        /// the setter is replaced on the next read.
        /// </summary>
        public static CookieContainer MRHSessionCookies
        {
            get
            {
                lock (_lockerMRHSessionCookies)
                {
                    _mrhSessionCookies = new CookieContainer();
                    _mrhSessionCookies.Add(new Cookie("MRHSession", Settings.MRHSession, "/", ".mobileapi.example"));
                    return _mrhSessionCookies;
                }
            }

            set
            {
                lock (_lockerMRHSessionCookies)
                    _mrhSessionCookies = value;
            }
        }

        #endregion

       

        #endregion

        #region Event
        #endregion

        #region EventHandler
        #endregion

        #region Control Event
        #endregion

        #region Life Cycle Overriden
        /// <summary>
        /// Starts App Center with the Analytics and Crashes services once the app launches.
        /// </summary>
        protected override void OnStart()
        {
            AppCenter.Start("ios=" + ";android=",
            typeof(Analytics), typeof(Crashes));
        }

        protected override void OnSleep()
        {
        }


        protected override void OnResume()
        {
        }

        #endregion
    }
}
