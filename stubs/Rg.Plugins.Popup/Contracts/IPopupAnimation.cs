// Stand-in for Rg.Plugins.Popup (not served here): what PopupPage.Animation holds.
namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupAnimation
    {
    }
}
