// Stands in for the phone's platform: Xamarin.Forms' Android services, one UI thread, modal navigation and the app's platform interfaces.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using ZalnoZo.XForms.Interfaces;

namespace ZalnoZo.Phone
{
    /// <summary>
    /// Runs every queued action on one background thread that stands for the phone's main thread,
    /// and continuations posted to it go back onto it. A blocking Invoke gives up after 30 seconds.
    /// The services below answer with fixed screen figures, a light theme and a French culture.
    /// </summary>
    public class UiThread : SynchronizationContext
    {
        readonly BlockingCollection<(Action run, bool busy)> queue = new();
        public readonly Thread Thread;
        public long LastBusy = Environment.TickCount64;
        public int Pending => queue.Count;
        public Action AfterEach;
        public Action<Exception> OnError;

        public UiThread()
        {
            Thread = new Thread(Loop) { IsBackground = true, Name = "UI" };
            Thread.Start();
        }

        void Loop()
        {
            SetSynchronizationContext(this);
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
            foreach (var (run, busy) in queue.GetConsumingEnumerable())
            {
                try { run(); AfterEach?.Invoke(); }
                catch (Exception e) { OnError?.Invoke(e); }
                if (busy) LastBusy = Environment.TickCount64;
            }
        }

        public void Run(Action a, bool busy = true)
        {
            if (busy) LastBusy = Environment.TickCount64;
            try { queue.Add((a, busy)); } catch (InvalidOperationException) { }
        }
        public override void Post(SendOrPostCallback d, object state) => Run(() => d(state));
        public override void Send(SendOrPostCallback d, object state) => Invoke(() => { d(state); return 0; });
        public override SynchronizationContext CreateCopy() => this;
        public void Stop() => queue.CompleteAdding();

        public T Invoke<T>(Func<T> f)
        {
            if (Thread.CurrentThread == Thread) return f();
            var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Run(() => { try { tcs.SetResult(f()); } catch (Exception e) { tcs.SetException(e); } });
            if (!((IAsyncResult)tcs.Task).AsyncWaitHandle.WaitOne(30000)) throw new TimeoutException("the UI thread is blocked");
            return tcs.Task.GetAwaiter().GetResult();
        }
    }

    class PlatformServices : IPlatformServices
    {
        readonly UiThread ui;
        public PlatformServices(UiThread ui) => this.ui = ui;
        public bool IsInvokeRequired => Thread.CurrentThread != ui.Thread;
        public string RuntimePlatform => Device.Android;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public void BeginInvokeOnMainThread(Action action) => ui.Run(action);
        public Ticker CreateTicker() => new PhoneTicker(ui);
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
        public string GetMD5Hash(string input) => GetHash(input);
        public Color GetNamedColor(string name) => Color.Default;
        public Task<System.IO.Stream> GetStreamAsync(Uri uri, CancellationToken token) => new HttpClient().GetStreamAsync(uri, token);
        /// <summary>
        /// This throws NotSupportedException, where Android gives the app its isolated storage.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        public void OpenUriAction(Uri uri) => Phone.Opened.Add(uri.ToString());
        public void QuitApplication() => Phone.Quit = true;
        /// <summary>
        /// Sizes are guessed, not measured: 8 units per character of a label's text, or 40 for any
        /// other view, capped by the offered width (360 when it is infinite), and always 20 high. A
        /// real renderer measures the text in its font.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double w, double h) =>
            new(new Size(Math.Min(double.IsInfinity(w) ? 360 : w, 8 * ((view as Label)?.Text?.Length ?? 5)), 20));
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10, NamedSize.Small => 14, NamedSize.Medium => 17, NamedSize.Large => 22, NamedSize.Body => 16,
            NamedSize.Title => 24, NamedSize.Subtitle => 16, NamedSize.Caption => 12, _ => 14
        };
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => ui.Run(() => { if (!callback()) timer.Dispose(); else timer.Change(interval, Timeout.InfiniteTimeSpan); }, false), null, interval, Timeout.InfiniteTimeSpan);
        }
    }

    class PhoneTicker : Ticker
    {
        readonly UiThread ui; Timer timer;
        public PhoneTicker(UiThread ui) => this.ui = ui;
        protected override void EnableTimer() => timer = new Timer(_ => ui.Run(() => SendSignals(16), false), null, 16, 16);
        protected override void DisableTimer() => timer?.Dispose();
    }

    class PhoneInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new(1080, 1920);
        public override Size ScaledScreenSize => new(360, 640);
        public override double ScalingFactor => 3;
    }

    class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    class ModalNavigation : INavigation
    {
        readonly List<Page> modals = new();
        public IReadOnlyList<Page> ModalStack => modals.ToList();
        public IReadOnlyList<Page> NavigationStack => new List<Page>();
        public Task PushModalAsync(Page page) => PushModalAsync(page, true);
        public Task PushModalAsync(Page page, bool animated)
        {
            page.Parent = Application.Current;
            page.NavigationProxy.Inner = Application.Current.NavigationProxy;
            modals.Add(page);
            return Task.CompletedTask;
        }
        public Task<Page> PopModalAsync() => PopModalAsync(true);
        public Task<Page> PopModalAsync(bool animated)
        {
            var page = modals.LastOrDefault() ?? throw new InvalidOperationException("PopModalAsync failed because modal stack is empty");
            modals.Remove(page);
            return Task.FromResult(page);
        }
        public void Clear() => modals.Clear();
        public void InsertPageBefore(Page page, Page before) => throw new NotSupportedException();
        public void RemovePage(Page page) => throw new NotSupportedException();
        public Task<Page> PopAsync() => throw new NotSupportedException();
        public Task<Page> PopAsync(bool animated) => PopAsync();
        public Task PopToRootAsync() => throw new NotSupportedException();
        public Task PopToRootAsync(bool animated) => PopToRootAsync();
        public Task PushAsync(Page page) => throw new NotSupportedException();
        public Task PushAsync(Page page, bool animated) => PushAsync(page);
    }

    class PhoneDevice : IDevice, IKeyboardService, IHtmlToString, IOpenLocalPath
    {
        public event EventHandler KeyboardIsShown;
        public event EventHandler KeyboardIsHidden;
        public void Keyboard(bool shown) => (shown ? KeyboardIsShown : KeyboardIsHidden)?.Invoke(this, EventArgs.Empty);
        public string GetIdentifier() =>
            Environment.GetEnvironmentVariable("PHONE_DEVICE_ID") ?? Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).Substring(0, 16).ToLowerInvariant();
        public string HtmlToString(string html) => Html.Text(html);
        public void OpenPath(string path) => Phone.Opened.Add(path);
    }
}
