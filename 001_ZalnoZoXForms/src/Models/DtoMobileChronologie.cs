/*
 * One timeline entry: a label with an optional date that may be null.
 */
using System;

namespace ZalnoZo.XForms.Models
{
    public class DtoMobileChronologie
    {
        public DateTime? Date { get; set; }
        public string Libelle { get; set; }
    }
}
