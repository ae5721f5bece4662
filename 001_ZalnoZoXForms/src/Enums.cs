/*
 * Declares the enumerations shared across the app: spaces, service identifiers, profiles, mission,
 * assignment and expense codes, sex, document and attestation kinds, and payment types.
 */
namespace ZalnoZo.XForms
{
    // Member names are sent to or compared with the server through ToString(): keep their spelling.
    public enum AppEcpace { ADMINISTRATIF, MEDICAL, SOCIAL, DAY2DAY, MANAGER }

    /// <summary>
    /// Members run in the same order as AppEcpace, and AppsHelper casts one enum to the other by
    /// numeric value, so reordering either enum breaks that mapping.
    /// </summary>
    public enum LocalAppEcpace { Administratif, Medical, Social, DayToDay, Manager }

    /// <summary>
    /// Member names serve, through ToString, as the keys of the click counts stored as JSON in
    /// Settings.ClickedAppsList. Renaming a member therefore resets that app's count.
    /// </summary>
    public enum LocalAppNames
    {
        DonnesAdministratives, MELVOLIX_ETAT, DEM_ABSENCE, DECL_RECORE, RCAR, CouvertureMedicale, EtablissementSante,
        DemandeReservationHotel, PartenariatSocial, EPayment, DemandeAcces, ReservationSalleReunion, DemandesAbsecenseManager,
        MON_EQUIPE, HC_MISSIONS, DM, DECL_ENF, CHANG_ADRESSE, CHANG_RIB, CHGT_PHONE, DELEG_RESP, DemandeExcursion
    }

    public enum EnumProfile { EMPLOYE, MANAGER }

    public enum CodeTypeMission { A, C, E, F, R }

    public enum CodeTypeAffictation { SITE_AFFECT_DEPART, HORS_SITE_AFFECT_DEPART }

    public enum Type_Expense { HBGM, REST, IND_TRP }

    public enum SexeEnum { M, F }

    public enum EnumDocumentAttachement { RibDocumentAttachement, MariageDocumentAttachement, EnfantDocumentAttachement }

    public enum EnumWsAttestationType
    {
        XXOA_ATTESTATION_ACCID_TRAV, XXOA_ATTEST_NON_DEDUCTION, XXOA_ATTEST_NON_DEDUC_IMPOT,
        XXOA_ATTEST_SALAIRE_PERIODE, XXOCP_SS_PRELEVEMENT_IGR, XXOCP_SS_PRELEV_IGR_PERIODE
    }

    public enum EnumPayementType { LIGNE, DEMANDE }
}
