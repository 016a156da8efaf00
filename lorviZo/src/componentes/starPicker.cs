/*
 * Subclasses the Xamarin.Forms Picker with no added members, giving a distinct type.
 */
using Xamarin.Forms;

namespace lorviZo.componentes
{
    public class starPicker : Picker
    {
        public starPicker()
        {
        }
    }
}
