/*
 * Describes one attached document by its id, name, type name and type id.
 */
namespace ZalnoZo.XForms.Models
{
    public class DtoWsTransactionAttachementDocumentApi
    {
        public int ATTACHEMENT_ID { get; set; }
        public string ATTACHEMENT_NAME { get; set; }
        public string TYPE_NAME { get; set; }
        public int ATTACHEMENT_TYPE_ID { get; set; }
    }
}
