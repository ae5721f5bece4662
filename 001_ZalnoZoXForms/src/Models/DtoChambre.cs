/*
 * Gives one room's adult and child counts, both nullable.
 */
namespace ZalnoZo.XForms.Models
{
    public class DtoChambre
    {
        public int? NbreAdulte { get; set; }

        public int? NbreEnfant { get; set; }
    }
}
