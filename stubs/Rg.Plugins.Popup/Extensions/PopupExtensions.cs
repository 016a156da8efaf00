// Stand-in for Rg.Plugins.Popup (not served here). The app only writes
// `using Rg.Plugins.Popup.Extensions;` and calls none of its methods: this empty class is what makes
// that namespace exist.
namespace Rg.Plugins.Popup.Extensions
{
    public static class PopupExtensions
    {
    }
}
