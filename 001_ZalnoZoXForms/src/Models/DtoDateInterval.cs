/*
 * A start and end date pair with a flag marking it as selected.
 */
using System;

namespace ZalnoZo.XForms.Models
{
    public class DtoDateInterval
    {
        public DateTime DateDebut { get; set; }
        public DateTime DateFin { get; set; }
        public bool IsSelectedDate { get; set; }
    }
}
