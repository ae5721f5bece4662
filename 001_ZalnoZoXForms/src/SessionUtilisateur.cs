namespace ZalnoZo.XForms
{
    /// <summary>
    /// What the user chose on one page for another during the session (e.g. the host entity of a site access).
    /// </summary>
    public static class SessionUtilisateur
    {
        public static Entite EntiteSelectionner { get; set; }

        public class Entite
        {
            public string Name { get; set; }
        }
    }

    public static class ConstanteApp
    {
        public const int Zero = 0;
    }
}
