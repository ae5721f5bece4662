/*
 * Collects the choices for starting an attestation request: step options, messages, two spouse
 * lists and the available attestation types. Each list stays null until assigned.
 */
using System.Collections.Generic;

namespace ZalnoZo.XForms.Models
{
    public class DtoApiWsInitAttestation
    {
        public List<DtoApiWsKeyValue> ListSteps { get; set; }

        public List<DtoApiWsKeyValue> ListMessages { get; set; }

        public List<DtoApiWsKeyValue> ListConjoints { get; set; }

        public List<DtoApiWsKeyValue> ListConjointsOP { get; set; }

        public List<DtoApiWsTypeAttestation> ListAttestationTypes { get; set; }
    }
}
