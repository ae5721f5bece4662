/*
 * Filter state: a map from type key to an on/off flag, plus a search text.
 */
using System.Collections.Generic;

namespace ZalnoZo.XForms.Models
{
    public class DtoFiltresCongeAbsence
    {
        public Dictionary<string, bool> TypeCongeAbsence { get; set; }

        public string SearchKey { get; set; }
    }
}
