/*
 * NewRequest sends GET as GET and every other value as POST.
 */
namespace ZalnoZo.XForms.httpREST.enums
{
    public enum HttpVerbs
    {
        GET,
        POST
    }
}
