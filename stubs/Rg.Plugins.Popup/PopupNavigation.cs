// Stands in for Rg.Plugins.Popup's PopupNavigation: a real stack of popup pages with their Appearing/Disappearing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
        Task PopAllAsync(bool animate = true);
        Task RemovePageAsync(PopupPage page, bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupNavigationImpl();
    }

    internal class PopupNavigationImpl : IPopupNavigation
    {
        readonly List<PopupPage> stack = new List<PopupPage>();

        public IReadOnlyList<PopupPage> PopupStack => stack.AsReadOnly();

        /// <summary>
        /// The plugin animates the popup and waits for the platform to show it. Here animate is
        /// ignored, and the returned task is already complete once Appearing has run.
        /// </summary>
        public Task PushAsync(PopupPage page, bool animate = true)
        {
            if (stack.Contains(page)) throw new InvalidOperationException("The page has been pushed already. Pop or remove the page before to push it again");
            page.Parent = Application.Current;
            stack.Add(page);
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            if (stack.Count == 0) throw new InvalidOperationException("No Page in PopupStack");
            return RemovePageAsync(stack[stack.Count - 1], animate);
        }

        public async Task PopAllAsync(bool animate = true)
        {
            foreach (var page in stack.AsEnumerable().Reverse().ToList()) await RemovePageAsync(page, animate);
        }

        public Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            if (!stack.Remove(page)) throw new InvalidOperationException("The page has not been pushed yet or has been removed already");
            page.SendDisappearing();
            page.Parent = null;
            return Task.CompletedTask;
        }
    }
}
