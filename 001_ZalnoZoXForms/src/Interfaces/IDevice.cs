/*
 * Contract for getting an identifier string for the device.
 */
namespace ZalnoZo.XForms.Interfaces
{
    public interface IDevice
    {
        string GetIdentifier();
    }
}
