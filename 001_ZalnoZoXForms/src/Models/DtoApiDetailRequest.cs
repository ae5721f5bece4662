/*
 * Identifies one transaction by its id, held as a string, together with the caller's profile.
 */
namespace ZalnoZo.XForms.Models
{
    public class DtoApiDetailRequest
    {
        public string TrId { get; set; }
        public string Profile { get; set; }
    }
}
