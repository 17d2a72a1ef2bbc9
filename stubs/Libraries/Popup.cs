// Stand-in for Rg.Plugins.Popup (not served here). Not the real library: only the members the app
// calls. The popup stack really pushes and pops on the main thread; whoever draws the screen shows
// the top of PopupNavigation.Instance.PopupStack.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        /// <summary>
        /// An empty body here, so context is ignored. The real Init must run on each platform to
        /// set up the layer that popups are drawn on.
        /// </summary>
        public static void Init(object context) { }
    }
}

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public bool CloseWhenBackgroundIsClicked { get; set; } = true;
    }
}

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
    public class PopupNavigation : IPopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupNavigation();

        readonly List<PopupPage> mStack = new List<PopupPage>();

        public IReadOnlyList<PopupPage> PopupStack { get { lock (mStack) return mStack.ToArray(); } }

        /// <summary>
        /// animate is ignored here and in the other methods of this class. The real service plays
        /// the page's animation when animate is true.
        /// </summary>
        public Task PushAsync(PopupPage page, bool animate = true)
        {
            return Device.InvokeOnMainThreadAsync(() =>
            {
                page.Parent = Application.Current?.MainPage;
                lock (mStack) mStack.Add(page);
                page.SendAppearing();
            });
        }

        public Task PopAsync(bool animate = true)
        {
            var vStack = PopupStack;
            if (vStack.Count == 0)
                throw new IndexOutOfRangeException("No Page in PopupStack");
            return RemovePageAsync(vStack[vStack.Count - 1], animate);
        }

        public async Task PopAllAsync(bool animate = true)
        {
            foreach (var oPage in PopupStack)
                await RemovePageAsync(oPage, animate);
        }

        public Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            return Device.InvokeOnMainThreadAsync(() =>
            {
                bool bFound;
                lock (mStack) bFound = mStack.Remove(page);
                if (bFound)
                    page.SendDisappearing();
            });
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtension
    {
        public static Task PushPopupAsync(this INavigation sender, PopupPage page, bool animate = true)
        {
            return PopupNavigation.Instance.PushAsync(page, animate);
        }
    }
}
