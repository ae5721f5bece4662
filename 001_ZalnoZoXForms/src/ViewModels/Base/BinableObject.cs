/*
 * Empty class with no members, fields or behaviour of its own.
 */
namespace ZalnoZo.XForms.ViewModels.Base
{
    public class BinableObject
    {
    }
}
