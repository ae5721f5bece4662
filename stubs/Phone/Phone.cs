// Stands in for the phone itself: starts the app on one UI thread, drives the page life cycle and takes the user's commands.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Internals;
using ZalnoZo.XForms.Interfaces;

namespace ZalnoZo.Phone
{
    /// <summary>
    /// Starts the app on the UI thread, then after each queued action walks the chain of current
    /// pages and sends Appearing and Disappearing itself. Alerts, action sheets and prompts are
    /// never shown: they wait in Dialogs until Answer completes them, where a phone would open a
    /// native dialog.
    /// </summary>
    public class PhoneException : Exception { public PhoneException(string m) : base(m) { } }

    public static class Phone
    {
        public static UiThread Ui;
        public static Application App;
        public static readonly List<object> Dialogs = new();
        public static readonly List<string> Opened = new();
        public static readonly List<string> Errors = new();
        public static bool Quit;
        public static List<Page> Chain = new();
        static readonly ModalNavigation modal = new();
        static readonly PhoneDevice device = new();
        static readonly object subscriber = new();
        static Page popupSeen;
        static bool registered;

        public static IReadOnlyList<Page> Modals => modal.ModalStack;

        public static void Start(Func<Application> create)
        {
            Device.PlatformServices = new PlatformServices(Ui);
            Device.Info = new PhoneInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            if (!registered)
            {
                registered = true;
                DependencyService.Register<ISystemResourcesProvider, SystemResources>();
                DependencyService.RegisterSingleton<IDevice>(device);
                DependencyService.RegisterSingleton<IKeyboardService>(device);
                DependencyService.RegisterSingleton<IHtmlToString>(device);
                DependencyService.RegisterSingleton<IOpenLocalPath>(device);
                DiagnosticListener.AllListeners.Subscribe(new HttpWatch());
            }
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (p, a) => Dialogs.Add(a));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, (p, a) => Dialogs.Add(a));
            MessagingCenter.Subscribe<Page, PromptArguments>(subscriber, Page.PromptSignalName, (p, a) => Dialogs.Add(a));
            Acr.UserDialogs.UserDialogs.Instance = new Acr.UserDialogs.UserDialogsImpl();
            App = create();
            App.NavigationProxy.Inner = modal;
            App.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(Application.MainPage)) modal.Clear(); };
            App.SendStart();
            Sync();
        }

        public static void Stop()
        {
            PopupNavigation.Instance.PopAllAsync(false);
            MessagingCenter.Unsubscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(subscriber, Page.PromptSignalName);
            Dialogs.Clear(); Opened.Clear(); Errors.Clear(); Chain = new(); modal.Clear(); popupSeen = null; App = null; Quit = false;
        }

        public static Page PopupTop() => PopupNavigation.Instance.PopupStack.LastOrDefault();

        static Page Child(Page p) => p switch { NavigationPage n => n.CurrentPage, TabbedPage t => t.CurrentPage, _ => null };

        public static void Sync()
        {
            for (int round = 0; round < 5 && App != null; round++)
            {
                var now = new List<Page>();
                for (var p = modal.ModalStack.LastOrDefault() ?? App.MainPage; p != null; p = Child(p)) now.Add(p);
                var popup = PopupTop();
                if (now.SequenceEqual(Chain) && popup == popupSeen) return;
                var old = Chain; Chain = now; popupSeen = popup;
                foreach (var p in old.AsEnumerable().Reverse().Where(p => !now.Contains(p))) p.SendDisappearing();
                var added = now.Where(p => !old.Contains(p)).ToList();
                foreach (var p in added.Append(popup).Where(p => p != null))
                {
                    Attach(p);
                    // A page or popup is laid out only when it first joins the chain, and always
                    // at 360 by 640, the scaled screen size of PhoneInfo.
                    try { p.Layout(new Rectangle(0, 0, 360, 640)); } catch (Exception e) { Errors.Add("layout: " + e.Message); }
                }
                foreach (var p in added) p.SendAppearing();
            }
        }

        static void Attach(Element e)
        {
            if (e is VisualElement v) v.IsPlatformEnabled = true;
            if (e is WebView w) Browser.For(w);
            foreach (var c in ((IElementController)e).LogicalChildren.ToList()) Attach(c);
        }

        public static void Keyboard(bool shown) => device.Keyboard(shown);

        public static void Answer(string text)
        {
            var d = Dialogs.LastOrDefault() ?? throw new PhoneException("no dialog to answer");
            bool cancel = text.Equals("cancel", StringComparison.OrdinalIgnoreCase);
            bool Is(string s) => s != null && s.Equals(text, StringComparison.OrdinalIgnoreCase);
            switch (d)
            {
                case AlertArguments a:
                    if (!Is(a.Accept) && !Is(a.Cancel) && !cancel && a.Accept != null) throw new PhoneException($"answer {a.Accept} or {a.Cancel ?? "cancel"}");
                    Dialogs.Remove(d); a.SetResult(Is(a.Accept)); break;
                case ActionSheetArguments a:
                    var pick = cancel ? a.Cancel : a.Buttons.Append(a.Destruction).Append(a.Cancel).FirstOrDefault(Is) ?? throw new PhoneException("no such choice");
                    Dialogs.Remove(d); a.SetResult(pick); break;
                case PromptArguments a:
                    Dialogs.Remove(d); a.SetResult(cancel ? null : text); break;
            }
        }
    }

    class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        public static int InFlight;
        public void OnNext(DiagnosticListener l) { if (l.Name == "HttpHandlerDiagnosticListener") l.Subscribe(this); }
        public void OnNext(KeyValuePair<string, object> kv)
        {
            if (kv.Key == "System.Net.Http.HttpRequestOut.Start") Interlocked.Increment(ref InFlight);
            else if (kv.Key == "System.Net.Http.HttpRequestOut.Stop") Interlocked.Decrement(ref InFlight);
        }
        public void OnCompleted() { }
        public void OnError(Exception error) { }
    }
}
