/*
 * Phone change payload: a validation code, the new number and the attached documents, none of
 * which is checked here.
 */
using System.Collections.Generic;

namespace ZalnoZo.XForms.Models
{
    public class DtoChangeTelDetailRequestApi
    {
        public string CODE_VALIDATION { get; set; }
        public string PHONE_NUMBER { get; set; }
        public List<DtoWsTransactionAttachementDocumentApi> TXN_FICHIERS_ATTACHES { get; set; }
    }
}
