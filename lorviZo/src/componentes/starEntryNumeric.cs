/*
 * Subclasses the Xamarin.Forms Entry with no added members, giving a distinct type.
 */
using Xamarin.Forms;

namespace lorviZo.componentes
{
    public class starEntryNumeric : Entry
    {
        public starEntryNumeric()
        {
        }
    }
}
