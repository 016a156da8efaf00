/*
 * A payment-method popup lists the payment options for the configured branch and delivery type,
 * and preselects cash. Picking cash shows a "change for" amount field. Pressing pay checks that
 * the cash amount covers valorCompra, closes the popup and passes the chosen option to onClicked
 * subscribers. Callers set valorCompra and tipoEntregaRetirada after construction, because the
 * constructor only loads the list.
 */
using classesAPP;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using lorviZo.ViewModel;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class popUpFormasPagamentos : PopupPage
    {
        public bool popAtivado
        {
            get { return _lctPopAtivado; }
            set { _lctPopAtivado = value; }
        }

        /// <summary>
        /// Raised with the chosen option only after the cash check passes, and just after the popup
        /// is asked to close.
        /// </summary>
        public event EventHandler<classFormasPagamentosApp> onClicked;
        private bool _lctPopAtivado;
        /// <summary>
        /// Stays true until a payment is confirmed, and while it is true, background taps are
        /// ignored.
        /// </summary>
        private bool _primeiraEntrada = true;
        private int _tipoEntregaRetirada;
        private decimal _valorCompra;



        private List<classFormasPagamentosApp> _lstFormasPagamentos = new List<classFormasPagamentosApp>();

        public decimal valorCompra
        {
            get { return _valorCompra; }
            set { _valorCompra = value; }
        }

        public int tipoEntregaRetirada
        {
            get { return _tipoEntregaRetirada; }
            // Only values 1 and 2 change the notice text, so value 3 leaves whatever label text
            // was already there.
            set
            {
                //1 = Retirada, 2 = Entrega Delivery, 3 = Entrega no Bairro
                if (value == 2)
                {
                    lblEntregaRetirada.Text = "*O Pagamento Será Efetuado no Momento da Entrega";
                }
                else if (value == 1)
                {
                    lblEntregaRetirada.Text = "*O Pagamento Será Efetuado no Momento da Retirada";
                }
                _tipoEntregaRetirada = value;
            }
        }
     

        public popUpFormasPagamentos(int tipoEntrega)
        {
            InitializeComponent();

            /*con o ViewModel gerador de formas de pagamento ativa, os componentes tem que saber que ela existe e se comportar para esse fim, que é gerar o dinheiro dentro das entrys.*/
            this.BindingContext = new FormasDePagamentosModel();

            // Starts visible to match the cash preselection, and the picker handler hides it when
            // a non-cash option is chosen.
            entryValorPagamento.IsVisible = true;
            iniciarFormasPagamentosLocal(tipoEntrega);
        }

        private void iniciarFormasPagamentosLocal(int tipoEntrega)
        {
            classConfig objConfig = new classConfig();
            objConfig.obter();

            classFormasPagamentosApp objApp = new classFormasPagamentosApp();
            // The branch code comes from the stored configuration and, together with the delivery
            // type, filters which options the list holds.
            int codLocal = objConfig.pedidoComprasFilial;
            //1 = Retirada, 2 = Entrega Delivery, 3 = Entrega no Bairro
            objApp.listaLocal(ref _lstFormasPagamentos, codLocal, tipoEntrega);

            pckFormaPagamento.ItemsSource = _lstFormasPagamentos;

            // FindIndex gives -1 when the list has no cash option, which leaves the picker with
            // nothing selected.
            pckFormaPagamento.SelectedIndex = _lstFormasPagamentos.FindIndex(x => x.cd_TiposFormasPagPDV == (int)classFormasPagamentosApp.enumTiposFormasPagamantos.Dinheiro);
        }

        private void pckFormaPagamento_SelectedIndexChanged(object sender, EventArgs e)
        {
            Picker picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;

            // -1 means no selection, so the field visibility is left as it was.
            if (selectedIndex != -1)
            {
                classFormasPagamentosApp objFormasPagamentosApp = (classFormasPagamentosApp)picker.ItemsSource[selectedIndex];


                entryValorPagamento.IsVisible = objFormasPagamentosApp.cd_TiposFormasPagPDV == (int)classFormasPagamentosApp.enumTiposFormasPagamantos.Dinheiro;
                lblValorPagamento.IsVisible = objFormasPagamentosApp.cd_TiposFormasPagPDV == (int)classFormasPagamentosApp.enumTiposFormasPagamantos.Dinheiro; //Codigo interno do quarito
            }
        }

        protected override bool OnBackgroundClicked()
        {
            if (_primeiraEntrada) return false; //Impedir que faça cliques antes de abrir a primeira vez
            //Abaixo o comando padrão.
            _lctPopAtivado = false;
            PopupNavigation.Instance.PopAsync(true);
            return false;
        }

        private void BtnPagar_Clicked(object sender, EventArgs e)
        {
            classFormasPagamentosApp objFormasPagamentosApp = (classFormasPagamentosApp)pckFormaPagamento.SelectedItem;
            if (objFormasPagamentosApp == null) return;
            /*Pegar o valor do troco para o cliente dentro do setBinding da ViewModel FormasDePagamentosModel*/
            objFormasPagamentosApp.trocoPara = ((FormasDePagamentosModel)BindingContext).Money;
            // For example, with valorCompra 50 and Money 40, a cash payment is refused with an
            // alert and the popup stays open, while 50 or more is accepted.
            if (objFormasPagamentosApp.cd_TiposFormasPagPDV == (int)classFormasPagamentosApp.enumTiposFormasPagamantos.Dinheiro && objFormasPagamentosApp.trocoPara < valorCompra)
            {
                this.DisplayAlert("Quarito", string.Format("O valor 'Troco Para' deve ser maior que o valor da compra, de R$ {0}", valorCompra), "OK");
                return;
            }


            _primeiraEntrada = false;
            PopupNavigation.Instance.PopAsync(true);
            _lctPopAtivado = false;
            onClicked.Invoke(this, objFormasPagamentosApp);
            // After a confirmed payment, the option list and purchase value are cleared, so
            // reusing this instance needs a new list and a new valorCompra.
            pckFormaPagamento.ItemsSource = null;
            valorCompra = 0;

        }
    }
}
