/*
 * Marker interface that declares no members.
 */
namespace ZalnoZo.XForms.Interfaces
{
    public interface IValidator
    {
    }
}
