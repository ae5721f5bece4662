/*
 * One attestation as shown to the user, with its type, copy count, parameters, state, reason, date
 * range and display styling.
 */
using System;

namespace ZalnoZo.XForms.Models
{
    public class DtoAttestation
    {
        public int AttestationId { get; set; }
        public int TypeAttestationId { get; set; }
        public string TypeAttestation { get; set; }
        public int NbrCopie { get; set; }
        public string Parametres { get; set; }
        public int IdEtat { get; set; }
        public string Etat { get; set; }
        public string Motif { get; set; }
        public DateTime DateDebut { get; set; }
        public DateTime DateFin { get; set; }

        public string Date
        {
            // Uses the current culture's short date pattern, so the output changes with the device
            // locale, unlike the fixed dd/MM/yyyy in DtoApiAbsencesListe.
            get { return string.Format("Du {0:d} au {1:d}", DateDebut, DateFin); }
        }

        public bool IsAttestationIR { get; set; }
        public string Icon { get; set; }
        public string IconBackground { get; set; }
        public string EtatBackground { get; set; }
    }
}
