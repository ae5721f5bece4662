/*
 * Pairs an effective date with an already-received flag, both held as strings.
 */
namespace ZalnoZo.XForms.Models
{
    public class DtoApiWsIFC
    {
        public string DateEffet { get; set; }
        public string IsDejaPercu { get; set; }
    }
}
