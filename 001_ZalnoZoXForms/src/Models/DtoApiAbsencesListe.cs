/*
 * Represents one absence entry in a list and derives display text from its raw fields: a combined
 * name, an identifier that prefers the transaction id, a status label and a formatted date range.
 * The background color starts as a gray looked up once per instance and can be replaced by
 * callers.
 */
using System;
using System.Collections.Generic;

namespace ZalnoZo.XForms.Models
{
    public class DtoApiAbsencesListe
    {
        public string TrId { get; set; }
        public string AbsenceId { get; set; }
        public string Nom { get; set; }
        public string Prenom { get; set; }
        public DateTime DateDebut { get; set; }
        public DateTime DateFin { get; set; }
        public string CodeService { get; set; }
        public int CodeUnivers { get; set; }
        public string Contenu { get; set; }
        public string ServiceName { get; set; }
        public DateTime DateInformation { get; set; }
        public string CodeCategorieStatut { get; set; }
        public string LibelleStatut { get; set; }
        public string NbrJours { get; set; }

        /// <summary>
        /// Builds a new one-element list on each call. A null Nom or Prenom becomes empty in the
        /// concatenation, so both null give a single space.
        /// </summary>
        public List<string> GetFusion()
        {
            return new List<string> { Nom + " " + Prenom };
        }

        public bool IsCongeAbsenceIR { get; set; }
        public string Icon { get; set; }

        public string TrOrAbsenceId
        {
            get
            {
                // Falls back to AbsenceId when TrId is null or empty, so TrId "" with AbsenceId
                // "42" yields "42".
                return !string.IsNullOrEmpty(TrId) ? TrId : AbsenceId;
            }
        }

        public string Statut
        {
            get
            {
                // Order matters here. VALIDE gives the fixed label only when LibelleStatut is
                // empty, and otherwise the server label wins; ENCOURS always overrides
                // LibelleStatut.
                if (CodeCategorieStatut == "VALIDE" && string.IsNullOrEmpty(LibelleStatut))
                {
                    return "Validée";
                }

                if (CodeCategorieStatut == "ENCOURS")
                {
                    return "En cours";
                }

                return LibelleStatut;
            }
        }

        public string DateDebutFin
        {
            get
            {
                // The fixed day/month/year pattern pads day and month to two digits, whatever the
                // device culture.
                return string.Format("Du {0:dd/MM/yyyy} au {1:dd/MM/yyyy}", DateDebut, DateFin);
            }
        }

        /// <summary>
        /// Set when the object is constructed, so the color lookup runs once per instance.
        /// </summary>
        private string _etatBackground = AppsHelper.LookupColor("Gray");
        public string EtatBackground
        {
            get
            {
                return _etatBackground;
            }
            set
            {
                _etatBackground = value;
            }
        }
    }
}
