/*
 * Model class that declares no properties.
 */
namespace ZalnoZo.XForms.Models
{
    public class DtoApiUrls
    {
    }
}
