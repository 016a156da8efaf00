// Stand-in for Rg.Plugins.Popup (not served here): PopupNavigation.Instance keeps the stack of
// popups shown above the current page. The device stand-in shows the top one and follows the events.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Events;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PilhaPopups();

        private sealed class PilhaPopups : IPopupNavigation
        {
            private readonly List<PopupPage> pilha = new List<PopupPage>();

            public IReadOnlyList<PopupPage> PopupStack => pilha.AsReadOnly();

            public event EventHandler<PopupNavigationEventArgs> Pushing;
            public event EventHandler<PopupNavigationEventArgs> Pushed;
            public event EventHandler<PopupNavigationEventArgs> Popping;
            public event EventHandler<PopupNavigationEventArgs> Popped;

            /// <summary>
            /// A page already on the stack stays where it is: it is not pushed a second time.
            /// </summary>
            public Task PushAsync(PopupPage page, bool animate = true)
            {
                if (page == null)
                    throw new ArgumentNullException(nameof(page));
                if (pilha.Contains(page))
                    return Task.CompletedTask;

                var args = new PopupNavigationEventArgs(page, animate);
                Pushing?.Invoke(this, args);
                // Like a shown page, the popup takes the application's resources and styles.
                if (page.Parent == null && Application.Current != null)
                    page.Parent = Application.Current;
                pilha.Add(page);
                Pushed?.Invoke(this, args);
                return Task.CompletedTask;
            }

            /// <summary>
            /// Closes the top popup; with none open it does nothing.
            /// </summary>
            public Task PopAsync(bool animate = true)
            {
                if (pilha.Count > 0)
                    Remover(pilha[pilha.Count - 1], animate);
                return Task.CompletedTask;
            }

            public Task PopAllAsync(bool animate = true)
            {
                while (pilha.Count > 0)
                    Remover(pilha[pilha.Count - 1], animate);
                return Task.CompletedTask;
            }

            private void Remover(PopupPage page, bool animate)
            {
                var args = new PopupNavigationEventArgs(page, animate);
                Popping?.Invoke(this, args);
                pilha.Remove(page);
                if (page.Parent == Application.Current)
                    page.Parent = null;
                Popped?.Invoke(this, args);
            }
        }
    }
}
