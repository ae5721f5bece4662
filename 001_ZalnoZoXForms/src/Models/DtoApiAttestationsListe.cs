/*
 * Represents one attestation entry in a list, with its service, status, the concerned person's
 * name parts and display styling. The state background starts as the gray color looked up at
 * construction and can be overwritten.
 */
using System;

namespace ZalnoZo.XForms.Models
{
    public class DtoApiAttestationsListe
    {
        public int TrId { get; set; }
        public string CodeService { get; set; }
        public int CodeUnivers { get; set; }
        public string Contenu { get; set; }
        public string ServiceName { get; set; }
        public DateTime DateInformation { get; set; }
        public string CodeCategorieStatut { get; set; }
        public string LibelleStatut { get; set; }
        public string FirstNameConcerne { get; set; }
        public string LastNameConcerne { get; set; }
        public bool IsAttestationIR { get; set; }
        public string Icon { get; set; }
        public string IconBackground { get; set; }

        private string etatBackground = AppsHelper.LookupColor("Gray");
        public string EtatBackground
        {
            get
            {
                return etatBackground;
            }
            set
            {
                etatBackground = value;
            }
        }

        public string NameConcerne
        {
            // Joins first and last name with a space. Null parts become empty, so two nulls give a
            // single space.
            get { return FirstNameConcerne + " " + LastNameConcerne; }
        }
    }
}
