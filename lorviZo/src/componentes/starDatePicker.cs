/*
 * Subclasses the Xamarin.Forms DatePicker with no added members, giving a distinct type.
 */
using Xamarin.Forms;

namespace lorviZo.componentes
{
    public class starDatePicker : DatePicker
    {
        public starDatePicker()
        {
        }

        
    }
}
