/*
 * Bundles several attestation request lines under one step id and profile, which therefore apply
 * to every line in the list.
 */
using System.Collections.Generic;

namespace ZalnoZo.XForms.Models
{
    public class DtoApiDemanderAttestationRequest
    {
        public List<DtoApiAttestationRequest> ListAttestations { get; set; }
        public int StepId { get; set; }
        public string Profile { get; set; }
    }
}
