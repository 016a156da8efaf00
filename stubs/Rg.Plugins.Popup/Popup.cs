// Stand-in for Rg.Plugins.Popup (not served here). The app only writes `using Rg.Plugins.Popup;`:
// this empty class is what makes that namespace exist.
namespace Rg.Plugins.Popup
{
    public static class Popup
    {
    }
}
