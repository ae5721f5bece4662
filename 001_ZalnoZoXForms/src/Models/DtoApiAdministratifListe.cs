/*
 * Holds one settable string, Contenu, with no further logic.
 */
namespace ZalnoZo.XForms.Models
{
    public class DtoApiAdministratifListe
    {
        public string Contenu { get; set; }
    }
}
