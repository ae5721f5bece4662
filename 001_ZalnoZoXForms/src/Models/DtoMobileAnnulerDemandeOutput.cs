/*
 * Reports with one flag whether the cancellation succeeded.
 */
namespace ZalnoZo.XForms.Models
{
    public class DtoMobileAnnulerDemandeOutput
    {
        public bool success { get; set; }
    }
}
