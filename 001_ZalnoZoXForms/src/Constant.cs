/*
 * Holds fixed values the app sends or compares: messaging and request-type codes, a file-upload
 * count and allowed extensions, field names and fixed values for a hosted payment form, and HTML
 * title fragments. Every member is const, so values are copied into referencing code at compile
 * time, and there is no state or call order to respect.
 */
using System;
using System.Dynamic;
using System.Reflection.Emit;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using System.Net.Http;
using System.Net.Http.Headers;

namespace ZalnoZo.XForms
{
    public class Constant
    {
        public const string GOOGLE_MAPS_IOS_API_KEY = "GOOGLE_MAPS_IOS_API_KEY";
        public const string GOOGLE_MAPS_ANDROID_API_KEY = "GOOGLE_MAPS_ANDROID_API_KEY";

        public const string AppCenterAnalyticsIos = "";
        public const string AppCenterAnalyticsAndroid = "";

        //Messages d'attente code
        public const string ValidationMachine = "ValidationMachine";
        public const string ATT_VAL_MACHINE = "ATT_VAL_MACHINE";
        public const string ATTENTE_CODE_VAL = "ATTENTE_CODE_VAL";
        /// <summary>
        /// Unlike the three keys above, this value is not the member's own name, so text matching
        /// must go through the constant.
        /// </summary>
        public const string ATT_VAL_MACHINE_SMS = "MELVOLIXGroup";


        public const string MRHSession = "MRHSession";

        /// <summary>
        /// These request-type codes have values that differ from the member names; for example,
        /// DeclarerNaissance is DECL_ENF and DeclarerMariage is DM, so compare against the
        /// constants, not the names.
        /// </summary>
        public const string DeclarerNaissance = "DECL_ENF";
        public const string DeclarerMariage = "DM";
        public const string ChangeAdresse = "CHANG_ADRESSE";
        public const string ChangerRIB = "CHANG_RIB";
        public const string ChangerTel = "CHGT_PHONE";
        public const string DemandeAbsence = "DEM_ABSENCE";
        public const string Hc_Missions = "HC_MISSIONS";

        /// <summary>
        /// These five, unlike the codes above, hold their own names as values.
        /// </summary>
        public const string DemandeAcces = "DemandeAcces";
        public const string ReservationSalleReunion = "ReservationSalleReunion";
        public const string Restauration = "Restauration";
        public const string Bibliotheque = "Bibliotheque";
        public const string DemandeReservationHotel = "DemandeReservationHotel";

        public const string OCPETAT = "MELVOLIX_ETAT";

        public const int MAX_FILE_UPLOAD_WS = 10;
        /// <summary>
        /// Extensions are upper case with leading dots and separated by |, so a file's extension
        /// must be upper-cased before matching; for example, report.pdf gives .pdf, then .PDF,
        /// which is in the list.
        /// </summary>
        public const string AUTHORIZED_FILE_EXTS = ".DOC|.DOCX|.JPEG|.JPG|.PDF|.PNG|.PPT|.PPTX|.XLS|.XLSX|.BMP";
        /// <summary>
        /// Picture subset of the list above; .BMP appears only in the file list.
        /// </summary>
        public const string AUTHORIZED_PICTURE_EXTS = ".JPEG|.JPG|.PNG";

        /*CMI Payment Gateway parameters*/
        // the names are provided by the CMI. Do not change them
        public const String CMI_NAME_CLIENTID = "clientid";
        /// <summary>
        /// Spell these exactly as written, including the mixed case of TranType and BillToName.
        /// </summary>
        public const String CMI_NAME_AMOUNT = "amount";
        public const String CMI_NAME_OKURL = "okUrl";
        public const String CMI_NAME_FAILURL = "failUrl";
        public const String CMI_NAME_CALLBACKURL = "callbackUrl";
        public const String CMI_NAME_TRANTYPE = "TranType";
        public const String CMI_NAME_CURRENCY = "currency";
        public const String CMI_NAME_RND = "rnd";
        public const String CMI_NAME_STORETYPE = "storetype";
        public const String CMI_NAME_LANG = "lang";
        public const String CMI_NAME_HASHALGO = "hashAlgorithm";
        public const String CMI_NAME_BILLTONAME = "BillToName";
        public const String CMI_NAME_OID = "oid";
        public const String CMI_NAME_EMAIL = "email";
        public const String CMI_NAME_HASH = "hash";

        //value CMI
        public const String CMI_VALUE_CLIENTID = "CMI_CLIENT_ID";
        /// <summary>
        /// Success and failure redirects point to the same page.
        /// </summary>
        public const String CMI_VALUE_OKURL = "https://www.corporate.example/Ok-Fail.aspx";
        public const String CMI_VALUE_FAILURL = "https://www.corporate.example/Ok-Fail.aspx";
        public const String CMI_VALUE_CALLBACKURL = "https://www.corporate.example/callback.aspx";
        public const String CMI_VALUE_TRANTYPE = "PreAuth";
        public const String CMI_VALUE_CURRENCY = "504";
        public const String CMI_VALUE_STORETYPE = "3D_PAY_HOSTING";
        public const String CMI_VALUE_LANG = "fr";
        public const String CMI_VALUE_HASHALGO = "ver3";



        /// <summary>
        /// These are HTML title elements rather than addresses; F5Error uses a typographic dash and
        /// apostrophe, so matching needs those exact characters.
        /// </summary>
        public const String F5Expired = @"<title>api.corporate.example</title>";
        public const String F5Error = "<title>BIG IP – Page d’erreur</title>";
    }
}
