/*
 * Describes the family data returned with the catalogue: relationship options, plus the
 * collaborator's name, spouse and child lists, and untyped error and warning messages.
 */
using System.Collections.Generic;

namespace ZalnoZo.XForms.Models
{
    public class ListeLienFamilial
    {
        public int id_lienfamilial { get; set; }
        public string libelle_lienfamilial { get; set; }
    }
    public class MembresFamille
    {
        public List<DtoConjoint> ListeConjoint { get; set; }
        public List<DtoEnfant> ListeEnfant { get; set; }
        public string NomCollaborateur { get; set; }
        public string PrenomCollaborateur { get; set; }
        public object ErrorMessage { get; set; }
        public object WarningMessage { get; set; }
    }
}
