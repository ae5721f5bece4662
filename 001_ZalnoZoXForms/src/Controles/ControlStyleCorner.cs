/*
 * Corner modes that CornerView and CustomButton read on each resize.
 */
namespace ZalnoZo.XForms.Controles
{
    public enum ControlStyleCorner
    {
        Default,
        Circle,
        RoundCorner
    }
}
