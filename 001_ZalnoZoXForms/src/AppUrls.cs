/*
 * Collects the server addresses the app calls as public string constants: a few standalone
 * addresses, two roots, and endpoint paths built by compile-time concatenation onto BaseUrl. The
 * paths are grouped by feature: login, password change, dashboard, administrative requests, hotel
 * bookings, IT access, meeting rooms and online payment. Nothing here holds state or runs code,
 * and callers read the constants directly. Const values are copied into referencing code when it
 * compiles, so changing a root means rebuilding every project that uses these names, not only this
 * one.
 */
namespace ZalnoZo.XForms
{
    /// <summary>
    /// It has only const fields and no methods, so an instance offers nothing beyond what
    /// AppUrls.Name access already gives.
    /// </summary>
    public class AppUrls
    {
        /// <summary>
        /// Standalone address, not combined with either root below.
        /// </summary>
        public const string MELVOLIXGroupURL = "https://www.corporate.example";

        /// <summary>
        /// Root for F5Url, F5ExperedUrl and F5vdeskUrl only; the rest of the class builds on
        /// BaseUrl.
        /// </summary>
        public const string BaseUrlF5 = "https://api.corporate.example/";

        /// <summary>
        /// Must keep its trailing slash, because each path below is appended with no leading slash.
        /// BaseUrl + "Token" therefore ends in /Token; without the slash the host and Token would
        /// run together into one name.
        /// </summary>
        public const string BaseUrl = "https://api.corporate.example/";

        //Paiement en ligne
        public const string CMIPayement = "https://testpayment.cmi.co.ma/fim/est3Dgate";

        //Photo de profil de l'utilisateur
        public const string BaseUrlPhoto = BaseUrl + "mobileapi";

        //Login POSTString
        public const string POSTLoginNotAD = BaseUrl + "IAToken";

        //Login POST AD
        public const string POSTLoginAD = BaseUrl + "ADToken";

        /// <summary>
        /// Third login target beside IAToken and ADToken, differing only in the last path segment.
        /// </summary>
        public const string POSTLoginProd = BaseUrl + "Token";

        /// <summary>
        /// The same trailing-slash rule applies to BaseUrlF5, since my.policy is appended directly.
        /// </summary>
        public const string F5Url = BaseUrlF5 + "my.policy";
        public const string F5ExperedUrl = BaseUrlF5 + "my.logout";
        public const string F5vdeskUrl = BaseUrlF5 + "vdesk/hangup.php3";

        /// <summary>
        /// Plain text value rather than an address; it is not built from either root.
        /// </summary>
        public const string AppHash = "APP_HASH";

        /// <summary>
        /// Both password-change paths share the mobileapi/Users/ prefix.
        /// </summary>
        public const string SendSMSForChangePassword = BaseUrl + "mobileapi/Users/SendOTPForChangePassword";

        public const string ChangeUserPassword = BaseUrl + "mobileapi/Users/ChangeUserPassword";

        //Dashboard
        public const string GetDemandesList = BaseUrl + "mobileapi/Dashboard/DemandesList";
        /// <summary>
        /// Each dashboard path ends in its member name without any Get prefix; for example,
        /// GetDemandesList ends in DemandesList.
        /// </summary>
        public const string GetWsDemandesList = BaseUrl + "mobileapi/Dashboard/WsDemandesList";
        public const string GetShortDashoardDetails = BaseUrl + "mobileapi/Dashboard/ShortDashoardDetails";
        public const string AccepterMentionCNDPMobile = BaseUrl + "mobileapi/Dashboard/AccepterMentionCNDPMobile";



        //Espace Administratif - Profile
        public const string GetProfile = BaseUrl + "mobileapi/Administratif/Profile";
        /// <summary>
        /// Every path in the administrative groups, down to GetListeDeplacementManager, repeats
        /// mobileapi/Administratif/ in its own literal, so renaming that server controller means
        /// editing each line rather than one shared value.
        /// </summary>
        public const string GetDemandesDonneePersonnelle = BaseUrl + "mobileapi/Administratif/ListeDemandesDonneePersonnelle";
        public const string InitDonneePersonnelle = BaseUrl + "mobileapi/Administratif/InitDonneePersonnelle";
        public const string DeclarerEnfant = BaseUrl + "mobileapi/Administratif/DeclarerEnfant";
        public const string DeclarerMariage = BaseUrl + "mobileapi/Administratif/DeclarerMariage";
        public const string ChangerAdresse = BaseUrl + "mobileapi/Administratif/ChangerAdresse";
        public const string ChangerRib = BaseUrl + "mobileapi/Administratif/ChangerRib";
        public const string ChangerTel = BaseUrl + "mobileapi/Administratif/ChangerTel";
        public const string ChangementAdresseDetails = BaseUrl + "mobileapi/Administratif/ChangementAdresseDetails";
        public const string ChangementRIBDetails = BaseUrl + "mobileapi/Administratif/ChangementRIBDetails";
        public const string DeclarerMariageDetails = BaseUrl + "mobileapi/Administratif/DeclarerMariageDetails";
        public const string DeclarerEnfantDetails = BaseUrl + "mobileapi/Administratif/DeclarerEnfantDetails";
        public const string AttacherPJ = BaseUrl + "mobileapi/Administratif/AttacherPJ";
        public const string TelechargerPj = BaseUrl + "mobileapi/Administratif/TelechargerPj";


