/*
 * Holds the spouse and child lists together with the collaborator's last and first name.
 */
using System.Collections.Generic;

namespace ZalnoZo.XForms.Models
{
    public class DtoMobileMembresFamille
    {
        public List<DtoConjoint> ListeConjoint { get; set; }

        public List<DtoEnfant> ListeEnfant { get; set; }

        public string NomCollaborateur { get; set; }

        public string PrenomCollaborateur { get; set; }
    }
}
