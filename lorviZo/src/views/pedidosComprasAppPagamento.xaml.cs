/*
 * Runs the payment step of an order: it shows the chosen card, the cart subtotal, the freight and
 * the total, then submits the order. One constructor takes a delivery address and the other a
 * delivery time, and the freight display depends on which was given. On setup, if local cards
 * exist, the card-picker popup opens. A pick from that popup, or a card finished in the new-card
 * popup, leads to iniciarCartao, which fills the labels. Button_Clicked builds a closing request
 * from the local cart, the config and the chosen card, then shows a finishing popup that the
 * completion handler updates. Back-button handling reads primeiraEntrada and each popup's
 * popAtivado flag to decide what to close.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using classesAPP;
using System.Globalization;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pedidosComprasAppPagamento : ContentPage
    {
        /// <summary>
        /// Each constructor sets exactly one of this field and _horarioEntrega, and iniciarCartao
        /// branches on which one is present.
        /// </summary>
        classClientesEnderecoEntregas _objClienteEnderecoEntregasSelecionado;
        string _horarioEntrega;
        /// <summary>
        /// Both popups are created once per page and reused on every tap.
        /// </summary>
        popUpNovoClienteCartao pop = new popUpNovoClienteCartao();
        popUpClientesCartoes popCartoes = new popUpClientesCartoes();
        classClientesCartoes _objClienteCartaoSelecionado;
        /// <summary>
        /// Created only in Button_Clicked, so it stays null until the first submit, and
        /// OnBackButtonPressed checks for that.
        /// </summary>
        popUpFinalizarCompra popFinalizarCompra;

        /// <summary>
        /// True from setup until a card is picked or added; while true, one back press closes both
        /// the picker popup and the page.
        /// </summary>
        bool primeiraEntrada;

        bool existeRegistros;
        /// <summary>
        /// Left null when local cards exist and set to an empty list when none exist;
        /// Button_Clicked reloads it from local storage before sending.
        /// </summary>
        List<classClientesCartoes> lstClientesCartoes;

        /// <summary>
        /// Time-only path: there is no address, so freight is shown as free.
        /// </summary>
        public pedidosComprasAppPagamento(string horarioEntrega)
        {
            _objClienteEnderecoEntregasSelecionado = null;
            _horarioEntrega = horarioEntrega;
            iniciarPagamento();
        }

        public pedidosComprasAppPagamento(classClientesEnderecoEntregas objClienteEnderecoEntregas)
        {
            _objClienteEnderecoEntregasSelecionado = objClienteEnderecoEntregas;
            _horarioEntrega = null;
            iniciarPagamento();
        }

        void iniciarPagamento() 
        {
            // Must run before the stacks and labels below are touched.
            InitializeComponent();

            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);

            popCartoes.onClicked += PopCartoes_onClicked;
            pop.onCartaoCompleted += Pop_onCartaoCompleted;

            // The call reports its own success through the return value and writes whether rows
            // exist into existeRegistros by ref; on failure only an alert is shown.
            if (new classClientesCartoes().existeRegistrosLocal(ref existeRegistros))
            {
                if (existeRegistros)
                {
                    listaCartoes();
                }
                else
                {
                    // With no saved cards, the card and details sections stay hidden until a card
                    // is added through the new-card popup.
                    stckCartoes.IsVisible = false;
                    stckDetalhes.IsVisible = false;
                    lstClientesCartoes = new List<classClientesCartoes>();
                }
            }
            else
            {
                DisplayAlert("Quarito", "Ops! Aconteceu um erro!", "OK");
            }


            // Set on every path, including the no-card and error paths.
            primeiraEntrada = true;
        }

        void listaCartoes()
        { 
            stckCartoes.IsVisible = true;
            stckDetalhes.IsVisible = true;

            popCartoes.popAtivado = true;

            popCartoes.iniciarCartoes = true;
            // Removing before adding keeps exactly one subscription, because iniciarPagamento
            // already attached this handler.
            popCartoes.onClicked -= PopCartoes_onClicked;
            popCartoes.onClicked += PopCartoes_onClicked;
            PopupNavigation.Instance.PushAsync(popCartoes, true);
        }

        private void PopCartoes_onClicked(object sender, classClientesCartoes e)
        {
            primeiraEntrada = false;
            iniciarCartao(e.numeroCartao);
        }

        /// <summary>
        /// e is the number of the card just added; the sections are shown again because they are
        /// hidden when no cards existed.
        /// </summary>
        void Pop_onCartaoCompleted(object sender, string e)
        {
            primeiraEntrada = false;
            stckCartoes.IsVisible = true;
            stckDetalhes.IsVisible = true;

            iniciarCartao(e);
        }

        void iniciarCartao(string numeroCartao)
        { 
            classClientesCartoes classClientesCartoes = new classClientesCartoes();
            // Fills this instance from local storage by card number.
            classClientesCartoes.obterRegistroLocal(numeroCartao);

            _objClienteCartaoSelecionado = classClientesCartoes;

            // Takes the last four characters counted from the end, so it assumes a number of at
            // least 4 characters; a shorter one throws ArgumentOutOfRangeException.
            lblNumero.Text = "XXXX XXXX XXXX " + classClientesCartoes.numeroCartao.Substring(classClientesCartoes.numeroCartao.Length - 4, 4);

            // "MARIA" becomes "Maria"; a one-letter name is just uppercased, and an empty name
            // falls into the else branch and stays empty.
            if (classClientesCartoes.nome.Length > 1)
            {
                lblNome.Text = classClientesCartoes.nome.Substring(0, 1).ToUpper() + classClientesCartoes.nome.Substring(1, classClientesCartoes.nome.Length - 1).ToLower();
            }
            else 
            {
                lblNome.Text = classClientesCartoes.nome.ToUpper();
            }

            lblValidade.Text = classClientesCartoes.validade.ToString();

            //recuperar valores da compra
            classCarrinhoCompras objCarrinhoCompras = new classCarrinhoCompras();
            List<classCarrinhoCompras> lst = new List<classCarrinhoCompras>();
            decimal valorCompra = 0;
            objCarrinhoCompras.listarRegistrosLocal(ref lst);
            foreach (var item in lst)
            {
                // Example: 2 × 10.50 + 1 × 3.00 gives 24.00.
                valorCompra += item.quantidade * item.valor;
            }
            // pt-BR "N2" formatting turns 1234.5 into "1.234,50".
            lblValorCompra.Text = " + R$ " + valorCompra.ToString("N2", new CultureInfo("pt-BR").NumberFormat);

            // Delivery case: the discount row shows only when PercentualDesconto is nonzero.
            // Example: normal 10, final 7 and purchase 24 give a discount of 3,00 and a total of
            // 31,00.
            if (_objClienteEnderecoEntregasSelecionado != null && string.IsNullOrEmpty(_horarioEntrega))
            {
                lblvaloFrete.Text = " + R$ " + _objClienteEnderecoEntregasSelecionado.ValorEntregaNormal.ToString("N2", new CultureInfo("pt-BR").NumberFormat);
                sctkDescontroFrete.IsVisible = _objClienteEnderecoEntregasSelecionado.PercentualDesconto != 0;
                lblDescontoFrete.Text = " - R$ " + (_objClienteEnderecoEntregasSelecionado.ValorEntregaNormal - _objClienteEnderecoEntregasSelecionado.ValorEntregaFinal).ToString("N2", new CultureInfo("pt-BR").NumberFormat);
                lblValorTotal.Text = "R$ " + (valorCompra + _objClienteEnderecoEntregasSelecionado.ValorEntregaFinal).ToString("N2", new CultureInfo("pt-BR").NumberFormat);
            }

            // If neither branch matches, for example a null address passed to the second
            // constructor, the freight and total labels keep their XAML values.
            if (_objClienteEnderecoEntregasSelecionado == null && !string.IsNullOrEmpty(_horarioEntrega))
            {
                lblvaloFrete.Text = "Gratuito";
                sctkDescontroFrete.IsVisible = false;
                lblvaloFrete.TextColor = Color.Blue;
                lblValorTotal.Text = "R$ " + valorCompra.ToString("N2", new CultureInfo("pt-BR").NumberFormat);
            }

        }

        /// <summary>
        /// Reopens the picker; its handler was already attached during setup.
        /// </summary>
        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            popCartoes.popAtivado = true;

            popCartoes.iniciarCartoes = true;
            PopupNavigation.Instance.PushAsync(popCartoes, true);

        }

        void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            pop.popAtivado = true;

            PopupNavigation.Instance.PushAsync(pop, true);

        }

        void TapGestureRecognizer_Tapped_2(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }

        /// <summary>
        /// Every path returns true, so the system never pops the page by itself; the page decides
        /// what to close, in the order of these checks.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {

            try
            {
                
                if (primeiraEntrada)
                {
                    primeiraEntrada = false;
                    PopupNavigation.Instance.PopAsync(true);
                    Navigation.PopModalAsync();
                    return true;
                }

                // While the finishing popup is active, back presses are ignored.
                if (popFinalizarCompra != null && popFinalizarCompra.popAtivado)
                {
                    return true;
                }

                if (pop.popAtivado)
                {
                    PopupNavigation.Instance.PopAsync(true);
                    pop.popAtivado = false;
                    return true;
                }

                if (popCartoes.popAtivado)
                {
                    PopupNavigation.Instance.PopAsync(true);
                    popCartoes.popAtivado = false;
                    return true;
                }


                Navigation.PopModalAsync();

                return true;
            }
            catch (Exception)
            {
                // Any exception is swallowed and the back press is still consumed.
                return true;
            }

        }


        void Button_Clicked(object sender, EventArgs e)
        {

            // Submitting does nothing until a card has been picked or added.
            if (_objClienteCartaoSelecionado == null)
            {
                return;
            }

            classCarrinhoCompras objCarrinhoCompras = new classCarrinhoCompras();
            List<classCarrinhoCompras> lstCarrinho = new List<classCarrinhoCompras>();
            objCarrinhoCompras.listarRegistrosLocal(ref lstCarrinho);

            classConfig classConfig = new classConfig();
            classConfig.obter();

            new classClientesCartoes().listarRegistroLocal(ref lstClientesCartoes);

            classFechamentoPedidoCompras objFechamento = new classFechamentoPedidoCompras();
            objFechamento.cd_cliente = classConfig.numeroClienteLogado;
            objFechamento.cd_filial = classConfig.pedidoComprasFilial;
            objFechamento.lstCarrinhoCompras = lstCarrinho;
            objFechamento.objEnderecoEntregas = _objClienteEnderecoEntregasSelecionado;
            objFechamento.objClientesCartoes = _objClienteCartaoSelecionado;
            objFechamento.horarioEntrega = _horarioEntrega;
            objFechamento.lstClientesCartoes = lstClientesCartoes;

            decimal valorCompra = 0;
            foreach (var item in lstCarrinho)
            {
                valorCompra += item.valor * item.quantidade;
            }

            // Freight is added only on the delivery path. Example: cart 24 plus ValorEntregaFinal
            // 7 gives 31.
            valorCompra = valorCompra + (objFechamento.objEnderecoEntregas == null ? 0 : objFechamento.objEnderecoEntregas.ValorEntregaFinal);

            // This writes the order total into the page's selected card object itself.
            objFechamento.objClientesCartoes.valor = valorCompra;

            objFechamento.onClassFechamentoPedidoComprasCompleted -= ObjFechamento_onClassFechamentoPedidoComprasCompleted1;
            objFechamento.onClassFechamentoPedidoComprasCompleted += ObjFechamento_onClassFechamentoPedidoComprasCompleted1;

            // The result arrives through the completion event handled below.
            objFechamento.enviarParaAvaliacao();

            popFinalizarCompra = new popUpFinalizarCompra();
            popFinalizarCompra.popAtivado = true;

            PopupNavigation.Instance.PushAsync(popFinalizarCompra, true);
        }


        /// <summary>
        /// On error, pops the top popup, which is the finishing popup, and shows the friendly
        /// message if there is one, otherwise the raw error. On success, the popup stays open and
        /// is switched to its success state.
        /// </summary>
        private void ObjFechamento_onClassFechamentoPedidoComprasCompleted1(object sender, classFechamentoPedidoCompras.classFechamentoPedidoComprasEventArgs e)
        {
            //fechar popup

            if (e.erro)
            {
                PopupNavigation.Instance.PopAsync(true);
                //mostrar erro:

                if (!string.IsNullOrEmpty(e.mensagemErroAmigavel))
                {
                    DisplayAlert("Quarito", e.mensagemErroAmigavel, "OK");
                }
                else
                {
                    DisplayAlert("Quarito", e.messageError, "OK");
                }

                return;
            }

            // The local cart is cleared only after a successful close.
            new classCarrinhoCompras().deleteCarrinhoLocal();
            popFinalizarCompra.sucesso();
        }
    }
}
