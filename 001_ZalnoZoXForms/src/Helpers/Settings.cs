/*
 * Each property uses its own name as the key of a string in the platform settings store. Reads
 * fall back to an empty string and writes turn null into an empty string, so callers never get
 * null. ClearSettings resets the session group only, so the device group, including click counts
 * and the server override, outlives it.
 */
using Plugin.Settings;

namespace ZalnoZo.XForms.Helpers
{
    /// <summary>
    /// Values kept on the device through Plugin.Settings; an unset value reads as an empty string.
    /// </summary>
    public static class Settings
    {
        #region Session
        /// <summary>
        /// The key is the property name, so renaming a property silently loses the value already
        /// stored under the old name.
        /// </summary>
        public static string auth { get => Get(nameof(auth)); set => Set(nameof(auth), value); }
        public static string RefreshToken { get => Get(nameof(RefreshToken)); set => Set(nameof(RefreshToken), value); }
        /// <summary>
        /// Dates, flags and JSON are all kept as strings; parsing is left to the callers.
        /// </summary>
        public static string TokenValidUntil { get => Get(nameof(TokenValidUntil)); set => Set(nameof(TokenValidUntil), value); }
        public static string Expires { get => Get(nameof(Expires)); set => Set(nameof(Expires), value); }
        public static string ValidSession { get => Get(nameof(ValidSession)); set => Set(nameof(ValidSession), value); }
        public static string WsErrorMessageCode { get => Get(nameof(WsErrorMessageCode)); set => Set(nameof(WsErrorMessageCode), value); }
        public static string ServiceParProfil { get => Get(nameof(ServiceParProfil)); set => Set(nameof(ServiceParProfil), value); }
        public static string UserInfo { get => Get(nameof(UserInfo)); set => Set(nameof(UserInfo), value); }
        public static string AuthorizedWsServices { get => Get(nameof(AuthorizedWsServices)); set => Set(nameof(AuthorizedWsServices), value); }
        public static string ApiUrls { get => Get(nameof(ApiUrls)); set => Set(nameof(ApiUrls), value); }
        public static string MRHSession { get => Get(nameof(MRHSession)); set => Set(nameof(MRHSession), value); }
        public static string Matricule { get => Get(nameof(Matricule)); set => Set(nameof(Matricule), value); }
        #endregion

        #region Device
        // Kept through a logout: the same user finds the frequently used apps again.
        public static string userName { get => Get(nameof(userName)); set => Set(nameof(userName), value); }
        /// <summary>
        /// A JSON object mapping app names to click counts, written by AppsHelper.NewAppClicked and
        /// read back by AppsHelper; an empty string means no clicks yet.
        /// </summary>
        public static string ClickedAppsList { get => Get(nameof(ClickedAppsList)); set => Set(nameof(ClickedAppsList), value); }
        public static string DeviceWidth { get => Get(nameof(DeviceWidth)); set => Set(nameof(DeviceWidth), value); }
        public static string DeviceHeight { get => Get(nameof(DeviceHeight)); set => Set(nameof(DeviceHeight), value); }
        // Server that stands for every host the app names (scheme://host:port), empty = URLs as written.
        public static string ApiServer { get => Get(nameof(ApiServer)); set => Set(nameof(ApiServer), value); }
        #endregion

        public static void ClearSettings()
        {
            // This list must name every session property, because any property left out survives
            // the reset. userName, ClickedAppsList, DeviceWidth, DeviceHeight and ApiServer are
            // not in it, so they keep their values.
            foreach (var key in new[] { nameof(auth), nameof(RefreshToken), nameof(TokenValidUntil), nameof(Expires), nameof(ValidSession), nameof(WsErrorMessageCode),
                nameof(ServiceParProfil), nameof(UserInfo), nameof(AuthorizedWsServices), nameof(ApiUrls), nameof(MRHSession), nameof(Matricule) })
                Set(key, string.Empty);
        }

        /// <summary>
        /// A key that was never written reads as an empty string.
        /// </summary>
        private static string Get(string key) => CrossSettings.Current.GetValueOrDefault(key, string.Empty);
        /// <summary>
        /// Null is stored as an empty string, so a getter never returns null.
        /// </summary>
        private static void Set(string key, string value) => CrossSettings.Current.AddOrUpdateValue(key, value ?? string.Empty);
    }
}
