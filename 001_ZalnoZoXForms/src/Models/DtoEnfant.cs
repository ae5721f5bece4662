/*
 * Describes a child with names, sex, birth and death dates, a disability flag, an ACHARGE string
 * and a RELATION_ID. NomPrenom joins NOM and PRENOM with a space.
 */
using System;

namespace ZalnoZo.XForms.Models
{
    public class DtoEnfant
    {
        public string ACHARGE { get; set; }

        public DateTime? DATE_DECES { get; set; }

        public DateTime? DATE_NAISSANCE { get; set; }

        public bool HANDICAPE { get; set; }

        public string NOM { get; set; }

        public string PRENOM { get; set; }

        public decimal RELATION_ID { get; set; }

        public string Sexe { get; set; }

        public string NomPrenom
        {
            get
            {
                return NOM + " " + PRENOM;
            }
        }
    }
}
