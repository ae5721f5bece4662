/*
 * Defines ApiRequest, the shared base holding a step id and profile, and a leave request that adds
 * leave details to that base.
 */
namespace ZalnoZo.XForms.Models
{
    public class DtoApiDemanderCongerRequest : ApiRequest
    {
        public DtoApiCongeDetailRequest DemandeCongeDetails { get; set; }
    }

    public class ApiRequest
    {
        public int StepId { get; set; }
        public string Profile { get; set; }

    }
}
