/*
 * Address change request payload. Every field, including the keys and the effective date, is a
 * string, so the caller chooses the formatting.
 */
namespace ZalnoZo.XForms.Models
{
    public class DtoChangeAdresseDetailRequestApi
    {
        public string PK_ID { get; set; }
        public string TR_ID { get; set; }
        public string DATE_EFFET { get; set; }
        public string ADRESSE { get; set; }
        public string VILLE { get; set; }
        public string PAYS { get; set; }
        public string PAYS_LIBELLE { get; set; }
    }
}
