/*
 * Adds child declaration details to the step and profile fields inherited from ApiRequest.
 */
namespace ZalnoZo.XForms.Models
{
    public class DtoApiDeclarerEnfantRequest : ApiRequest
    {
        public DtoDeclarationEnfantDetailRequestApi DemandeDetails { get; set; }
    }
}
