// Stands in for Acr.UserDialogs: dialogs through Xamarin.Forms' own alerts/prompts, toast (for its time) and loading kept as state the phone shows.
using System;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    public enum InputType { Default, DecimalNumber }

    public class AlertConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; } = "Ok";
        public Action OnAction { get; set; }
    }

    public class PromptConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; } = "Ok";
        public string CancelText { get; set; } = "Cancel";
        public string Placeholder { get; set; }
        public InputType InputType { get; set; }
        public Action<PromptTextChangedArgs> OnTextChanged { get; set; }
        public Action<PromptResult> OnAction { get; set; }
    }

    public class PromptTextChangedArgs
    {
        public string Value { get; set; }
    }

    public class PromptResult
    {
        public PromptResult(bool ok, string text) { Ok = ok; Text = text; }
        public bool Ok { get; }
        public string Text { get; }
    }

    public interface IUserDialogs
    {
        void Alert(AlertConfig config);
        void Prompt(PromptConfig config);
        void Toast(string message, TimeSpan? dismissTimer = null);
        void ShowLoading(string title = null);
        void HideLoading();
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new UserDialogsImpl();
    }

    public class UserDialogsImpl : IUserDialogs
    {
        string toast;
        DateTime toastUntil;
        /// <summary>The toast on screen, null once its time is over.</summary>
        public string LastToast => DateTime.UtcNow < toastUntil ? toast : null;
        public string LoadingTitle { get; private set; }

        public void Alert(AlertConfig config) => Device.BeginInvokeOnMainThread(async () =>
        {
            await Application.Current.MainPage.DisplayAlert(config.Title, config.Message, config.OkText);
            config.OnAction?.Invoke();
        });

        public void Prompt(PromptConfig config) => Device.BeginInvokeOnMainThread(async () =>
        {
            var keyboard = config.InputType == InputType.DecimalNumber ? Keyboard.Numeric : Keyboard.Default;
            var text = await Application.Current.MainPage.DisplayPromptAsync(config.Title, config.Message, config.OkText, config.CancelText, config.Placeholder, -1, keyboard, "");
            // OnTextChanged fires once here, with the final text after OK, whereas Acr.UserDialogs
            // calls it as the user types.
            if (text != null)
                config.OnTextChanged?.Invoke(new PromptTextChangedArgs { Value = text });
            config.OnAction?.Invoke(new PromptResult(text != null, text ?? ""));
        });

        public void Toast(string message, TimeSpan? dismissTimer = null)
        {
            // The message is only remembered for LastToast and nothing appears on screen, unlike
            // the library, which shows the toast.
            toast = message;
            toastUntil = DateTime.UtcNow + (dismissTimer ?? TimeSpan.FromSeconds(2.5)); // the library's default duration
        }
        /// <summary>
        /// Only stores the title, whereas the library shows a loading dialog.
        /// </summary>
        public void ShowLoading(string title = null) => LoadingTitle = title ?? "";
        public void HideLoading() => LoadingTitle = null;
    }
}

namespace Acr.UserDialogs.Infrastructure
{
    public static class Log
    {
        public static void Debug(string tag, string msg) => Console.WriteLine($"[{tag}] {msg}");
    }
}