        //Espace Administratif - Attestations
        public const string GetListeAttestations = BaseUrl + "mobileapi/Administratif/ListeAttestations";
        /// <summary>
        /// Member names and path segments diverge here: GetTypeAttestations targets
        /// InitAttestation, so search by path text when matching a constant to a server route.
        /// </summary>
        public const string GetTypeAttestations = BaseUrl + "mobileapi/Administratif/InitAttestation";
        public const string DemanderAttestation = BaseUrl + "mobileapi/Administratif/DemanderAttestation";
        public const string AttestationDetails = BaseUrl + "mobileapi/Administratif/AttestationDetails";


        //Espace Administratif - Absences
        public const string GetListeAbsences = BaseUrl + "mobileapi/Administratif/ListeAbsences";
        public const string InitAbsence = BaseUrl + "mobileapi/Administratif/InitAbsence";
        public const string DemanderAbsence = BaseUrl + "mobileapi/Administratif/DemanderAbsence";
        public const string AbsenceDetails = BaseUrl + "mobileapi/Administratif/AbsenceDetails";
        public const string AbsenceValideDetails = BaseUrl + "mobileapi/Administratif/AbsenceValideDetails";

        //Espace Administratif - Deplacements
        public const string GetListeDeplacement = BaseUrl + "mobileapi/Administratif/ListeDeplacements";
        public const string GetDeplacementDetails = BaseUrl + "mobileapi/Administratif/DeplacementDetails";
        public const string GetInitCreateDeplacement = BaseUrl + "mobileapi/Administratif/InitDeplacement";
        public const string GetInitEditDeplacement = BaseUrl + "mobileapi/Administratif/InitDeplacement";
        /// <summary>
        /// Add and edit use Mission segments (AjouterMission, ModifierMission) although the
        /// constants say Deplacement.
        /// </summary>
        public const string PostAddDeplacement = BaseUrl + "mobileapi/Administratif/AjouterMission";
        public const string PostEditDeplacement = BaseUrl + "mobileapi/Administratif/ModifierMission";
        /// <summary>
        /// The weather lookup lives under the Administratif controller as MeteoParCoordonnees,
        /// despite its English member name.
        /// </summary>
        public const string GetWeatherByCoordinates = BaseUrl + "mobileapi/Administratif/MeteoParCoordonnees";
        public const string PostDeletePJ = BaseUrl + "mobileapi/Administratif/SupprimerPJ";
        /// <summary>
        /// This is distinct from ExecuteActionManager below: this path ends in
        /// ExecuteActionManagerDeplacement, so picking the other constant reaches a different
        /// route.
        /// </summary>
        public const string PostExecuteActionManager = BaseUrl + "mobileapi/Administratif/ExecuteActionManagerDeplacement";

        //Espace Administratif - Demande
        public const string GetListeAbsencesManager = BaseUrl + "mobileapi/Administratif/ListeAbsencesManager";
        /// <summary>
        /// Manager-side counterparts of the absence and trip lists above.
        /// </summary>
        public const string ExecuteActionManager = BaseUrl + "mobileapi/Administratif/ExecuteActionManager";
        public const string GetListeDeplacementManager = BaseUrl + "mobileapi/Administratif/ListeDeplacementsManager";


