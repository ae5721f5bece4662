/*
 * Returns the demande_id assigned when a site-access request is created.
 */
namespace ZalnoZo.XForms.Models
{
    public class DtoApiAccesSiteCreateOutput
    {
        public long demande_id { get; set; }
    }
}
