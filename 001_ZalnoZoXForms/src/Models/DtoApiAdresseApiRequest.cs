/*
 * Adds address change details to the step and profile fields inherited from ApiRequest.
 */
namespace ZalnoZo.XForms.Models
{
    public class DtoApiAdresseApiRequest : ApiRequest
    {
        public DtoChangeAdresseDetailRequestApi DemandeDetails { get; set; }
    }
}
