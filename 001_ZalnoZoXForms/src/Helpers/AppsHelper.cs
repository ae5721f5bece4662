/*
 * Static helpers used across pages: toasts, alerts and loading overlays through Acr.UserDialogs,
 * small view changes, input checks, connectivity and permission tests, and camera and file
 * pickers. The attachment methods both go through RESTHelper.SendAsync, which returns a success
 * flag, the raw response bytes and an error text. Downloads write those bytes to a file under
 * local application data, while uploads parse them as a JSON service response. When the toast
 * helper is given an exception, it logs it to App Center without showing a further error.
 */
using Acr.UserDialogs;
using Newtonsoft.Json;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Xamarin.Forms;
using ZalnoZo.XForms.httpREST;
using ZalnoZo.XForms.httpREST.enums;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.Services;

namespace ZalnoZo.XForms
{
    public static partial class AppsHelper
    {
        #region Messages
        /// <summary>
        /// The toast stays for duration milliseconds. An exception, when given, is logged with
        /// showError false, so the toast is the only thing the user sees.
        /// </summary>
        public static void Snack(string message, int duration = 3000, Exception exception = null)
        {
            UserDialogs.Instance.Toast(message, TimeSpan.FromMilliseconds(duration));
            if (exception != null)
                new AppCenterLogger().LogError(exception, showError: false);
        }

        /// <summary>
        /// Overload that takes the exception second and forwards to the method above.
        /// </summary>
        public static void Snack(string message, Exception ex, int duration = 3000) => Snack(message, duration, ex);

        /// <summary>
        /// Message comes before title here, while DisplayAlert takes the title first. The call
        /// needs Application.Current.MainPage to be set.
        /// </summary>
        public static Task Alert(string message, string title, string okText) => Application.Current.MainPage.DisplayAlert(title, message, okText);

        /// <summary>
        /// LoadingHide and DialogLoadingHide make the same HideLoading call, so either one closes
        /// an overlay opened by either show method.
        /// </summary>
        public static void LoadingShow() => UserDialogs.Instance.ShowLoading("Chargement...");

        public static void LoadingHide() => UserDialogs.Instance.HideLoading();

        public static void DialogLoadingShow(string title = "") => UserDialogs.Instance.ShowLoading(title);

        public static void DialogLoadingHide() => UserDialogs.Instance.HideLoading();
        #endregion

        #region Views
        /// <summary>
        /// The chained assignment sets IsVisible first, then IsRunning, to the same value.
        /// </summary>
        public static void ShowIndicator(ActivityIndicator indicator) => indicator.IsRunning = indicator.IsVisible = true;

        public static void HideIndicator(ActivityIndicator indicator) => indicator.IsRunning = indicator.IsVisible = false;

        public static void DisableViews(List<View> views) => views.ForEach(v => v.IsEnabled = false);

        public static void EnableViews(List<View> views) => views.ForEach(v => v.IsEnabled = true);

        /// <summary>
        /// Sets IsVisible false on every view in the list.
        /// </summary>
        public static void DivisibleViews(List<View> views) => views.ForEach(v => v.IsVisible = false);

        /// <summary>
        /// Runs two 50 ms animations, scaling down to 95% and then back to 100%, awaited in turn so
        /// the press effect ends, after about 100 ms, before the caller continues.
        /// </summary>
        public static async Task EffectClick(View view)
        {
            await view.ScaleTo(0.95, 50, Easing.CubicOut);
            await view.ScaleTo(1, 50, Easing.CubicIn);
        }

        /// <summary>
        /// Hex text (#AARRGGBB) of a colour of the application resources, null when the key is missing.
        /// </summary>
        public static string LookupColor(string key)
        {
            // Also gives null when the key holds something other than a Color.
            return Application.Current.Resources.TryGetValue(key, out var value) && value is Color color ? color.ToHex() : null;
        }
        #endregion

        #region Inputs
        /// <summary>
        /// True when every input is filled in (callers read false as "a field is missing").
        /// </summary>
        public static bool AreInputsFilled(params string[] inputs) => inputs.All(i => !string.IsNullOrEmpty(i));

        /// <summary>
        /// The second argument is ignored; only the array is checked.
        /// </summary>
        public static bool AreInputsFilled(string[] inputs, object _) => AreInputsFilled(inputs);

        /// <summary>
        /// The sense is the opposite of AreInputsFilled: true as soon as any entry's text is null
        /// or empty, and false for an empty array.
        /// </summary>
        public static bool AreEntriesNullOrEmpty(params Entry[] entries) => entries.Any(e => string.IsNullOrEmpty(e.Text));
        #endregion

        #region Device
        public static bool IsConnected()
        {
            // Counts as connected when at least one interface is up and is not loopback. This
            // checks link state only, not whether a server can be reached.
            return NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
        }

