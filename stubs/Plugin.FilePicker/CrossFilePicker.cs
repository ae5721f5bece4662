// Stands in for Plugin.FilePicker: the phone's user names the file to pick.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Plugin.FilePicker.Abstractions;
using Xamarin.Forms;

namespace Plugin.FilePicker.Abstractions
{
    public class FileData
    {
        public FileData(string filePath) { FilePath = filePath; FileName = Path.GetFileName(filePath); }
        public string FileName { get; }
        public string FilePath { get; }
        public Stream GetStream() => File.OpenRead(FilePath);
    }

    public interface IFilePicker
    {
        Task<FileData> PickFile(string[] allowedTypes = null);
    }
}

namespace Plugin.FilePicker
{
    public static class CrossFilePicker
    {
        public static IFilePicker Current { get; } = new FilePickerImplementation();
    }

    public class FilePickerImplementation : IFilePicker
    {
        /// <summary>
        /// Unlike the plugin, which opens the platform's file browser, this stub asks for a path in
        /// a text prompt. It gives null for a cancelled prompt, a blank or missing path, or an
        /// extension that no allowed type matches.
        /// </summary>
        public async Task<FileData> PickFile(string[] allowedTypes = null)
        {
            var path = await Device.InvokeOnMainThreadAsync(() =>
                Application.Current.MainPage.DisplayPromptAsync("Choisir un fichier", "Chemin du fichier", "OK", "Annuler"));
            path = path?.Trim().Trim('"');
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return null;
            var ext = Path.GetExtension(path).TrimStart('.');
            if (allowedTypes != null && allowedTypes.Length > 0
                && !allowedTypes.Any(t => t.Contains("/") || string.Equals(t.TrimStart('*', '.'), ext, StringComparison.OrdinalIgnoreCase)))
                return null;
            return new FileData(Path.GetFullPath(path));
        }
    }
}
