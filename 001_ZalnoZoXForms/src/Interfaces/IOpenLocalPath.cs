/*
 * Contract for opening something at a local path.
 */
namespace ZalnoZo.XForms.Interfaces
{
    public interface IOpenLocalPath
    {
        void OpenPath(string path);
    }
}
