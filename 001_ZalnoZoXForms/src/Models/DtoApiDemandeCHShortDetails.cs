/*
 * Holds the short detail of one stay request and derives two display values. One is a date range
 * sentence built from the entry and exit dates. The other is a status colour taken from the shared
 * status-code colour table, falling back to a gray resource.
 */
using ZalnoZo.XForms.ViewModels;
using System;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Models
{
    public class DtoApiDemandeCHShortDetails
    {
        public int DemandeId { get; set; }

        public string CodeStatut { get; set; }

        public string TitreDetail { get; set; }

        public string NumeroDemande { get; set; }

        public object DateDemande { get; set; }

        public string Etablissement { get; set; }

        public string DetailOffre { get; set; }

        public string Ville { get; set; }

        public string Periode { get; set; }

        public DateTime DateEntree { get; set; }

        public DateTime DateSortie{ get; set; }

        public int NombreAdultes { get; set; }

        public int NombreEnfants { get; set; }

        public double NombreAccompagnateurs { get; set; }

        public double Quotation { get; set; }

        /// <summary>
        /// The d specifier uses the current culture's short date pattern, so the order of day and
        /// month in this text changes with the device culture.
        /// </summary>
        public string Date => string.Format("Du {0:d} au {1:d}", DateEntree, DateSortie);

        public Color EtatBackground
        {
            get
            {
                if (!ViewModelBase.CodeStatutsColor.TryGetValue(CodeStatut, out var colorCode))
                {
                    return (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["GrayColor"];
                }

                return Xamarin.Forms.Color.FromHex(colorCode);
            }
        }
    }
}
