/*
 * Holds the detail of one mission order, with its route legs in TRAJET, and adds bindable display
 * values. The motorway-fee value is kept in step with OTHER_EXPENSE: reading prefers
 * OTHER_EXPENSE, and writing sets both and notifies the two properties that depend on it. Date
 * texts are reformatted with a strict dd-MM-yyyy HH:mm rule, and the night count and name get
 * formatted strings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Models
{
    public class DtoMissionDetailResponseApi : BindableObject
    {
        private string etatBackground = AppsHelper.LookupColor("Gray");
        private bool isCollapsed = false;
        /// <summary>
        /// Read only while OTHER_EXPENSE is null; once the data or the setter fills OTHER_EXPENSE,
        /// that value wins.
        /// </summary>
        private decimal? fraisAutorouteValue = null;

        public int TR_ID { get; set; }
        public int PK_ID { get; set; }
        public int MATRICULE { get; set; }
        public string NOM { get; set; }
        public string PRENOM { get; set; }
        public string STATUT { get; set; }
        public string CREATEUR { get; set; }
        public string DATE_DEMANDE { get; set; }
        public string WK_STATUS_CODE { get; set; }
        public string WF_STATUS_NAME { get; set; }
        public string WF_POSITION { get; set; }
        public string PROCESS_CODE { get; set; }
        public string PROCESS_NAME { get; set; }
        public string TYPE_MISSION { get; set; }
        public string OBJET_MISSION { get; set; }
        public string COMMENT_MISSION { get; set; }
        public string OBJET_MISSION_NAME { get; set; }
        public decimal? FRAIS_TOTAL_ESTIME { get; set; }
        public decimal? FRAIS_TOTAL_REMBOURSE { get; set; }
        public decimal? DISTANCE_TOTAL { get; set; }
        public decimal? TOTAL_NUITEES { get; set; }
        public decimal? OTHER_EXPENSE { get; set; }
        public List<FraisDeplacement> AUTRES_FRAIS { get; set; }
        public string START_DATE { get; set; }
        public string PARCOURS { get; set; }
        public string END_DATE { get; set; }
        public string LIGNE_MANAGERIALE { get; set; }

        public List<TrajetItem> TRAJET { get; set; }

        public decimal? FraisAutorouteValue
        {
            get
            {
                // OTHER_EXPENSE takes priority, so a freshly loaded detail shows its stored fee
                // without the setter having run.
                if (OTHER_EXPENSE is null)
                {
                    return fraisAutorouteValue;
                }
                else
                {
                    return OTHER_EXPENSE.Value;
                }
            }

            set
            {
                // The order matters: OTHER_EXPENSE is written before IsHasFraisAutoroute is
                // announced, so bound views read the new HasValue. Setting null clears
                // OTHER_EXPENSE and makes IsHasFraisAutoroute false.
                fraisAutorouteValue = value;
                OnPropertyChanged(nameof(FraisAutorouteValue));
                OTHER_EXPENSE = fraisAutorouteValue;
                OnPropertyChanged(nameof(IsHasFraisAutoroute));
            }
        }

        public bool IsCollapsed
        {
            get => isCollapsed;
            set
            {
                isCollapsed = value;
                OnPropertyChanged(nameof(IsCollapsed));
            }
        }

        public string TotalNuitesString
        {
            get
            {
                if (TOTAL_NUITEES is null)
                {
                    return "--";
                }
                else
                {
                    // The 0.## format drops trailing zeros and keeps at most two decimals, using
                    // the current culture's separator: 2.50 gives 2.5, 3 gives 3, and 1.256 gives
                    // 1.26.
                    return TOTAL_NUITEES.Value.ToString("0.##");
                }
            }
        }

        /// <summary>
        /// Date debut : dd-MM-yyyy HH:mm
        /// </summary>
        public string DateDebutString
        {
            get
            {
                // START_DATE must match dd-MM-yyyy HH:mm exactly; null or any other layout yields
                // the dashed placeholder. The time part is not shown.
                if (DateTime.TryParseExact(START_DATE, "dd-MM-yyyy HH:mm", CultureInfo.InvariantCulture,
                            DateTimeStyles.None, out var localTimeDateTime))
                {
                    return localTimeDateTime.ToString("dd/MM/yyyy");
                }
                else
                {
                    return "--/--/----";
                }
            }
        }

        /// <summary>
        /// Date fin : dd-MM-yyyy HH:mm
        /// </summary>
        public string DateFinString
        {
            get
            {
                if (DateTime.TryParseExact(END_DATE, "dd-MM-yyyy HH:mm", CultureInfo.InvariantCulture,
                            DateTimeStyles.None, out var localTimeDateTime))
                {
                    return localTimeDateTime.ToString("dd/MM/yyyy");
                }
                else
                {
                    return "--/--/----";
                }
            }
        }

        public string EtatBackground { get => etatBackground; set => etatBackground = value; }

        public string ParcoursString => PARCOURS?.Replace('/', '|');

        public string FullName => NOM + " " + PRENOM;

        /// <summary>
        /// Reflects OTHER_EXPENSE directly. Assigning OTHER_EXPENSE itself raises no notification;
        /// only the FraisAutorouteValue setter does.
        /// </summary>
        public bool IsHasFraisAutoroute { get => OTHER_EXPENSE.HasValue; }
    }

    public class FraisDeplacement
    {
    }
}
