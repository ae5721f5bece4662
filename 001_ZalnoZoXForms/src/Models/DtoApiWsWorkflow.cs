/*
 * One workflow history entry: a comment, a status label and their dates, with the dates held as
 * strings.
 */
namespace ZalnoZo.XForms.Models
{
    public class DtoApiWsWorkflow
    {
        public string DateCommentaire { get; set; }
        public string Commentaire { get; set; }
        public string StatutLibelle { get; set; }
        public string DateStatut { get; set; }
    }
}
