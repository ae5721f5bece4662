/*
 * Holds a start and end date pair, DateDebut and DateFin, with no check on their order.
 */
namespace ZalnoZo.XForms.Models
{
    public class CalendarOutput
    {
        public System.DateTime DateDebut { get; set; }

        public System.DateTime DateFin { get; set; }
    }
}
