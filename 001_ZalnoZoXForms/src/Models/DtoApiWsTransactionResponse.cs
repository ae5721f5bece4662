/*
 * Carries a service reply code, message, error list and transaction id. Each ResponseApiError
 * holds one error message string, and the error list stays null unless assigned.
 */
using System.Collections.Generic;

namespace ZalnoZo.XForms.Models
{
    public class DtoApiWsTransactionResponse
    {
        public string RESPONSE_CODE { get; set; }
        public string RESPONSE_MESSAGE { get; set; }
        public List<ResponseApiError> RESPONSE_ERRORS { get; set; }
        public string TR_ID { get; set; }
    }

    public class ResponseApiError
    {
        public string ERROR_MESSAGE { get; set; }
    }
}
