/*
 * A popup page that swaps between a waiting panel and a message panel according to the alteracao
 * flag, and reports taps to its owner through two events. Setting alteracao to true hides the
 * waiting panel and fades the message in; setting it false restores the cart and waiting panels.
 * Background taps only close the popup after alteracao is true.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using System;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class popUpCarrinho : Rg.Plugins.Popup.Pages.PopupPage
    {
        private bool _alteracao;
        private bool _lctPopAtivado;

        public bool popAtivado
        {
            get
            {
                return _lctPopAtivado;

            }
            set
            {
                _lctPopAtivado = value;
            }
        }

        public event EventHandler onClicked;
        public event EventHandler onBackGroundClicked;

        public bool alteracao
        {
            get
            {
                return _alteracao;
            }
            set
            {
                _alteracao = value;
                if (_alteracao)
                {
                    stckEspera.IsVisible = true;
                    stckEspera.FadeTo(0, 200);
                    stckEspera.IsVisible = false;

                    // Opacity starts at 0 so the fade runs from fully transparent.
                    stckMsg.Opacity = 0;
                    stckMsg.IsVisible = true;
                    stckMsg.FadeTo(1, 200);
                }
                else
                {
                    stckCarrinho.IsVisible = true;
                    stckEspera.Opacity = 1;
                    stckEspera.IsVisible = true;
                    stckMsg.IsVisible = false;
                }
            }
        }

        public popUpCarrinho()
        {

            InitializeComponent();
            // Assigning the field skips the setter, so the panels keep their XAML visibility.
            _alteracao = false;


        }

        void BtnCheckOut_Clicked(object sender, EventArgs e)
        {
            // Forwards the checkout tap to the owner, with null event args.
            onClicked.Invoke(this, null);
        }



        protected override bool OnBackgroundClicked()
        {
            // While alteracao is false, returning false leaves the popup open on a background tap.
            if (!_alteracao)
            {
                return false;
            }
            stckCarrinho.IsVisible = false;
            onBackGroundClicked.Invoke(this, null);
            return true;
        }

    }
}
