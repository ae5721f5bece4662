/*
 * Wraps a single service code string and nothing else.
 */
namespace ZalnoZo.XForms.Models
{
    public class DtoCodeServiceExtended
    {
        public string CodeService { get; set; }
    }
}
