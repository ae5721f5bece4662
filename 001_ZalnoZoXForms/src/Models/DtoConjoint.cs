/*
 * Describes a spouse by name, with an optional relation end date and a decimal RELATION_ID.
 */
using System;

namespace ZalnoZo.XForms.Models
{
    public class DtoConjoint
    {
        public string CONJOINT_MELVOLIX { get; set; }

        public DateTime? DATE_FIN_RELATION { get; set; }

        public string NOM { get; set; }

        public string PRENOM { get; set; }

        public decimal RELATION_ID { get; set; }
    }
}
