/*
 * JSON envelope of every GetRequest call: a success flag, the payload and a message.
 */
namespace ZalnoZo.XForms.httpREST
{
    public class RESTServiceResponse<T>
    {
        public bool success { get; set; }
        public T data { get; set; }
        public string message { get; set; }
    }
}
