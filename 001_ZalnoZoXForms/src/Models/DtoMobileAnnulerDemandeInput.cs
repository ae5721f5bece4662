/*
 * Carries the request id to cancel and a comment.
 */
namespace ZalnoZo.XForms.Models
{
    public class DtoMobileAnnulerDemandeInput
    {
        public int demande_id { get; set; }
        public string commentaire { get; set; }
    }
}
