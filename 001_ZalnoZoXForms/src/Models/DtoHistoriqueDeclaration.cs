/*
 * Plain record for one declaration history row. It holds an id, a status code with an optional
 * status id, occurrence and settlement dates, a name, a number, a state, a whole-number amount and
 * an icon name.
 */
using System;

namespace ZalnoZo.XForms.Models
{
    public class DtoHistoriqueDeclaration
    {
        public int Id { get; set; }
        public string DeclarationStatutCode { get; set; }
        public int? DeclarationStatutId { get; set; }
        public DateTime date_survenance { get; set; }
        public DateTime date_reglement { get; set; }
        public string Nom { get; set; }
        public string NumeroDeclaration { get; set; }
        public string Etat { get; set; }
        public int Montant { get; set; }
        public string Icon { get; set; }
    }
}
