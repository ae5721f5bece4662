/*
 * Describes one attestation type by name, label, code and id, all held as strings.
 */
namespace ZalnoZo.XForms.Models
{
    public class DtoApiWsTypeAttestation
    {
        public string NomAttestation { get; set; }
        public string LibelleAttestation { get; set; }
        public string CodeAttestation { get; set; }
        public string IdAttestation { get; set; }

    }
}
