// Stand-in for Rg.Plugins.Popup (not served here): the page shown above the current page.
// A ContentPage with the Animation the XAML sets and the background-tap hook the popups override.
using System.Linq;
using Rg.Plugins.Popup.Contracts;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty AnimationProperty =
            BindableProperty.Create(nameof(Animation), typeof(IPopupAnimation), typeof(PopupPage));

        /// <summary>
        /// Kept only so the XAML can set it: no animation is played here.
        /// </summary>
        public IPopupAnimation Animation
        {
            get { return (IPopupAnimation)GetValue(AnimationProperty); }
            set { SetValue(AnimationProperty, value); }
        }

        /// <summary>
        /// A tap on the dimmed background outside the popup. True lets the popup close.
        /// </summary>
        protected virtual bool OnBackgroundClicked()
        {
            return true;
        }

        /// <summary>
        /// Android's back button while the popup is on top: false lets the popup close.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return false;
        }

        /// <summary>
        /// The host's tap on the background: the popup's own handler runs, and when it returns true
        /// the popup closes (unless the handler already closed it).
        /// </summary>
        public void SendBackgroundClick()
        {
            if (OnBackgroundClicked() && Services.PopupNavigation.Instance.PopupStack.Contains(this))
                Services.PopupNavigation.Instance.PopAsync();
        }
    }
}
