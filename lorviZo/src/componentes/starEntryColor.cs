/*
 * Subclasses starEntry with no added members, keeping its mask handling.
 */
using Xamarin.Forms;

namespace lorviZo.componentes
{
    public class starEntryColor : starEntry
    {
        public starEntryColor()
        {
        }
    }
}
