/*
 * Carries a request id and a profile string for an action on an access request.
 */
namespace ZalnoZo.XForms.Models
{
    public class DtoApiAccesSiteActionRequest
    {
        public long DemandeId { get; set; }
        public string Profile { get; set; }
    }
}
