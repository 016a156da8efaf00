/*
 * Gives the plugin TabItem a parameterless constructor for XAML, seeding an empty string and
 * ContentView.
 */
using Xam.Plugin.TabView;
using Xamarin.Forms;

namespace lorviZo.componentes
{
    [ContentProperty(nameof(Content))]
    public class TabItem : Xam.Plugin.TabView.TabItem
    {
        public TabItem() : base ("",new ContentView(),null)
        {
        }
    }
}
