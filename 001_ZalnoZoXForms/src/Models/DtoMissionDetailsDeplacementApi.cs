/*
 * Bundles a mission's detail with its workflow history, steps, download rights and files. Each
 * workflow entry picks a resource colour from IsActive. The bundle allows a motorway fee based on
 * that history plus StatutUpdatable, and also gives the answer as a colour key.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Models
{
    public class DtoApiWsWorkflowDeplacement
    {
        public string NOM_GROUPE { get; set; }
        public int ORDRE_GROUPE { get; set; }
        public bool IsActive { get; set; } // is step reached or not
        public string Comment { get; set; }
        public bool IsHasComment => !string.IsNullOrEmpty(Comment);
        public bool IsHasSeparator { get; set; } = true;
        public int Order { get; set; }

        /// <summary>
        /// Inactive ? border color : blue color
        /// </summary>
        public Color FlowBackgroundColor
        {
            get
            {
                // Inactive entries use the BorderColor resource and active ones BlueColor. Both
                // keys must exist in Application.Current.Resources, or the lookup throws.
                if (!IsActive)
                {
                    return (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["BorderColor"];
                }

                return (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["BlueColor"];
            }
        }
    }

    public class DtoApiWsDeplacementDetails
    {
        public DtoMissionDetailResponseApi DetailsMission { get; set; }
        public List<DtoApiWsWorkflowDeplacement> ListeWorkflowHistorique { get; set; }
        public List<DtoApiWsKeyValue> ListSteps { get; set; }
        public bool CanDownloadOM { get; set; }
        public bool CanDownloadMSDF { get; set; }
        public bool StatutUpdatable { get; set; }
        public DtoWsTransactionAttachementDocumentApi OMFile { get; set; }
        public DtoWsTransactionAttachementDocumentApi MSDFFile { get; set; }
        public List<DtoWsTransactionAttachementDocumentApi> AttachedFiles { get; set; }
        public bool CanAddFraisAutoroute
        {
            get
            {
                // True when some active entry has ORDRE_GROUPE 2 or more; the sort does not change
                // that test. With groups 1 and 2 active it is true; with group 2 inactive and
                // nothing higher active it is false. A null history throws.
                var isApprouved = ListeWorkflowHistorique.OrderBy(x => x.ORDRE_GROUPE)
                                                .LastOrDefault(o => o.ORDRE_GROUPE >= 2 && o.IsActive) != null;
                return isApprouved && StatutUpdatable;
            }
        }
        public string AddFraisAutorouteColor
        {
            get
            {
                // Gray when the fee cannot be added and BlueColor otherwise, re-evaluated from
                // CanAddFraisAutoroute on every read.
                if (!CanAddFraisAutoroute)
                {
                    return AppsHelper.LookupColor("Gray");
                }
                return AppsHelper.LookupColor("BlueColor");
            }
        }
    }
}
