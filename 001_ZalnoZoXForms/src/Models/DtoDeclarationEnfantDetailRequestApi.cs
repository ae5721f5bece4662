/*
 * Child declaration request payload with identity, relation, dependency and contact identifier
 * fields. Every field is a string except CONJOINT, an int that defaults to zero, so the caller
 * must already have formatted the birth date.
 */
namespace ZalnoZo.XForms.Models
{
    public class DtoDeclarationEnfantDetailRequestApi
    {
        public string PK_ID { get; set; }
        public string TR_ID { get; set; }
        public string NOM { get; set; }
        public string PRENOM { get; set; }
        public string SEXE { get; set; }
        public string DATE_NAISSANCE { get; set; }
        public string TYPE_RELATION { get; set; }
        public int CONJOINT { get; set; }
        public string A_CHARGE { get; set; }
        public string PRIME_NAISSAINCE { get; set; }
        public string CONTACT_REL_ID { get; set; }
        public string CONTACT_PERSON_ID { get; set; }
        public string CONJOINT_CONTACT_REL_ID { get; set; }
        public string CONJOINT_CONTACT_PERSON_ID { get; set; }
    }
}