        //Convention Hotelier
        public const string GetConventionHoteliere = BaseUrl + "mobileapi/ConventionHoteliere/Catalogue";
        /// <summary>
        /// Hotel booking paths share mobileapi/ConventionHoteliere/, and several members use
        /// different words from their segments; for example, ReserverHotel targets Reserver and
        /// GetConventionHoteliere targets Catalogue.
        /// </summary>
        public const string GetHistoriqueReservation = BaseUrl + "mobileapi/ConventionHoteliere/HistoriqueReservation";
        public const string GetDetailsReservation = BaseUrl + "mobileapi/ConventionHoteliere/Details";
        public const string ReserverHotel = BaseUrl + "mobileapi/ConventionHoteliere/Reserver";
        public const string EnvoyerReservation = BaseUrl + "mobileapi/ConventionHoteliere/EnvoyerReservation";
        public const string EnregistrerReservation = BaseUrl + "mobileapi/ConventionHoteliere/EnregistrerReservation";
        public const string SplitReservation = BaseUrl + "mobileapi/ConventionHoteliere/SplitReservation";
        /// <summary>
        /// AccepterReservation and RefuserReservation target AccepterProposition and
        /// RefuserProposition, not Reservation segments.
        /// </summary>
        public const string AccepterReservation = BaseUrl + "mobileapi/ConventionHoteliere/AccepterProposition";
        public const string RefuserReservation = BaseUrl + "mobileapi/ConventionHoteliere/RefuserProposition";
        public const string AnnulerReservation = BaseUrl + "mobileapi/ConventionHoteliere/Annuler";
        public const string SupprimerReservation = BaseUrl + "mobileapi/ConventionHoteliere/Supprimer";
        public const string TelechargerVoucherReservation = BaseUrl + "mobileapi/ConventionHoteliere/TelechargerVoucher";

        // Partenariat social et mutuelle

        public const string GetPartenariats = BaseUrl + "PartenariatSocial/getPartenariats";
        /// <summary>
        /// Unlike the groups around them, GetPartenariats, GetCouvertureMedical and
        /// GetEtablissementSante are appended straight to BaseUrl with no mobileapi/ segment.
        /// </summary>
        public const string GetCouvertureMedical = BaseUrl + "CouvertureMedicale/getData";
        public const string GetEtablissementSante = BaseUrl + "EtablissementSante/getEtablissements";

        //Acces Informatique
        public const string InitierCreateDemandeAcces = BaseUrl + "mobileapi/DemandeAcces/InitierCreate";
        /// <summary>
        /// Access-request paths sit under mobileapi/DemandeAcces/, and member names differ from
        /// segments in places: the list is Historique and EnvoyerDemandeAcces targets Send.
        /// </summary>
        public const string CreateDemandeAcces = BaseUrl + "mobileapi/DemandeAcces/Create";
        public const string InitierEditDemandeAcces = BaseUrl + "mobileapi/DemandeAcces/InitierEdit";
        public const string EditDemandeAcces = BaseUrl + "mobileapi/DemandeAcces/Edit";
        public const string GetListDemandeAcces = BaseUrl + "mobileapi/DemandeAcces/Historique";
        public const string AnnulerDemandeAcces = BaseUrl + "mobileapi/DemandeAcces/Annuler";
        public const string EnvoyerDemandeAcces = BaseUrl + "mobileapi/DemandeAcces/Send";

        //Reservation salle de reunion
        public const string InitierCreateDemandeSalleReunion = BaseUrl + "mobileapi/DemandeSalleReunion/InitierCreate";
        /// <summary>
        /// Meeting-room paths mirror the access-request group segment for segment, without Send.
        /// </summary>
        public const string CreateDemandeSalleReunion = BaseUrl + "mobileapi/DemandeSalleReunion/Create";
        public const string InitierEditDemandeSalleReunion = BaseUrl + "mobileapi/DemandeSalleReunion/InitierEdit";
        public const string EditDemandeSalleReunion = BaseUrl + "mobileapi/DemandeSalleReunion/Edit";
        public const string GetListDemandeSalleReunion = BaseUrl + "mobileapi/DemandeSalleReunion/Historique";
        public const string AnnulerDemandeSalleReunion = BaseUrl + "mobileapi/DemandeSalleReunion/Annuler";

        //CNPD
        public const string GetCNPD = "https://terms.corporate.example/cndp.html";

        //Paiement en ligne
        public const string RequestPayment = "https://testpayment.cmi.co.ma/fim/est3Dgate";
        //Paiement en ligne
        public const string GetListDemandePaiementEnLigne = BaseUrl + "mobileapi/Epaiement/MesDemandes";
        public const string GetListMesPaiementEnLigne = BaseUrl + "mobileapi/Epaiement/MesPaiments";
        /// <summary>
        /// GetDemandePaiementDetails targets InitEditDemande and AddPaiement targets
        /// AjouterPaiement, so these names don't mirror their routes.
        /// </summary>
        public const string GetDemandePaiementDetails = BaseUrl + "mobileapi/Epaiement/InitEditDemande";
        public const string CancelDemandePaiement = BaseUrl + "mobileapi/Epaiement/Annuler";
        public const string AddPaiement = BaseUrl + "mobileapi/Epaiement/AjouterPaiement";
        /// <summary>
        /// This is a payment step on the app's own API root, separate from the gateway addresses
        /// held in RequestPayment and CMIPayement.
        /// </summary>
        public const string PaiementCMI = BaseUrl + "mobileapi/Epaiement/PayerCMI";
        public const string GetDetailLignPaiement = BaseUrl + "mobileapi/Epaiement/DetailsLigne";
    }
}
