/*
 * Data holders for one trip segment of a mission. They carry the lists offered for departure and
 * arrival sites and for lodging, meals and transport, the values chosen among them, and a comment.
 * A separate class describes a pair of sites as returned by the server.
 */
using System;
using System.Collections.Generic;

namespace ZalnoZo.XForms.Models
{
    public class DtoAddTraject
    {
        public string InstanceId { get; set; }
        public int Order { get; set; }
        public bool IsEditMode { get; set; }
        public bool IsDetailMode { get; set; }
        /// <summary>
        /// Sites use ListSites, while lodging, meals and transport use the shared key/value type.
        /// </summary>
        public List<ListSites> DepartureTrajectSitesList { get; set; }
        public List<ListSites> ArrivalTrajectSitesList { get; set; }
        public List<DtoApiWsKeyValue> HebergementTrajectList { get; set; }
        public List<DtoApiWsKeyValue> RestarantTrajectList { get; set; }
        public List<DtoApiWsKeyValue> TransportTrajectList { get; set; }
        public ListSites SelectedTrajectDepartureSite { get; set; }
        public ListSites SelectedTrajectArrivalSite { get; set; }
        /// <summary>
        /// These dates are not nullable, so they hold DateTime.MinValue until they are set.
        /// </summary>
        public DateTime SelectedTrajectDepartureDate { get; set; }
        public DateTime SelectedTrajectArrivalDate { get; set; }
        public DtoApiWsKeyValue SelectedTrajectHebergement { get; set; }
        public DtoApiWsKeyValue SelectedTrajectRestarant { get; set; }
        public DtoApiWsKeyValue SelectedTrajectTransport { get; set; }
        public string AddedTrajectComment { get; set; }
    }

    public class ListSites
    {
        public int SiteId { get; set; }
        public string SiteLibelle { get; set; }
        public string SiteGPS { get; set; }
    }

    /// <summary>
    /// Describes a pair of sites: each end's id, label and GPS text, whether the departure site
    /// handles transport, whether the arrival site handles lodging and meals, and an estimated time
    /// as an integer.
    /// </summary>
    public class DtoDistanceSitesDeplacementApi
    {
        public int SiteDepartId { get; set; }
        public string SiteDepartLibelle { get; set; }
        public string GPSDepart { get; set; }
        public bool SiteDepartGereTransport { get; set; }
        public int SiteArriveId { get; set; }
        public string SiteArriveLibelle { get; set; }
        public string GPSArrive { get; set; }
        public bool SiteArriveGereHebegement { get; set; }
        public bool SiteArriveGereRestauration { get; set; }
        public int TempsEstime { get; set; }
    }
}
