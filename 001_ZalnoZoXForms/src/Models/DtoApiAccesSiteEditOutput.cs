/*
 * Declares no members, so an edit response deserialized into it keeps no data.
 */
namespace ZalnoZo.XForms.Models
{
    public class DtoApiAccesSiteEditOutput
    {
    }
}
