/*
 * Nests login results in three levels. A result holds profiles, and each profile holds an int
 * profil and its services. Each service carries codes, a name and its own id, plus a parent id
 * that is null when absent.
 */
using System.Collections.Generic;

namespace ZalnoZo.XForms.Models
{
    public class ResultatLogin
    {
        public List<DtoApiProfile> ListeServices { get; set; }
    }

    public class DtoApiProfile
    {
        public int profil { get; set; }
        public List<DtoApiProfilebyService> ListeServices { get; set; }
    }

    public class DtoApiProfilebyService
    {
        public string ParentCodeService { get; set; }
        public string CodeService { get; set; }
        public string CodeUnivers { get; set; }
        public string nom_service { get; set; }
        public int? ParentServiceId { get; set; }
        public int service_id { get; set; }
    }
}
