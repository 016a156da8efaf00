/*
 * Subclasses the Xamarin.Forms Editor with no added members, giving a distinct type.
 */
using Xamarin.Forms;

namespace lorviZo.componentes
{
    public class starEditor : Editor
    {

        public starEditor()
        {
        }
    }
}
