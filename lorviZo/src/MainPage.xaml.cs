/*
 * A page whose content comes entirely from its XAML, loaded by InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Essentials;


namespace lorviZo
{
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
        }
    }
}
