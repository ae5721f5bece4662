/*
 * Carries the identifiers, profile, process code, employee number and comment for a manager action
 * on a transaction step; it holds data only.
 */
namespace ZalnoZo.XForms.Models
{
    public class DtoApiActionManager
    {
        public int StepId { get; set; }
        public int TrId { get; set; }
        public string Profile { get; set; }
        public string CodeProcess { get; set; }
        public string Matricule { get; set; }
        public string Comment { get; set; }
    }
}
