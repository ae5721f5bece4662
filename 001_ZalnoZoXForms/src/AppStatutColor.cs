/*
 * Declares an empty public class with no members or behaviour.
 */
using Xamarin.Forms;

namespace ZalnoZo.XForms
{
    public class AppStatutColor
    {
    }
}