        /// <summary>
        /// A malformed url makes the Uri constructor throw, and because the method is async, the
        /// exception surfaces through the returned task.
        /// </summary>
        public static async Task OpenBrsowserAsync(string url) => Device.OpenUri(new Uri(url));

        /// <summary>
        /// The user is asked only when the permission is not already granted. A request result that
        /// lacks the permission counts as refused.
        /// </summary>
        public static async Task<bool> CheckPermissions(Permission permission)
        {
            if (await CrossPermissions.Current.CheckPermissionStatusAsync(permission) == PermissionStatus.Granted)
                return true;
            var results = await CrossPermissions.Current.RequestPermissionsAsync(permission);
            return results.TryGetValue(permission, out var status) && status == PermissionStatus.Granted;
        }

        public static Task<MediaFile> TakePhoto(string name = "") => CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions { Name = name });

        public static Task<MediaFile> PickPhoto() => CrossMedia.Current.PickPhotoAsync();

        public static Task<FileData> PickFile() => CrossFilePicker.Current.PickFile();
        #endregion

        #region Pièces jointes
        public static bool IsPicture(string extension) => IsIn(extension, Constant.AUTHORIZED_PICTURE_EXTS);

        public static bool IsPJFileAuthorized(string extension) => IsIn(extension, Constant.AUTHORIZED_FILE_EXTS);

        /// <summary>
        /// The extension is upper-cased with invariant rules and must exactly equal one
        /// '|'-separated item of exts, so "jpg" matches an item "JPG". A null or empty extension
        /// never matches.
        /// </summary>
        private static bool IsIn(string extension, string exts) => !string.IsNullOrEmpty(extension) && exts.Split('|').Contains(extension.ToUpperInvariant());

        /// <summary>
        /// Posts the attachment reference and saves the returned file under its name; null when no file came back.
        /// </summary>
        public static async Task<Uri> DownloadPJFileAsync(string url, DtoWsDownloadFileApi file)
        {
            // The file reference is sent as the request body in UTF-8 JSON.
            var content = new StringContent(JsonConvert.SerializeObject(file), System.Text.Encoding.UTF8, "application/json");
            var (ok, bytes, error) = await RESTHelper.SendAsync(url, HttpVerbs.POST, null, content);
            // A failed call, a missing body and an empty body all give null, so callers need only
            // one check.
            if (!ok || bytes == null || bytes.Length == 0)
                return null;
            // CreateDirectory does nothing when the folder already exists, so this is safe to
            // repeat on each download.
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ZalnoZo", "PJ");
            Directory.CreateDirectory(folder);
            // GetFileName drops any folder part of the name, so the file lands directly in PJ.
            // Without a name, the attachment id is used, and an existing file with the same name
            // is overwritten.
            var path = Path.Combine(folder, Path.GetFileName(file.ATTACHEMENT_NAME ?? file.ATTACHEMENT_ID.ToString()));
            File.WriteAllBytes(path, bytes);
            return new Uri(path);
        }

        /// <summary>
        /// Sends the picked file and its description as multipart/form-data to AttacherPJ.
        /// </summary>
        public static async Task<RESTServiceResponse<DtoAttacherPJResponseApi>> UploadAdministratifPjAsync(DtoAttachmentFilesData file)
        {
            // Every failure, including a missing file or a body that is not valid JSON, comes back
            // as an unsuccessful response rather than an exception.
            try
            {
                // The file bytes go under the form field "file" with the file name. Each metadata
                // field is sent under its property name, with null sent as an empty string because
                // StringContent does not accept null.
                var content = new MultipartFormDataContent
                {
                    { new ByteArrayContent(File.ReadAllBytes(file.FilePath)), "file", file.FileName },
                    { new StringContent(file.FileName ?? ""), nameof(file.FileName) },
                    { new StringContent(file.FileExtension ?? ""), nameof(file.FileExtension) },
                    { new StringContent(file.FileCodeService ?? ""), nameof(file.FileCodeService) },
                    { new StringContent(file.FileTransactionId ?? ""), nameof(file.FileTransactionId) },
                    { new StringContent(file.FileType ?? ""), nameof(file.FileType) }
                };
                var (ok, bytes, error) = await RESTHelper.SendAsync(AppUrls.AttacherPJ, HttpVerbs.POST, null, content);
                // The body is parsed even when the call failed, so a message from the server can
                // be kept.
                var result = bytes == null ? null : JsonConvert.DeserializeObject<RESTServiceResponse<DtoAttacherPJResponseApi>>(System.Text.Encoding.UTF8.GetString(bytes));
                if (result != null && ok)
                    return result;
                // On failure, the server's message is preferred and the transport error text is
                // used only when there is none.
                return new RESTServiceResponse<DtoAttacherPJResponseApi> { success = false, message = result?.message ?? error };
            }
            catch (Exception ex)
            {
                return new RESTServiceResponse<DtoAttacherPJResponseApi> { success = false, message = ex.Message };
            }
        }
        #endregion
    }
}
