// Stands in for the phone's screen: renders the visible page as text lines, with the tappable/typable items they hold.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ZalnoZo.Phone
{
    public class Item
    {
        public string Ind, Kind, Name, Text; public object Target, Extra; public bool Hidden;
        public override string ToString() => Kind is "===" or "|" ? $"{Ind}{Kind} {Text}" : $"{Ind}{Kind}{(Name == null ? "" : " " + Name)}: {Text}";
    }

    public class Screen
    {
        public readonly List<Item> Items = new();
        readonly Dictionary<object, string> names = new(ReferenceEqualityComparer.Instance);
        static readonly FieldInfo nameScopeValues = typeof(NameScope).GetField("_values", BindingFlags.NonPublic | BindingFlags.Instance);
        static readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> rowViews = new();

        public override string ToString() => string.Join("\n", Items.Where(i => !i.Hidden));

        Item Add(string ind, string kind, string name, string text, object target = null, object extra = null)
        {
            var i = new Item { Ind = ind, Kind = kind, Name = name, Text = text ?? "", Target = target, Extra = extra };
            Items.Add(i);
            return i;
        }

        public static Screen Render()
        {
            var s = new Screen();
            foreach (var d in Phone.Dialogs) s.Dialog(d);
            var chain = Phone.Chain;
            var popup = Phone.PopupTop();
            Page page = popup ?? chain.LastOrDefault();
            if (page == null) { s.Add("", "===", null, "(no page) ==="); return s; }
            var where = popup != null ? "popup " : Phone.Modals.Count > 0 ? "modal " : "";
            s.Add("", "===", null, $"{where}{page.GetType().Name}{(string.IsNullOrEmpty(page.Title) ? "" : " \"" + page.Title + "\"")} ===");
            if (popup == null)
            {
                if (chain.OfType<NavigationPage>().Any(n => n.Navigation.NavigationStack.Count > 1)) s.Add("", "nav", null, "(back)");
                foreach (var t in chain.OfType<TabbedPage>())
                    foreach (var c in t.Children) s.Add("", "tab", null, c.Title + (c == t.CurrentPage ? " *" : ""), t, c);
                foreach (var ti in chain.AsEnumerable().Reverse().SelectMany(p => p.ToolbarItems))
                    s.Add("", "toolbar", null, string.IsNullOrEmpty(ti.Text) ? Icon(ti.IconImageSource) : ti.Text, ti);
            }
            s.Walk(page, "");
            if (Acr.UserDialogs.UserDialogs.Instance is Acr.UserDialogs.UserDialogsImpl ud)
            {
                if (ud.LoadingTitle != null) s.Add("", "loading", null, ud.LoadingTitle);
                if (ud.LastToast != null) s.Add("", "toast", null, ud.LastToast);
            }
            foreach (var o in Phone.Opened) s.Add("", "opened", null, o);
            return s;
        }

        void Dialog(object d)
        {
            switch (d)
            {
                case AlertArguments a: Add("", "alert", null, $"{a.Title} | {a.Message}  <{string.Join("|", new[] { a.Accept, a.Cancel }.Where(x => x != null))}>"); break;
                case ActionSheetArguments a: Add("", "actions", null, $"{a.Title}  <{string.Join("|", a.Buttons.Append(a.Destruction).Append(a.Cancel).Where(x => x != null))}>"); break;
                case PromptArguments a: Add("", "prompt", null, $"{a.Title} | {a.Message}  <{a.Accept}|{a.Cancel}> {a.Placeholder}"); break;
            }
        }

        void Names(Element e)
        {
            if (NameScope.GetNameScope(e) is NameScope ns && nameScopeValues?.GetValue(ns) is Dictionary<object, string> values)
                foreach (var kv in values) names.TryAdd(kv.Key, kv.Value);
            if (!e.GetType().Assembly.GetName().Name.StartsWith("Xamarin"))
                foreach (var f in e.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
                    if (typeof(Element).IsAssignableFrom(f.FieldType) && f.GetValue(e) is Element fe) names.TryAdd(fe, f.Name);
        }

        static string OwnText(object e) =>
            e.GetType().GetProperties().Where(p => p.PropertyType == typeof(string) && p.Name.EndsWith("Text") && p.GetIndexParameters().Length == 0)
                .OrderBy(p => p.Name == "Text" ? 0 : 1).Select(p => p.GetValue(e) as string).FirstOrDefault(t => !string.IsNullOrEmpty(t));

        static string Icon(ImageSource source) => source switch { FileImageSource f => f.File, FontImageSource f => f.Glyph, _ => "" };

        static string Ph(string placeholder) => string.IsNullOrEmpty(placeholder) ? "" : $" ({placeholder})";

        public static bool Tappable(Element e) => e is View v && (v.GestureRecognizers.OfType<TapGestureRecognizer>().Any() || e.GetType().GetEvent("Clicked") != null);

        void Walk(Element e, string ind)
        {
            if (e is VisualElement ve && !ve.IsVisible) return;
            Names(e);
            var n = names.GetValueOrDefault(e);
            switch (e)
            {
                case Label l:
                    var t = l.FormattedText != null ? string.Concat(l.FormattedText.Spans.Select(x => x.Text)) : l.Text;
                    if (!string.IsNullOrWhiteSpace(t)) Add(ind, "label", n, t.Trim());
                    foreach (var sp in l.FormattedText?.Spans.Where(x => x.GestureRecognizers.OfType<TapGestureRecognizer>().Any()) ?? Enumerable.Empty<Span>())
                        Add(ind + "  ", "link", n, sp.Text?.Trim(), l, sp);
                    return;
                case Entry x: Add(ind, "entry", n, (x.IsPassword ? new string('*', x.Text?.Length ?? 0) : x.Text) + Ph(x.Placeholder), x); return;
                case Editor x: Add(ind, "editor", n, x.Text + Ph(x.Placeholder), x); return;
                case SearchBar x: Add(ind, "search", n, x.Text + Ph(x.Placeholder), x); return;
                case Button x: Add(ind, "button", n, (string.IsNullOrEmpty(x.Text) ? Icon(x.ImageSource) : x.Text) + (x.IsEnabled ? "" : " (disabled)"), x); return;
                case ImageButton x: Add(ind, "button", n, Icon(x.Source), x); return;
                case Picker x: Add(ind, "picker", n, $"{(x.SelectedIndex >= 0 && x.SelectedIndex < x.Items.Count ? x.Items[x.SelectedIndex] : x.Title)} [{string.Join(" | ", x.Items)}]", x); return;
                case Switch x: Add(ind, "switch", n, x.IsToggled ? "on" : "off", x); return;
                case CheckBox x: Add(ind, "check", n, x.IsChecked ? "on" : "off", x); return;
                case DatePicker x: Add(ind, "date", n, x.Date.ToString("yyyy-MM-dd"), x); return;
                case TimePicker x: Add(ind, "time", n, x.Time.ToString(@"hh\:mm"), x); return;
                case ListView x: ListRows(x, n, ind); return;
                case ItemsView x: ItemRows(x, n, ind); return;
                case WebView x: Web(x, n, ind); return;
                case RefreshView x: Add(ind, "refresh", n, "", x).Hidden = true; break;
                case Plugin.Segmented.Control.SegmentedControl x:
                    for (int k = 0; k < x.Children.Count; k++) Add(ind, "button", n == null ? null : n + "#" + k, x.Children[k].Text + (k == x.SelectedSegment ? " *" : ""), x, k);
                    return;
            }
            int at = Items.Count;
            if (Tappable(e)) Add(ind, "button", n, OwnText(e), e);
            foreach (var c in ((IElementController)e).LogicalChildren.ToList()) Walk(c, Tappable(e) ? ind + "  " : ind);
            if (Tappable(e) && (e.GetType().GetEvent("Clicked") != null || !Items.Skip(at + 1).Any(i => i.Target != null && !i.Hidden)))
            {
                var inner = Items.Skip(at + 1).Where(i => i.Kind == "label").Select(i => i.Text).ToList();
                Items.RemoveRange(at + 1, Items.Count - at - 1);
                if (string.IsNullOrEmpty(Items[at].Text)) Items[at].Text = string.Join(" ", inner);
            }
            else if (Tappable(e) && string.IsNullOrEmpty(Items[at].Text))
                Items[at].Text = string.Join(" ", Items.Skip(at + 1).Where(i => i.Kind == "label").Select(i => i.Text));
        }

        void Row(string ind, string list, int k, object target, object extra, Action<string> walk)
        {
            var row = Add(ind + "  ", "row", list, "", target, extra);
            int at = Items.Count;
            walk(ind + "    ");
            var inner = Items.Skip(at).ToList();
            row.Text = $"[{k}] " + string.Join(" | ", inner.Where(i => i.Kind is "label" or "button" && i.Text != "").Select(i => i.Text));
            Items.RemoveRange(at, Items.Count - at);
            foreach (var i in inner.Where(i => i.Target != null)) { if (i.Name != null) i.Name += "#" + k; Items.Add(i); }
        }

        void Cell(Cell c, string ind)
        {
            if (c is ViewCell v && v.View != null) Walk(v.View, ind);
        }

        void ListRows(ListView lv, string n, string ind)
        {
            Add(ind, "list", n, lv.IsRefreshing ? "(refreshing)" : "", lv);
            if (lv.IsPullToRefreshEnabled) Add(ind, "refresh", n, "", lv).Hidden = true;
            var til = ((ITemplatedItemsView<Cell>)lv).TemplatedItems;
            // Only the first 60 rows are rendered, unlike a phone, where every row can be scrolled
            // to.
            for (int i = 0; i < til.Count && i < 60; i++) { var c = til[i]; Row(ind, n, i + 1, lv, (c, i), x => Cell(c, x)); }
        }

        void ItemRows(ItemsView iv, string n, string ind)
        {
            Add(ind, "list", n, "", iv);
            var items = (iv.ItemsSource ?? Array.Empty<object>()).Cast<object>();
            var cache = rowViews.GetOrCreateValue(iv);
            int k = 0;
            // Only the first 60 items are rendered, each with a view made once from the template
            // and kept per item rather than recycled.
            foreach (var item in items.Take(60).ToList())
            {
                if (!cache.TryGetValue(item, out var view))
                {
                    view = iv.ItemTemplate?.CreateContent() as View ?? new Label { Text = item?.ToString() };
                    view.BindingContext = item;
                    view.Parent = iv;
                    cache[item] = view;
                }
                Row(ind, n, ++k, iv, view, x => Walk(view, x));
            }
        }

        void Web(WebView w, string n, string ind)
        {
            var b = Browser.For(w);
            Add(ind, "web", n, b.Url ?? "(loading)", w);
            // Only the first 40 non-empty lines of the page text show, each cut to 300 characters.
            foreach (var line in (b.Text ?? "").Split('\n').Where(l => l != "").Take(40)) Add(ind + "  ", "|", null, line.Length > 300 ? line[..300] + "..." : line);
            foreach (var f in b.Fields.Where(f => f.Kind != "hidden"))
                if (f.Kind == "submit") Add(ind + "  ", "submit", f.Key, f.Label ?? f.Value ?? "Submit", b, f);
                else Add(ind + "  ", "field", f.Key, (f.Kind == "password" ? new string('*', f.Value?.Length ?? 0) : f.Value) + $" ({f.Label ?? f.Kind})", b, f);
        }
    }
}
