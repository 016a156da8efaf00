/*
 * Shows a purchase popup that cannot be closed by tapping outside it. Calling sucesso swaps the
 * waiting frame for a completion frame with an animated image, and the button closes every popup
 * before replacing the main page.
 */
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lorviZo.views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class popUpFinalizarCompra : PopupPage
    {
        public bool popAtivado { get; set; }

		public popUpFinalizarCompra ()
		{
			InitializeComponent();
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open when its background is tapped.
            return false;
        }

        public async void sucesso()
        {
            frameConcluido.IsVisible = true;
            frameEsperar.IsVisible = false;
            // Starting at scale 0 lets the image grow to 1.5, shrink to 0.8, then settle at 1.0,
            // taking 1100 ms in all.
            imgSucesso.Scale = 0;
            await imgSucesso.ScaleTo(1.5, 500, Easing.CubicIn);
            await imgSucesso.ScaleTo(0.8, 300, Easing.CubicIn);
            await imgSucesso.ScaleTo(1.0, 300, Easing.CubicIn);
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            // Every open popup is removed before the new main page is set.
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync();

            Application.Current.MainPage = new menuPrincipal(false);
        }
    }
}
