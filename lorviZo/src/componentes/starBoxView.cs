using Xamarin.Forms;

namespace lorviZo.componentes
{
    /// <summary>
    /// Thin grey line placed between the item views of a list.
    /// </summary>
    public class starBoxView : BoxView
    {
        public starBoxView()
        {
            HeightRequest = 1;
            Color = Color.Gray;
            HorizontalOptions = LayoutOptions.FillAndExpand;
        }
    }
}
