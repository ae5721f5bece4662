/*
 * Carries the same visit fields as the create input, but it targets an existing request through
 * demande_id, an int here, and has no draft flag.
 */
using System;
using System.Collections.Generic;

namespace ZalnoZo.XForms.Models
{
    public class DtoApiAccesSiteEditInput
    {
        public string EntiteHote { get; set; }

        public List<int> SelectedAcces { get; set; }

        public List<DtoVisiteur> Visiteurs { get; set; }

        public DateTime DateHeureDebutVisite { get; set; }

        public DateTime DateHeureFinVisite { get; set; }

        public long? IdVP { get; set; }

        public int demande_id { get; set; }
    }
}
