/*
 * Address change record as returned by the service, with typed request and effective dates, a
 * country code and label, and a list of attached documents that stays null unless assigned.
 */
using System;
using System.Collections.Generic;

namespace ZalnoZo.XForms.Models
{
    public class DtoChangeAdresseDetailResponseApi
    {
        public string PK_ID { get; set; }
        public string TR_ID { get; set; }
        public DateTime DATE_DEMANDE { get; set; }
        public DateTime DATE_EFFET { get; set; }
        public string ADRESSE { get; set; }
        public string VILLE { get; set; }
        public string PAYS { get; set; }
        public string PAYS_LIBELLE { get; set; }
        public List<DtoWsTransactionAttachementDocumentApi> TXN_FICHIERS_ATTACHES { get; set; }
    }
}
