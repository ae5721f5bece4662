namespace ZalnoZo.XForms.Models
{
    public class DtoApiUserInfo
    {
        public bool IsNonADAccount { get; set; }
        public bool IsNonADAccountFirstConnexion { get; set; }
        public bool HasAcceptedCNDPMobile { get; set; }
    }
}
