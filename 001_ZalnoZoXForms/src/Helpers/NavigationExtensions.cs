/*
 * Compares only the runtime type of the page on top of the plain, modal or popup stack. A new
 * instance of the same type is dropped, while a page of another type is pushed normally. A skipped
 * call returns an already completed task, so an awaiting caller continues at once.
 */
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ZalnoZo.XForms
{
    /// <summary>
    /// "Single": a page whose type is already on top of its stack is not pushed again (double taps).
    /// "Safe": popping an empty stack does nothing.
    /// </summary>
    public static class NavigationExtensions
    {
        public static Task PushAsyncSingle(this INavigation navigation, Page page, bool animated = true)
        {
            // Example: with the stack [Home, Detail], pushing another Detail does nothing, while
            // pushing an Edit page goes ahead. An empty stack gives null, which never equals a
            // page type.
            return navigation.NavigationStack.LastOrDefault()?.GetType() == page.GetType() ? Task.CompletedTask : navigation.PushAsync(page, animated);
        }

        public static Task PushModalAsyncSingle(this INavigation navigation, Page page, bool animated = true)
        {
            return navigation.ModalStack.LastOrDefault()?.GetType() == page.GetType() ? Task.CompletedTask : navigation.PushModalAsync(page, animated);
        }

        public static Task PushPopupAsyncSingle(this IPopupNavigation navigation, PopupPage page, bool animate = true)
        {
            return navigation.PopupStack.LastOrDefault()?.GetType() == page.GetType() ? Task.CompletedTask : navigation.PushAsync(page, animate);
        }

        public static Task PopAsyncSafe(this INavigation navigation, bool animated = true)
        {
            // The count must be above 1 so the root page is never popped; with only the root left,
            // the call does nothing.
            return navigation.NavigationStack.Count > 1 ? navigation.PopAsync(animated) : Task.CompletedTask;
        }

        public static Task PopModalAsyncSafe(this INavigation navigation, bool animated = true)
        {
            // The modal stack has no root page, so any modal page on it can be popped.
            return navigation.ModalStack.Count > 0 ? navigation.PopModalAsync(animated) : Task.CompletedTask;
        }

        public static IEnumerable<T> EnsureNotNull<T>(this IEnumerable<T> source)
        {
            // Lets callers enumerate a sequence that may be null without checking it first.
            return source ?? Enumerable.Empty<T>();
        }
    }
}
