/*
 * Identifies a file to download by its attachment id and name.
 */
namespace ZalnoZo.XForms.Models
{
    public class DtoWsDownloadFileApi
    {
        public int ATTACHEMENT_ID { get; set; }
        public string ATTACHEMENT_NAME { get; set; }
    }
}
