/*
 * Holds the key pair used to ask for a short request detail, plus two short-detail shapes: one for
 * visit access and one for room booking. Both shapes compute a status colour the same way. The
 * status code is looked up in the shared ViewModelBase.CodeStatutsColor table, and a hex value
 * found there becomes a Color; otherwise the app-wide GrayColor resource is used.
 */
using ZalnoZo.XForms.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Models
{
    public class DtoApiShortDetailRequest
    {
        public string DemandeId { get; set; }
        public string CodeService { get; set; }
    }

    public class DtoApiDemandeAccesShortDetails
    {
        public int DemandeId { get; set; }
        public string CodeStatut { get; set; }
        public string TitreDetail { get; set; }
        public string DateDemande { get; set; }
        public int NombreVisiteur { get; set; }
        public string Referent { get; set; }
        public string NomDemandeur { get; set; }
        public string DateDebutVisite { get; set; }
        public string DateFinVisite { get; set; }
        public string HeureDebutVisite { get; set; }
        public string HeureFinVisite { get; set; }

        public Color EtatBackground
        {
            get
            {
                // An unknown status code falls back to the GrayColor entry of
                // Application.Current.Resources, so the application must be running with that key
                // defined or the lookup and the cast throw.
                if (!ViewModelBase.CodeStatutsColor.TryGetValue(CodeStatut, out var colorCode))
                {
                    return (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["GrayColor"];
                }

                return Xamarin.Forms.Color.FromHex(colorCode);
            }
        }
    }

    public class DtoApiDemandeReservationSalleShortDetails
    {
        public int DemandeId { get; set; }
        public string CodeStatut { get; set; }
        public string TitreDetail { get; set; }
        public string ObjetReunion { get; set; }
        public string DateDemande { get; set; }
        public int NombreParticipant { get; set; }
        public string Referent { get; set; }
        public string NomDemandeur { get; set; }
        public string DateDebutReunion { get; set; }
        public string DateFinReunion { get; set; }
        public string HeureDebutReunion { get; set; }
        public string HeureFinReunion { get; set; }
        public string DureeDemande { get; set; }

        public Color EtatBackground
        {
            get
            {
                // Same rule as the access details: a code found in CodeStatutsColor goes through
                // Color.FromHex, and anything else yields the GrayColor resource.
                if (!ViewModelBase.CodeStatutsColor.TryGetValue(CodeStatut, out var colorCode))
                {
                    return (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["GrayColor"];
                }

                return Xamarin.Forms.Color.FromHex(colorCode);
            }
        }
    }

    public class DtoApiDemandeRestaurantShortDetails
    {
    }

    public class DtoApiDemandeEmpruntShortDetails
    {
    }
}
