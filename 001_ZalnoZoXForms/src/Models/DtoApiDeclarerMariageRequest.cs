/*
 * Adds marriage declaration details to the step and profile fields inherited from ApiRequest.
 */
namespace ZalnoZo.XForms.Models
{
    public class DtoApiDeclarerMariageRequest : ApiRequest
    {
        public DtoDeclarationMariageDetailRequestApi DemandeDetails { get; set; }
    }
}
