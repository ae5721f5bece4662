/*
 * Wraps a settable list of ListEspace entries, null until assigned.
 */
using System.Collections.Generic;

namespace ZalnoZo.XForms
{
    public class DtoEspace
    {
        public List<ListEspace> ListEspace { get; set; }
    }
}
