/*
 * Adds phone change details to the step and profile fields inherited from ApiRequest.
 */
namespace ZalnoZo.XForms.Models
{
    public class DtoApiChangementTelApiRequest : ApiRequest
    {
        public DtoChangeTelDetailRequestApi DemandeDetails { get; set; }
    }
}
