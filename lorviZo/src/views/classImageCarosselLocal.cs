/*
 * Wraps one settable Xamarin.Forms ImageSource, with no other state or behavior.
 */
using Xamarin.Forms;

namespace lorviZo.views
{
    public class classImageCarosselLocal
    {
        public ImageSource img { get; set; }
    }
}
