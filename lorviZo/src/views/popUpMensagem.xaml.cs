/*
 * Shows the logged-in client's name in a popup and closes it on background tap, on either click
 * handler, or on a label tap after a short pulse animation. Every close path clears the popAtivado
 * flag before popping, and only BtnCheckOut_Clicked also raises onConfirmed.
 */
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class popUpMensagem : PopupPage
    {
        /// <summary>
        /// Nothing in this page sets this to true, so callers set it through popAtivado.
        /// </summary>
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
        public popUpMensagem()
        {
            InitializeComponent();
            iniciarNome();
        }

        private void iniciarNome()
        {
            classesAPP.classConfig objSistema = new classesAPP.classConfig();
            objSistema.obter();

            // obter must leave nomeClienteLogado non-null, because Trim is called on it directly.
            lblNome.Text = objSistema.nomeClienteLogado.Trim();
        }

        protected override bool OnBackgroundClicked()
        {
            _lctPopAtivado = false;

            PopupNavigation.Instance.PopAsync(true);

            // Returning false keeps the base class from popping the page again, because this method
            // already pops the page.
            return false;
        }

        private void BtnCheckOut_Clicked(object sender, EventArgs e)
        {
            _lctPopAtivado = false;
            PopupNavigation.Instance.PopAsync(true);
            // The pop is not awaited, so subscribers may run while the popup is still closing.
            onConfirmed(this, null);
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Attach this handler only to a Label, because any other sender makes objSender null.
            var objSender = sender as Label;

            // Scales up to 1.2 and back to 1, 100 ms each, giving a 200 ms pulse before the popup
            // closes.
            await objSender.ScaleTo(1.2, 100);
            await objSender.ScaleTo(1, 100);

            _lctPopAtivado = false;

            await PopupNavigation.Instance.PopAsync(true);
        }

        public event EventHandler onConfirmed;

        private void Button_Clicked(object sender, EventArgs e)
        {
            _lctPopAtivado = false;
            PopupNavigation.Instance.PopAsync(true);
        }
    }
}
