/*
 * User profile holding account-type flags, first-connection and acceptance flags, and name, email,
 * company, site and matricule text.
 */
namespace ZalnoZo.XForms.Models
{
    public class DtoApiUserInfo
    {
        public bool IsNonADAccount { get; set; }
        public bool IsNonADAccountFirstConnexion { get; set; }
        public bool HasAcceptedCNDPMobile { get; set; }
        public string Nom { get; set; }
        public string Prenom { get; set; }
        public string Email { get; set; }
        public string Societe { get; set; }
        public string Site { get; set; }
        public string Matricule { get; set; }
    }
}
