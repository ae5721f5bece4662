// Stands in for Plugin.Media (Xam.Plugin.Media): the phone's user names an image file; taking a photo saves a copy of it like a camera would.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;
using Xamarin.Forms;

namespace Plugin.Media.Abstractions
{
    public class StoreCameraMediaOptions
    {
        public string Directory { get; set; }
        public string Name { get; set; }
    }

    public class MediaFile
    {
        public MediaFile(string path) { Path = path; }
        public string Path { get; }
        public Stream GetStream() => File.OpenRead(Path);
    }

    public interface IMedia
    {
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
        Task<MediaFile> PickPhotoAsync();
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new MediaImplementation();
    }

    public class MediaImplementation : IMedia
    {
        static async Task<string> AskPath(string title)
        {
            var path = await Device.InvokeOnMainThreadAsync(() =>
                Application.Current.MainPage.DisplayPromptAsync(title, "Chemin du fichier image", "OK", "Annuler"));
            path = path?.Trim().Trim('"');
            return string.IsNullOrEmpty(path) || !File.Exists(path) ? null : Path.GetFullPath(path);
        }

        /// <summary>
        /// The plugin opens the camera. Here the user names an image file in a prompt, and the stub
        /// copies it into the temp folder under ZalnoZo/Pictures, overwriting any file of the same
        /// name there.
        /// </summary>
        public async Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            var source = await AskPath("Prendre une photo");
            if (source == null) return null;
            var ext = Path.GetExtension(source);
            var name = string.IsNullOrEmpty(options?.Name) ? "IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ext : options.Name;
            if (!Path.HasExtension(name)) name += ext;
            var dir = Path.Combine(Path.GetTempPath(), "ZalnoZo", "Pictures", options?.Directory ?? "");
            Directory.CreateDirectory(dir);
            var target = Path.Combine(dir, name);
            File.Copy(source, target, true);
            return new MediaFile(target);
        }

        public async Task<MediaFile> PickPhotoAsync()
        {
            var path = await AskPath("Choisir une photo");
            return path == null ? null : new MediaFile(path);
        }
    }
}
