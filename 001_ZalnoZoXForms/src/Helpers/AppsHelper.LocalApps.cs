using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using ZalnoZo.XForms.Helpers;
using ZalnoZo.XForms.Views.Administratif.Attestations;
using ZalnoZo.XForms.Views.Administratif.CongesAbsences;
using ZalnoZo.XForms.Views.Administratif.DonnesAdministratives;
using ZalnoZo.XForms.Views.Administratif.Recore;
using ZalnoZo.XForms.Views.DayToDay.AccesSite;
using ZalnoZo.XForms.Views.DayToDay.SalleReunion;
using ZalnoZo.XForms.Views.Espaces;
using ZalnoZo.XForms.Views.Manager.MonEquipe;
using ZalnoZo.XForms.Views.Medical.CliniqueAgrees;
using ZalnoZo.XForms.Views.Medical.ConvertureMedical;
using ZalnoZo.XForms.Views.Social.ConventionHoteliere_CE;
using ZalnoZo.XForms.Views.Social.E_payment;
using ZalnoZo.XForms.Views.Social.Partenariat_Conventions;

namespace ZalnoZo.XForms
{
    /// <summary>
    /// "Fréquemment utilisés": the services of the spaces, each open counted in Settings.ClickedAppsList
    /// (JSON name → count), most used first. Icons are the grey ones; HorizontalList drops "Gray" for its bounce.
    /// </summary>
    public static partial class AppsHelper
    {
        private static List<LocalApp> localApps = new List<LocalApp>();

        public static void InitLocalApps()
        {
            LocalApp Service(int id, string name, string image, Type destination, LocalAppNames localName, LocalAppEcpace ecpace)
                => new LocalApp { Id = id, Name = name, Image = image + "Gray.png", Destination = destination, localName = localName, localEcpace = ecpace };
            localApps = new List<LocalApp>
            {
                Service(1, "Données administratives", "iconAdministrative", typeof(DonnesAdministrativesPage), LocalAppNames.DonnesAdministratives, LocalAppEcpace.Administratif),
                Service(2, "Attestations", "iconAttestation", typeof(NouvelleAttestationPage), LocalAppNames.MELVOLIX_ETAT, LocalAppEcpace.Administratif),
                Service(3, "Congés & absences", "iconCongeAbsence", typeof(NouvelleCongeAbsencePage), LocalAppNames.DEM_ABSENCE, LocalAppEcpace.Administratif),
                Service(4, "Recore", "iconRecore", typeof(RecorePage), LocalAppNames.DECL_RECORE, LocalAppEcpace.Administratif),
                Service(5, "RCAR", "iconRCAR", typeof(Views.Administratif.RCAR.RCARPage), LocalAppNames.RCAR, LocalAppEcpace.Administratif),
                Service(6, "Couverture médicale", "iconConvertureMedical", typeof(ConvertureMedicalPage), LocalAppNames.CouvertureMedicale, LocalAppEcpace.Medical),
                Service(7, "Cliniques agréées", "iconCliniqueAgrees", typeof(CliniqueAgreesPage), LocalAppNames.EtablissementSante, LocalAppEcpace.Medical),
                Service(8, "Centres d'éstivages", "iconConventionHoteliere_CE", typeof(ConventionHoteliere_CEPage), LocalAppNames.DemandeReservationHotel, LocalAppEcpace.Social),
                Service(9, "Partenariats & Conventions", "iconPartenariatConventions", typeof(PartenariatsPage), LocalAppNames.PartenariatSocial, LocalAppEcpace.Social),
                Service(14, "E-Paiements", "iconEPayment", typeof(E_PaymentPage), LocalAppNames.EPayment, LocalAppEcpace.Social),
                Service(10, "Accès Site", "iconAccesSite", typeof(NouvelleAccesSitePage), LocalAppNames.DemandeAcces, LocalAppEcpace.DayToDay),
                Service(11, "Salles de Réunions", "iconSalleReunion", typeof(NouvelleSalleReunionPage), LocalAppNames.ReservationSalleReunion, LocalAppEcpace.DayToDay),
                Service(12, "Demandes d'absence", "iconDemandesAbsecenseManager", typeof(EspaceManagerPage), LocalAppNames.DemandesAbsecenseManager, LocalAppEcpace.Manager),
                Service(13, "Mon Equipe", "iconDemandesAbsecenseManager", typeof(MonEquipePage), LocalAppNames.HC_MISSIONS, LocalAppEcpace.Manager),
            };
        }

        public static IEnumerable<LocalApp> GetTopLocalApps()
        {
            var clicks = ClickedApps();
            foreach (var app in localApps)
                app.ClicksCount = clicks.TryGetValue(app.localName.ToString(), out var count) ? count : 0;
            return localApps.Where(a => a.ClicksCount > 0).OrderByDescending(a => a.ClicksCount);
        }

        public static void NewAppClicked(LocalAppNames localName)
        {
            var clicks = ClickedApps();
            clicks[localName.ToString()] = (clicks.TryGetValue(localName.ToString(), out var count) ? count : 0) + 1;
            Settings.ClickedAppsList = JsonConvert.SerializeObject(clicks);
        }

        private static Dictionary<string, int> ClickedApps()
        {
            return string.IsNullOrEmpty(Settings.ClickedAppsList) ? new Dictionary<string, int>()
                : JsonConvert.DeserializeObject<Dictionary<string, int>>(Settings.ClickedAppsList);
        }
    }
}
