
/*
 * Exposes one string constant, read through the type without creating an instance.
 */
namespace ZalnoZo.XForms.Resources.Values
{
    public class WheaterIconsSvg
    {
        /// <summary>
        /// Const values are compiled into each assembly that references them.
        /// </summary>
        public const string EllipsisH = "\uE900";
        public WheaterIconsSvg()
        {
        }
    }
}
