/*
 * Models one route leg of a mission together with its cost lines, and adapts it for editing views.
 * Date texts arrive either in ISO form with a T or as MM/dd/yyyy HH:mm:ss. DateDepart and
 * DateArrive read both forms, and GetSaveModel rewrites the second form into ISO text before
 * building the save request. Setting SelectedMode (0 lodging, 1 meals, 2 transport) copies that
 * mode's name and matching cost amount from FRAIS into two bindable properties, and the collapse
 * flag drives an arrow angle.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Models
{
    public class TrajetItem : BindableObject
    {
        private bool isCollapsed = false;
        /// <summary>
        /// Starts at 0, but the name and amount are filled only when the SelectedMode setter runs,
        /// so they stay null and 0 until a mode is set.
        /// </summary>
        private int selectedMode = 0;
        private string selectedModeName;
        private decimal selectedExpenseFraisAmount;

        #region Standard API properties

        public int? TRAJET_ID { get; set; }
        public int? ORDRE_MISSION_PK_ID { get; set; }
        public int SITE_DEPART { get; set; }
        public int SITE_DESTINATION { get; set; }
        public string SITE_DEPART_NAME { get; set; }
        public string SITE_DESTINATION_NAME { get; set; }
        public decimal? TOTAL_FRAIS_TRAJET { get; set; }
        public decimal? DISTANCE { get; set; }
        public decimal? NUITEES { get; set; }
        public string DATE_HEURE_DEPART { get; set; }
        public string DATE_HEURE_ARRIVE { get; set; }
        public string MODE_TRANSPORT { get; set; }
        public string MODE_HEBERGEMENT { get; set; }
        public string MODE_RESTAURATION { get; set; }
        public string MODE_TRANSPORT_NAME { get; set; }
        public string MODE_HEBERGEMENT_NAME { get; set; }
        public string MODE_RESTAURATION_NAME { get; set; }
        public string COMMENT_TRAJET { get; set; }
        public string DETAILS_TRANSPORT { get; set; }
        public string DETAILS_HEBERGEMENT { get; set; }
        public string DETAILS_RESTAURATION { get; set; }
        public int ORDRE_TRAJET { get; set; }
        public List<FraiItem> FRAIS { get; set; }

        #endregion Standard API properties

        /// <summary>
        /// Builds the request sent when saving the leg. Only ids, order, sites, the two dates, the
        /// three mode codes and the comment are copied; names, totals, FRAIS and view-only fields
        /// are left out.
        /// </summary>
        public DtoDetailTrajetRequest GetSaveModel()
        {
            var dateDepart = DATE_HEURE_DEPART;
            var dateArriver = DATE_HEURE_ARRIVE;
            // A T marks text already in ISO form, which passes through unchanged. Both date texts
            // must be non-null because Contains is called on them.
            if (!DATE_HEURE_DEPART.Contains("T"))
            {
                // With this layout, month 03 day 15 at 08:30:00 becomes …-03-15T08:30:00Z. The Z
                // is literal text, and no time zone conversion happens. A failed parse leaves
                // DateTime.MinValue, which is written as 0001-01-01T00:00:00Z.
                DateTime.TryParseExact(DATE_HEURE_DEPART, "MM/dd/yyyy HH:mm:ss",
                                CultureInfo.InvariantCulture, DateTimeStyles.None, out var date);
                dateDepart = date.ToString("yyyy-MM-ddTHH:mm:ssZ");
            }

            if (!DATE_HEURE_ARRIVE.Contains("T"))
            {
                DateTime.TryParseExact(DATE_HEURE_ARRIVE, "MM/dd/yyyy HH:mm:ss",
                                CultureInfo.InvariantCulture, DateTimeStyles.None, out var date);
                dateArriver = date.ToString("yyyy-MM-ddTHH:mm:ssZ");
            }

            return new DtoDetailTrajetRequest
            {
                TRAJET_ID = TRAJET_ID,
                ORDRE_MISSION_PK_ID = ORDRE_MISSION_PK_ID,
                ORDRE_TRAJET = ORDRE_TRAJET,
                SITE_DEPART = SITE_DEPART,
                SITE_DESTINATION = SITE_DESTINATION,
                DATE_HEURE_DEPART = dateDepart,
                DATE_HEURE_ARRIVE = dateArriver,
                MODE_TRANSPORT = MODE_TRANSPORT,
                MODE_HEBERGEMENT = MODE_HEBERGEMENT,
                MODE_RESTAURATION = MODE_RESTAURATION,
                COMMENT_TRAJET = COMMENT_TRAJET,
            };
        }

        public string[] GetFusion()
        {
            return new string[] { SITE_DEPART_NAME, SITE_DESTINATION_NAME };
        }

        public DateTime DateDepart
        {
            get
            {
                var tryParsed = new DateTime();
                // The T test picks the parser: ISO yyyy-MM-ddTHH:mm:ss with no zone suffix, or
                // otherwise MM/dd/yyyy HH:mm:ss. Both use the invariant culture.
                if (DATE_HEURE_DEPART.Contains("T"))
                {
                    if (DateTime.TryParseExact(DATE_HEURE_DEPART, "yyyy-MM-ddTHH:mm:ss",
                            CultureInfo.InvariantCulture, DateTimeStyles.None, out tryParsed))
                    { return tryParsed; }
                }
                else
                {
                    if (DateTime.TryParseExact(DATE_HEURE_DEPART, "MM/dd/yyyy HH:mm:ss",
                            CultureInfo.InvariantCulture, DateTimeStyles.None, out tryParsed))
                    { return tryParsed; }
                }

                // Unparseable text yields DateTime.MinValue rather than an exception; null text
                // throws at the Contains check. DateArrive applies the same rule to the arrival
                // text.
                return default;
            }
        }

        public DateTime DateArrive
        {
            get
            {
                var tryParsed = new DateTime();
                if (DATE_HEURE_ARRIVE.Contains("T"))
                {
                    if (DateTime.TryParseExact(DATE_HEURE_ARRIVE, "yyyy-MM-ddTHH:mm:ss",
                            CultureInfo.InvariantCulture, DateTimeStyles.None, out tryParsed))
                    { return tryParsed; }
                }
                else
                {
                    if (DateTime.TryParseExact(DATE_HEURE_ARRIVE, "MM/dd/yyyy HH:mm:ss",
                            CultureInfo.InvariantCulture, DateTimeStyles.None, out tryParsed))
                    { return tryParsed; }
                }

                return default;
            }
        }

        public bool IsCollapsed
        {
            get => isCollapsed;
            set
            {
                isCollapsed = value;
                OnPropertyChanged(nameof(IsCollapsed));
                // ArrowRotation is computed from isCollapsed, so it has to be announced here for
                // bound arrows to turn.
                OnPropertyChanged(nameof(ArrowRotation));
            }
        }

        public int SelectedMode
        {
            get => selectedMode;
            set
            {
                selectedMode = value;
                OnPropertyChanged(nameof(SelectedMode));

                // Codes 0, 1 and 2 map to lodging, meals and transport. Any other value is stored
                // and announced but leaves the previous name and amount in place.
                switch (selectedMode)
                {
                    case 0:
                        SelectedModeName = MODE_HEBERGEMENT_NAME;
                        // Takes the amount of the first FRAIS line whose TYPE_EXPENSE_CODE equals
                        // the enum member name. A null FRAIS list, no match or a null amount all
                        // give 0.
                        SelectedExpenseFraisAmount = FRAIS?.FirstOrDefault(x => x.TYPE_EXPENSE_CODE == Type_Expense.HBGM.ToString())?.EXPENSE_AMOUNT ?? 0;
                        break;
                    case 1:
                        SelectedModeName = MODE_RESTAURATION_NAME;
                        SelectedExpenseFraisAmount = FRAIS?.FirstOrDefault(x => x.TYPE_EXPENSE_CODE == Type_Expense.REST.ToString())?.EXPENSE_AMOUNT ?? 0;
                        break;
                    case 2:
                        SelectedModeName = MODE_TRANSPORT_NAME;
                        SelectedExpenseFraisAmount = FRAIS?.FirstOrDefault(x => x.TYPE_EXPENSE_CODE == Type_Expense.IND_TRP.ToString())?.EXPENSE_AMOUNT ?? 0;
                        break;
                    default:
                        break;
                }
            }
        }

        public string SelectedModeName
        {
            get => selectedModeName;
            set
            {
                selectedModeName = value;
                OnPropertyChanged(nameof(SelectedModeName));
            }
        }

        public decimal SelectedExpenseFraisAmount
        {
            get => selectedExpenseFraisAmount;
            set
            {
                selectedExpenseFraisAmount = value;
                OnPropertyChanged(nameof(SelectedExpenseFraisAmount));
            }
        }
        /// <summary>
        /// Gives 0 degrees when expanded and 180 when collapsed.
        /// </summary>
        public int ArrowRotation => isCollapsed == false ? 0 : 180;

        #region for ux view

        /// <summary>
        /// InstanceId and IsNewItem serve only the views and are not copied by GetSaveModel.
        /// </summary>
        public string InstanceId { get; set; }

        public bool IsNewItem { get; set; }

        #endregion for ux view

        public LatLongItem SiteDepartGps { get; set; }

        public LatLongItem SiteArriveGps { get; set; }
    }

    public class LatLongItem
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }

    /// <summary>
    /// One cost line of a leg, matched by TYPE_EXPENSE_CODE; quantity and amount may be null.
    /// </summary>
    public class FraiItem
    {
        public int TRAJET_ID { get; set; }

        public string TYPE_EXPENSE_CODE { get; set; }

        public decimal? EXPENSE_QUANTITY { get; set; }

        public decimal? EXPENSE_AMOUNT { get; set; }

        public int ORDRE_MISSION_PK_ID { get; set; }
    }
}
