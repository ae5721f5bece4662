/*
 * Represents one business-trip list row and adds display helpers. Start and end texts in
 * dd-MM-yyyy HH:mm become day-first date strings, with a dashed placeholder when parsing fails.
 * Deriving from BindableObject lets the collapse flag notify bound views.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Models
{
    public class DtoApiDeplacementListe : BindableObject
    {
        private bool isCollapsed = false;
        private string etatBackground = AppsHelper.LookupColor("Gray");

        public string TrId { get; set; }
        public string CodeService { get; set; }
        public int CodeUnivers { get; set; }
        public string ServiceName { get; set; }
        public string TypeMission { get; set; }
        public string ObjetMission { get; set; }
        public string DateDebut { get; set; }
        public string DateFin { get; set; }
        public string CodeCategorieStatut { get; set; }
        public string LibelleStatut { get; set; }
        public string Parcours { get; set; }
        public string Rembourssement { get; set; }
        public bool? IsApprobateur { get; set; }
        public string Nom { get; set; }
        public string Prenom { get; set; }

        public bool IsCollapsed
        {
            get => isCollapsed;
            set
            {
                isCollapsed = value;
                OnPropertyChanged(nameof(IsCollapsed));
            }
        }

        /// <summary>
        /// Date debut : dd-MM-yyyy HH:mm
        /// </summary>
        public string DateDebutString
        {
            get
            {
                // This is an exact parse with the invariant culture: any other layout, or null,
                // gives the placeholder instead of throwing.
                if (DateTime.TryParseExact(DateDebut, "dd-MM-yyyy HH:mm", CultureInfo.InvariantCulture,
                            DateTimeStyles.None, out var localTimeDateTime))
                {
                    // The slash in this custom format becomes the current culture's date
                    // separator, and the time part of the input is dropped.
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
                if (DateTime.TryParseExact(DateFin, "dd-MM-yyyy HH:mm", CultureInfo.InvariantCulture,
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

        /// <summary>
        /// A null Parcours stays null; otherwise each slash becomes a vertical bar, so A/B/C reads
        /// A|B|C.
        /// </summary>
        public string ParcoursString => Parcours?.Replace('/', '|');

        /// <summary>
        /// Null parts join as empty text, which leaves a stray space.
        /// </summary>
        public string FullName => Nom + " " + Prenom;

        /// <summary>
        /// Returns service name, mission object, route and reimbursement in that fixed order; any
        /// entry may be null.
        /// </summary>
        public string[] GetFusion()
        {
            return new string[] { ServiceName, ObjetMission, Parcours, Rembourssement };
        }
    }
}
