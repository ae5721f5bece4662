/*
 * Holds one medical claim file as text fields. It derives a DateTime from the occurrence date and
 * a full category word from the category's first letter.
 */
using System;
using System.Globalization;
using System.Linq;

namespace ZalnoZo.XForms.Models
{
    public class ListeDossier
    {
        private string etatBackground = AppsHelper.LookupColor("Gray");
        public string MOTIF { get; set; }
        public string NUM_SINISTRE { get; set; }
        public string RIB { get; set; }
        public string MODE_REGLEMENT { get; set; }
        public string FRAIS_ENGAGE { get; set; }
        public string DATE_REGLEMENT { get; set; }
        public string NOM_PRENOM_ASSURE { get; set; }
        public string NUM_DECLMARATION { get; set; }
        public string DATE_SURVENANCE { get; set; }
        public string MONTANT_REGLE { get; set; }
        public string CATEGORIE { get; set; }
        public string SORT { get; set; }
        public int CODE { get; set; }
        public object ErrorMessage { get; set; }
        public object WarningMessage { get; set; }
        public DateTime DateDemande
        {
            get
            {
                // Reads DATE_SURVENANCE strictly as MM/dd/yyyy; null or any other layout gives
                // DateTime.MinValue.
                if (DateTime.TryParseExact(DATE_SURVENANCE, "MM/dd/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                {
                    return date;
                }
                return default;
            }
        }

        public string EtatBackground { get => etatBackground; set => etatBackground = value; }

        public string CATEGORIEExtended
        {
            get
            {
                // Only the first character counts, lower-cased. c gives CONJOINT. a gives ASSURÉ
                // and also stores ASSURÉ back into CATEGORIE. Any other letter, or empty text,
                // gives ENFANT, and a null CATEGORIE throws.
                var categorie = CATEGORIE.ToLowerInvariant().FirstOrDefault().ToString();
                switch (categorie)
                {
                    case "c":
                        return "CONJOINT";
                    case "a":
                        return CATEGORIE = "ASSURÉ";
                    default:
                        return "ENFANT";
                }
            }
        }
    }
}
