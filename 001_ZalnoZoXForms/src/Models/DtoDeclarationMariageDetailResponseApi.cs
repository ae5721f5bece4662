/*
 * Marriage declaration record as returned by the service. Every date, including DATE_DEBUT, which
 * the request form lacks, is a DateTime that holds DateTime.MinValue when unset. Attached
 * documents come as a list that stays null unless assigned.
 */
using System;
using System.Collections.Generic;

namespace ZalnoZo.XForms.Models
{
    public class DtoDeclarationMariageDetailResponseApi
    {
        public string PK_ID { get; set; }
        public string TR_ID { get; set; }
        public DateTime DATE_MARIAGE { get; set; }
        public string TYPE_RELATION { get; set; }
        public string TYPE_RELATION_LIBELLE { get; set; }
        public DateTime DATE_DEMANDE { get; set; }
        public DateTime DATE_NAISSANCE { get; set; }
        public DateTime DATE_DEBUT { get; set; }
        public string CIN { get; set; }
        public string MATRICULE { get; set; }
        public string NOM { get; set; }
        public string PRENOM { get; set; }
        public List<DtoWsTransactionAttachementDocumentApi> TXN_FICHIERS_ATTACHES { get; set; }
    }
}
