/*
 * Groups attestation request records with their workflow history; both lists stay null until
 * assigned.
 */
using System.Collections.Generic;

namespace ZalnoZo.XForms.Models
{
    public class DtoApiWsAttestationDetails
    {
        public List<DtoApiAttestationRequest> ListeAttestations { get; set; }
        public List<DtoApiWsWorkflow> ListeWorkflowHistorique { get; set; }
    }
}
