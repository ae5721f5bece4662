namespace ZalnoZo.XForms.Resources.I18n
{
    public static class AppResource
    {
        public static string Trajet => "Trajet";
        public static string AjouterPasDeTemps => "Ajouter";
    }
}
