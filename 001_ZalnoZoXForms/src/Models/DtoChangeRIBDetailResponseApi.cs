/*
 * RIB change record as returned by the service. Unlike in the request form, DATE_DEMANDE and
 * DATE_VALIDITE are DateTime values, and attached documents come as a list that stays null unless
 * assigned.
 */
using System;
using System.Collections.Generic;

namespace ZalnoZo.XForms.Models
{
    public class DtoChangeRIBDetailResponseApi
    {
        public string PK_ID { get; set; }
        public string TR_ID { get; set; }
        public string BANQUE { get; set; }
        public string LOCALITE { get; set; }
        public string COMPTE { get; set; }
        public DateTime DATE_DEMANDE { get; set; }
        public string RIB { get; set; }
        public DateTime DATE_VALIDITE { get; set; }
        public string NUMERO_COMPTE { get; set; }
        public List<DtoWsTransactionAttachementDocumentApi> TXN_FICHIERS_ATTACHES { get; set; }
    }
}
