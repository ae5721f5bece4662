/*
 * Marriage declaration request payload. Dates other than DATE_DEMANDE are strings, and the
 * relation has both a code and a label, next to the person's identity fields.
 */
using System;

namespace ZalnoZo.XForms.Models
{
    public class DtoDeclarationMariageDetailRequestApi
    {
        public string PK_ID { get; set; }
        public string TR_ID { get; set; }
        public string DATE_MARIAGE { get; set; }
        public string TYPE_RELATION { get; set; }
        public string TYPE_RELATION_LIBELLE { get; set; }
        public DateTime DATE_DEMANDE { get; set; }
        public string DATE_NAISSANCE { get; set; }
        public string CIN { get; set; }
        public string MATRICULE { get; set; }
        public string NOM { get; set; }
        public string PRENOM { get; set; }
    }
}
