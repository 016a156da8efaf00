/*
 * Creates a new merchandise item on a shopping list from a typed description. The button handler
 * checks the description, swaps the button for an activity indicator, builds a zero-valued item
 * linked to _objListaCompras and calls inserirAlterar. Its completion handler restores the button.
 * On success it also saves the returned item locally, clears the field, raises
 * onpopUpNovaMercadoriaCompleted and closes the popup. Tapping the gesture instead raises
 * onpopUpNovaMercadoriaProcurarSupermercado and closes.
 */
using classesAPP;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class popUpNovaMercadoria : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Must be set before the button is clicked, because its ID links the new item to this
        /// list.
        /// </summary>
        public classListaCompras _objListaCompras { get; set; }

        /// <summary>
        /// Raised only after a successful save, always with true; it is invoked directly, so a
        /// handler must be attached.
        /// </summary>
        public event EventHandler<bool> onpopUpNovaMercadoriaCompleted;

        public event EventHandler onpopUpNovaMercadoriaProcurarSupermercado;

        private bool _lctPopAtivado;
        public Boolean popAtivado
        {
            get { return _lctPopAtivado; }
            set { _lctPopAtivado = value; }
        }

        public popUpNovaMercadoria()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returning false stops the library from closing the popup itself; it is closed here after
        /// popAtivado is cleared.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            popAtivado = false;
            PopupNavigation.Instance.PopAsync();
            return false;
        }

        private void BtnNovaMercadoria_Clicked(object sender, EventArgs e)
        {
            classListaMercadorias objListaMercadoria;

            objListaMercadoria = new classListaMercadorias();

            // A null or empty description stops here with an alert and nothing is sent.
            if (String.IsNullOrEmpty(edtDescricao.Text))
            {
                DisplayAlert("Quarito", "Digite uma descrição do produto", "OK");
                return;
            }
            // The button stays hidden while the request runs so it cannot be pressed twice; the
            // completion handler shows it again.
            btnNovaMercadoria.IsVisible = false;
            actNovaMercadoria.IsVisible = true;

            objListaMercadoria.UC = "UN";
            objListaMercadoria.descricao = edtDescricao.Text.Trim();
            objListaMercadoria.quantidade = Decimal.Parse("0", new CultureInfo("pt-BR").NumberFormat);
            objListaMercadoria.valor = Decimal.Parse("0", new CultureInfo("pt-BR").NumberFormat);
            objListaMercadoria.valorTotal = Decimal.Parse("0", new CultureInfo("pt-BR").NumberFormat);
            objListaMercadoria.ID = 0;
            objListaMercadoria.observacao = String.Empty;
            objListaMercadoria.cd_listaCompras = _objListaCompras.ID;

            // Subscribed before inserirAlterar so the completion is not missed.
            objListaMercadoria.onClassListaMercadoriasCompleted += ObjListaMercadoria_onClassListaMercadoriasCompleted;

            objListaMercadoria.inserirAlterar();
        }

        private void ObjListaMercadoria_onClassListaMercadoriasCompleted(object sender, classListaMercadorias.classListaMercadoriasEventArgs e)
        {
            actNovaMercadoria.IsVisible = false;
            btnNovaMercadoria.IsVisible = true;

            if (e.erro)
            {
                DisplayAlert("Quarito", e.messageError, "OK");
            }
            else
            {
                // The first returned item is the one stored locally.
                classListaMercadorias _objListMercadorias = e.lstListaMercadorias.First();

                inserirMercadoriaLocal(_objListMercadorias);

                edtDescricao.Text = null;

                onpopUpNovaMercadoriaCompleted(this, true);

                PopupNavigation.Instance.PopAsync();
            }
        }


        void inserirMercadoriaLocal(classListaMercadorias classListaMercadorias)
        {
            classListaMercadorias.inserirRegistroLocal();
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            _lctPopAtivado = false;

            // A handler must be attached, since the event is invoked directly.
            onpopUpNovaMercadoriaProcurarSupermercado(this, null);

            PopupNavigation.Instance.PopAsync();
        }
    }
}
