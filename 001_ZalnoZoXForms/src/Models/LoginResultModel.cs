namespace ZalnoZo.XForms.Models
{
    /// <summary>
    /// Token endpoint answer. UserInfo, ServiceParProfil and authorizedWsServices are JSON texts kept as such in Settings.
    /// </summary>
    public class LoginResultModel
    {
        public string access_token { get; set; }
        public string refresh_token { get; set; }
        public int expires_in { get; set; }
        public string expires { get; set; }
        public string userName { get; set; }
        public string WsErrorMessageCode { get; set; }
        public string UserInfo { get; set; }
        public string ServiceParProfil { get; set; }
        public string authorizedWsServices { get; set; }
        public string error { get; set; }
        public string error_description { get; set; }
    }
}
