/*
 * Holds the response code and message returned after a file is attached.
 */
namespace ZalnoZo.XForms.Models
{
    public class DtoAttacherPJResponseApi
    {
        public string RESPONSE_CODE { get; set; }
        public string RESPONSE_MESSAGE { get; set; }
    }
}
