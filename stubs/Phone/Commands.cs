// Stands in for the phone user's fingers: the console commands, run on the UI thread, and the host API the tests use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ZalnoZo.Phone
{
    /// <summary>
    /// Turns one typed command into what a finger would do. It finds a control on the rendered
    /// screen by its name or text, then sets its value or raises its event directly on the UI
    /// thread. Nothing is pressed by screen position.
    /// </summary>
    static class Commands
    {
        static readonly string[] typeKinds = { "entry", "editor", "search", "field" };

        static (string first, string rest) Split(string s)
        {
            s = s.Trim();
            if (s.StartsWith('"')) { int q = s.IndexOf('"', 1); if (q > 0) return (s[1..q], s[(q + 1)..].Trim()); }
            int sp = s.IndexOf(' ');
            return sp < 0 ? (s, "") : (s[..sp], s[(sp + 1)..].Trim());
        }

        static Item Find(string key, params string[] kinds)
        {
            var items = Screen.Render().Items.Where(i => i.Target != null && (kinds.Length == 0 || kinds.Contains(i.Kind))).ToList();
            bool Eq(string a) => a != null && a.Equals(key, StringComparison.OrdinalIgnoreCase);
            return items.FirstOrDefault(i => Eq(i.Name)) ?? items.FirstOrDefault(i => Eq(i.Text?.Trim()))
                ?? items.FirstOrDefault(i => i.Name != null && i.Name.Split('#')[0].Equals(key, StringComparison.OrdinalIgnoreCase))
                ?? items.FirstOrDefault(i => i.Text != null && i.Text.Contains(key, StringComparison.OrdinalIgnoreCase))
                ?? throw new PhoneException($"nothing named \"{key}\" to {(kinds.Length == 0 ? "use" : string.Join("/", kinds))}");
        }

        static void Watch(Task t) => t?.ContinueWith(x => Phone.Errors.Add(x.Exception.GetBaseException().Message), TaskContinuationOptions.OnlyOnFaulted);

        public static void Run(string line)
        {
            var (cmd, rest) = Split(line);
            switch (cmd.ToLowerInvariant())
            {
                case "": case "show": break;
                case "quit": Phone.Quit = true; break;
                case "tap": Tap(Find(rest, "button", "toolbar", "tab", "submit", "row", "switch", "check", "link")); break;
                case "type":
                    var (name, text) = Split(rest);
                    TypeIn(Find(name, typeKinds), text);
                    break;
                case "pick":
                    var (pn, choice) = Split(rest);
                    Pick(Find(pn, "picker"), choice);
                    break;
                case "date":
                    var (dn, value) = Split(rest);
                    var d = Find(dn, "date", "time");
                    if (d.Target is DatePicker dp) dp.Date = DateTime.ParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    else ((TimePicker)d.Target).Time = TimeSpan.Parse(value, CultureInfo.InvariantCulture);
                    break;
                case "toggle": Toggle(Find(rest, "switch", "check")); break;
                case "row": Row(rest); break;
                case "refresh":
                    var r = Find(rest, "refresh").Target;
                    if (r is RefreshView rv) rv.IsRefreshing = true; else ((ListView)r).BeginRefresh();
                    break;
                case "back": Back(); break;
                case "answer": Phone.Answer(rest); break;
                default: throw new PhoneException("commands: tap, type, pick, date, toggle, row, refresh, back, answer, show, quit");
            }
        }

        static void Tap(Item i)
        {
            // Tapping a disabled control reports an error here, where on a phone the tap would
            // just do nothing.
            if (i.Target is VisualElement { IsEnabled: false }) throw new PhoneException($"\"{i.Name ?? i.Text}\" is disabled");
            switch (i.Target)
            {
                case Button b: b.SendClicked(); break;
                case ImageButton b: b.SendClicked(); break;
                case ToolbarItem t: ((IMenuItemController)t).Activate(); break;
                case TabbedPage t: t.CurrentPage = (Page)i.Extra; break;
                case Browser b: Watch(b.Submit((WebField)i.Extra)); break;
                case Switch or CheckBox: Toggle(i); break;
                case Plugin.Segmented.Control.SegmentedControl sc: sc.SelectedSegment = (int)i.Extra; break;
                case ListView or ItemsView: RowTap(i); break;
                case Label l when i.Extra is Span sp: sp.GestureRecognizers.OfType<TapGestureRecognizer>().ToList().ForEach(g => g.SendTapped(l)); break;
                case View v: Raise(v); break;
            }
        }

        static void Raise(View v)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var taps = v.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
            if (taps.Count > 0) { taps.ForEach(g => g.SendTapped(v)); return; }
            var inner = Descendants(v).OfType<Button>().FirstOrDefault();
            if (inner != null) { inner.SendClicked(); return; }
            var tap = Descendants(v).OfType<View>().FirstOrDefault(x => x.GestureRecognizers.OfType<TapGestureRecognizer>().Any());
            if (tap != null) { Raise(tap); return; }
            for (var t = v.GetType(); t != typeof(View); t = t.BaseType)
                if (t.GetField("Clicked", all | BindingFlags.DeclaredOnly)?.GetValue(v) is Delegate h) { h.DynamicInvoke(v, EventArgs.Empty); return; }
        }

        static IEnumerable<Element> Descendants(Element e) =>
            ((IElementController)e).LogicalChildren.SelectMany(c => Descendants(c).Prepend(c));

        static void TypeIn(Item i, string text)
        {
            var v = i.Target as InputView;
            if (v != null && (!v.IsEnabled || v.IsReadOnly)) throw new PhoneException($"\"{i.Name}\" is read-only");
            if (v != null && v.MaxLength >= 0 && text.Length > v.MaxLength) text = text[..v.MaxLength];
            ((IVisualElementController)v)?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            Phone.Keyboard(true);
            if (v != null) v.Text = text; else ((WebField)i.Extra).Value = text;
            ((IVisualElementController)v)?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            Phone.Keyboard(false);
        }

        static int Choose(IList<string> options, string choice)
        {
            int k = options.IndexOf(options.FirstOrDefault(o => o.Equals(choice, StringComparison.OrdinalIgnoreCase)) ?? options.FirstOrDefault(o => o.Contains(choice, StringComparison.OrdinalIgnoreCase)));
            if (k < 0 && int.TryParse(choice, out var n) && n >= 1 && n <= options.Count) k = n - 1;
            return k >= 0 ? k : throw new PhoneException($"no \"{choice}\" in [{string.Join(" | ", options)}]");
        }

        static void Pick(Item i, string choice)
        {
            var p = (Picker)i.Target;
            p.SelectedIndex = Choose(p.Items, choice);
        }

        static void Toggle(Item i)
        {
            switch (i.Target)
            {
                case Switch s: s.IsToggled = !s.IsToggled; break;
                case CheckBox c: c.IsChecked = !c.IsChecked; break;
            }
        }

        static void Row(string rest)
        {
            var (first, key) = Split(rest);
            var rows = Screen.Render().Items.Where(i => i.Kind == "row").ToList();
            if (key != "" && rows.Any(r => first.Equals(r.Name, StringComparison.OrdinalIgnoreCase))) rows = rows.Where(r => first.Equals(r.Name, StringComparison.OrdinalIgnoreCase)).ToList();
            else key = rest;
            var row = int.TryParse(key, out var n) ? rows.FirstOrDefault(r => r.Text.StartsWith($"[{n}]")) : rows.FirstOrDefault(r => r.Text.Contains(key, StringComparison.OrdinalIgnoreCase));
            RowTap(row ?? throw new PhoneException($"no row \"{key}\""));
        }

        static void RowTap(Item i)
        {
            switch (i.Target)
            {
                case ListView lv:
                    var (cell, k) = ((Cell, int))i.Extra;
                    lv.NotifyRowTapped(k, cell);
                    break;
                case ItemsView: Raise((View)i.Extra); break;
            }
        }

        static void Back()
        {
            var popup = Phone.PopupTop();
            if (popup != null)
            {
                if (!popup.SendBackButtonPressed()) Watch(Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync());
                return;
            }
            // When no popup, page handler or modal takes the back press, this reports an error,
            // where Android's back button would leave the app.
            if (Phone.Chain.FirstOrDefault()?.SendBackButtonPressed() == true) return;
            if (Phone.Modals.Count > 0) Watch(Phone.App.NavigationProxy.PopModalAsync());
            else throw new PhoneException("nothing to go back to");
        }
    }

    public sealed class PhoneHost : IDisposable
    {
        static PhoneHost current;

        public static PhoneHost Start(string apiUrl, Func<Application> create = null)
        {
            if (current != null) throw new InvalidOperationException("one phone per process at a time");
            var host = current = new PhoneHost();
            Phone.Ui = new UiThread { AfterEach = Phone.Sync, OnError = e => { Phone.Errors.Add(e.GetBaseException().Message); Console.Error.WriteLine(e); } };
            Phone.Ui.Invoke(() =>
            {
                if (!string.IsNullOrEmpty(apiUrl)) ZalnoZo.XForms.Helpers.Settings.ApiServer = apiUrl;
                Phone.Start(create ?? (() => (Application)Activator.CreateInstance(Type.GetType("ZalnoZo.XForms.App, ZalnoZo.XForms", true))));
                return 0;
            });
            host.Settle();
            return host;
        }

        void Settle(int maxMs = 10000)
        {
            var until = Environment.TickCount64 + maxMs;
            while (Environment.TickCount64 < until)
            {
                Thread.Sleep(40);
                if (Phone.Ui.Pending == 0 && HttpWatch.InFlight <= 0 && Environment.TickCount64 - Phone.Ui.LastBusy > 200) return;
            }
        }

        public string Do(string command)
        {
            string error = null;
            Phone.Ui.Invoke(() => { try { Commands.Run(command); } catch (PhoneException e) { error = e.Message; } return 0; });
            Settle();
            return (error == null ? "" : "!! " + error + "\n") + Screen();
        }

        public string Screen() => Phone.Ui.Invoke(() =>
        {
            var errors = string.Concat(Phone.Errors.Select(e => "!! " + e + "\n"));
            Phone.Errors.Clear();
            return errors + ZalnoZo.Phone.Screen.Render();
        });

        public string WaitFor(string text, int timeoutMs = 10000)
        {
            var until = Environment.TickCount64 + timeoutMs;
            string screen;
            while (!(screen = Screen()).Contains(text))
            {
                if (Environment.TickCount64 > until) throw new TimeoutException($"\"{text}\" not on the screen:\n{screen}");
                Thread.Sleep(100);
            }
            return screen;
        }

        public bool Quit => Phone.Quit;

        public void Dispose()
        {
            if (current != this) return;
            Phone.Ui.Invoke(() => { Phone.Stop(); return 0; });
            Phone.Ui.Stop();
            current = null;
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            var api = args.SkipWhile(a => a != "--api").Skip(1).FirstOrDefault();
            using var phone = PhoneHost.Start(api);
            Console.WriteLine(phone.Screen());
            string line;
            while (!phone.Quit && (line = Console.ReadLine()) != null)
            {
                Console.WriteLine(phone.Do(line));
                Console.WriteLine();
            }
        }
    }
}
