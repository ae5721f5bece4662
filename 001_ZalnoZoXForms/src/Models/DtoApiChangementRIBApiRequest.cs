/*
 * Adds RIB change details to the step and profile fields inherited from ApiRequest.
 */
namespace ZalnoZo.XForms.Models
{
    public class DtoApiChangementRIBApiRequest : ApiRequest
    {
        public DtoChangeRIBDetailRequestApi DemandeDetails { get; set; }
    }
}
