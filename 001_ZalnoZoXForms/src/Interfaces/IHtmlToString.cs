/*
 * Contract for converting an HTML string into another string.
 */
namespace ZalnoZo.XForms.Interfaces
{
    public interface IHtmlToString
    {
        string HtmlToString(string html);
    }
}
