/*
 * RIB change request payload. Keys, account fields and the validity date are all strings, so the
 * caller chooses their format.
 */
namespace ZalnoZo.XForms.Models
{
    public class DtoChangeRIBDetailRequestApi
    {
        public string PK_ID { get; set; }
        public string TR_ID { get; set; }
        public string BANQUE { get; set; }
        public string LOCALITE { get; set; }
        public string COMPTE { get; set; }
        public string RIB { get; set; }
        public string DATE_VALIDITE { get; set; }
        public string NUMERO_COMPTE { get; set; }
    }
}
