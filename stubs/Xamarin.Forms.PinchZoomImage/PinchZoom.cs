// Stand-in for Xamarin.Forms.PinchZoomImage (not served here): PinchZoom is a ContentView around the
// image. No pinch happens without a touch screen; the page's own tap gesture zooms its Content.
namespace Xamarin.Forms.PinchZoomImage
{
    public class PinchZoom : ContentView
    {
    }
}
