/*
 * Filter settings for attestations: a map from a type key to a flag, plus a search text.
 */
using System.Collections.Generic;
using ZalnoZo.XForms.Interfaces;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Models
{
    public class DtoFiltresAttestation
    {
        public Dictionary<string, bool> TypeCongeAbsence { get; set; }
        public string SearchKey { get; set; }
    }
}
