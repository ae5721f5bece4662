/*
 * Pairs a display string with an integer Id, both freely settable.
 */
namespace ZalnoZo.XForms.Models
{
    public class DtoApiWsProfileContact
    {
        public string NomPrenom { get; set; }
        public int Id { get; set; }
    }
}
