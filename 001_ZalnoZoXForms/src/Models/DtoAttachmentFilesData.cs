/*
 * Describes one local file to attach: name, path, extension, service code, transaction id and
 * type, all held as strings.
 */
namespace ZalnoZo.XForms.Models
{
    public class DtoAttachmentFilesData
    {
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public string FileExtension { get; set; }
        public string FileCodeService { get; set; }
        public string FileTransactionId { get; set; }
        public string FileType { get; set; }
    }
}
