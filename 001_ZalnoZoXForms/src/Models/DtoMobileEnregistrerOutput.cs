/*
 * Returns the saved request's demande_id and an IsNeedSplit flag.
 */
namespace ZalnoZo.XForms.Models
{
    public class DtoMobileEnregistrerOutput
    {
        public int? demande_id { get; set; }
        public bool IsNeedSplit { get; set; }
    }
}
