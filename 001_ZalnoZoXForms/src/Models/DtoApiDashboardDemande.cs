/*
 * Carries one dashboard request item and exposes its text date as a DateTime. The background
 * colour string and the image name start from defaults that callers may overwrite.
 */
using System;
using System.Globalization;

namespace ZalnoZo.XForms.Models
{
    public class DtoApiDashboardDemande
    {
        /// <summary>
        /// Set once per instance from the Gray lookup, so an item that is never given a status
        /// colour keeps this value.
        /// </summary>
        private string etatBackground = AppsHelper.LookupColor("Gray");
        private string image = "info.png";

        public long? DemandeId { get; set; }
        public string CodeService { get; set; }

        public string CodeUnivers { get; set; }
        public string Content { get; set; }
        public string ServiceName { get; set; }
        public string DateInformation { get; set; }

        public string CodeCategorieStatut { get; set; }

        public bool IsTache { get; set; }

        public DateTime DateDemande
        {
            get
            {
                // Parsing with the current culture is tried first. Only if that fails is the text
                // read strictly as dd/MM/yyyy, and that read throws when it does not match either,
                // including for null.
                if (DateTime.TryParse(DateInformation, out var date))
                {
                    return date;
                }

                return DateTime.ParseExact(DateInformation, "dd/MM/yyyy",
                            CultureInfo.InvariantCulture);
            }
        }

        public string EtatBackground { get => etatBackground; set => etatBackground = value; }
        public string Image { get => image; set => image = value; }
    }
}
