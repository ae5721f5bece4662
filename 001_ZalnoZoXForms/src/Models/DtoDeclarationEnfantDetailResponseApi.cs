/*
 * Child declaration record as returned by the service, with typed dates and attached documents.
 * Two read-only properties turn the SEXE and A_CHARGE codes into display words, and both return
 * empty text for null or empty input.
 */
using System;
using System.Collections.Generic;

namespace ZalnoZo.XForms.Models
{
    public class DtoDeclarationEnfantDetailResponseApi
    {
        public string PK_ID { get; set; }
        public string TR_ID { get; set; }
        public string NOM { get; set; }
        public string PRENOM { get; set; }
        public string SEXE { get; set; }
        public DateTime DATE_NAISSANCE { get; set; }
        public DateTime DATE_DEMANDE { get; set; }
        public string TYPE_RELATION { get; set; }
        public int CONJOINT { get; set; }
        public string A_CHARGE { get; set; }
        public string PRIME_NAISSAINCE { get; set; }
        public string CONTACT_REL_ID { get; set; }
        public string CONTACT_PERSON_ID { get; set; }
        public string CONJOINT_CONTACT_REL_ID { get; set; }
        public string CONJOINT_CONTACT_PERSON_ID { get; set; }
        public List<DtoWsTransactionAttachementDocumentApi> TXN_FICHIERS_ATTACHES { get; set; }


        public string SEXEExtended
        {
            get
            {
                if (string.IsNullOrEmpty(SEXE))
                {
                    return string.Empty;
                }

                // Only a leading uppercase M gives MASCULIN. Anything else, including a lowercase
                // m, gives FÉMININ.
                return SEXE.StartsWith("M") ? "MASCULIN" : "FÉMININ";
            }
        }

        public string A_CHARGEExtended
        {
            get
            {
                if (string.IsNullOrEmpty(A_CHARGE))
                {
                    return string.Empty;
                }

                // Only a leading uppercase Y gives OUI; any other value, such as N, gives NON.
                return A_CHARGE.StartsWith("Y") ? "OUI" : "NON";
            }
        }
    }
}
