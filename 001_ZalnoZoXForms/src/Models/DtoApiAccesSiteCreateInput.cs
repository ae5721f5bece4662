/*
 * Carries a new site-access request: host entity, chosen access ids, visitors, visit start and
 * end, an optional IdVP, and whether to save it as a draft.
 */
using System;
using System.Collections.Generic;

namespace ZalnoZo.XForms.Models
{
    public class DtoApiAccesSiteCreateInput
    {
        public string EntiteHote { get; set; }

        public List<int> SelectedAcces { get; set; }

        public List<DtoVisiteur> Visiteurs { get; set; }

        public DateTime DateHeureDebutVisite { get; set; }

        public DateTime DateHeureFinVisite { get; set; }

        public long? IdVP { get; set; }

        public bool IsSaveToBrouillon { get; set; }
    }
}
