/*
 * Shows a popup with two actions on one purchase order: copy its items into the local shopping
 * cart, or cancel the order. Setting objPedidoCompras fills the popup and swaps the loading panel
 * for the options. Copy runs as a chain of callbacks: it lists the order's items, saves the
 * order's branch in config, then fetches product data for those codes at that branch. The local
 * cart is then cleared, rebuilt and onCopyCompleted is raised. Cancel only closes the popup and
 * passes the order to onDelete subscribers. The flag behind popAtivado stops two code paths from
 * both closing the popup.
 */
using classesAPP;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class popUpMinhasComprasOpcoes : PopupPage
    {
        /// <summary>
        /// Every path that closes the popup sets this to false, and the copy handlers only close it
        /// while it is still true. Nothing in this class sets it to true; callers do that through
        /// popAtivado.
        /// </summary>
        bool _lctPopAtivado;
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

        /// <summary>
        /// Raised with the order once the user confirms cancelling. It is invoked without a null
        /// check, so a handler must be attached before cancel can be tapped.
        /// </summary>
        public event EventHandler<classPedidosComprasApp> onDelete;
        public event EventHandler onCopyCompleted;

        classPedidosComprasApp _objPedidoCompras;
        public classPedidosComprasApp objPedidoCompras
        {
            get
            {
                return _objPedidoCompras;
            }
            set
            {
                // The field is assigned before iniciarPop runs because iniciarPop reads the field.
                // The controls must already exist, so set this after the constructor has run.
                _objPedidoCompras = value;

                iniciarPop(_objPedidoCompras);

                stckCarregar.IsVisible = false;
                stckOpcoes.IsVisible = true;
            }
        }

        /// <summary>
        /// Dims the cancel label to 0.5 opacity for any status other than PendenteSeparacao. This
        /// only changes how it looks; the tap handler checks the status again.
        /// </summary>
        void iniciarPop(classPedidosComprasApp objPedidoCompras)
        {
            if (_objPedidoCompras.cd_status != (int)classPedidosComprasApp.enumStatusPedido.PendenteSeparacao)
            {
                lblCancelar.Opacity = 0.5;
            }
            else
            {
                lblCancelar.Opacity = 1;
            }
        }

        /// <summary>
        /// Filled by the first callback so the second callback can look up each product's ordered
        /// quantity.
        /// </summary>
        List<classPedidosComprasAppMercadorias> _lstPedidoComprasMercadorias = new List<classPedidosComprasAppMercadorias>();

        #region ctrls
        public popUpMinhasComprasOpcoes()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Closes the popup itself and clears the flag so that copy callbacks still running will
        /// not close it a second time.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            _lctPopAtivado = false;
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
            return false;
        }


        #endregion

        #region eventos

        /// <summary>
        /// Tells the two options apart by the CommandParameter of the tapped label's first gesture
        /// recognizer: "1" copies and "2" cancels. A cancel tap on an order whose status is not
        /// PendenteSeparacao does nothing, not even the animation.
        /// </summary>
        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var lbl = (Label)sender;
            var tap = (TapGestureRecognizer)lbl.GestureRecognizers[0];

            if (tap.CommandParameter.ToString() == "1")
            {
                await lbl.ScaleTo(1.2, 100);
                await lbl.ScaleTo(1, 100);

                var opt = await DisplayAlert("Quarito", "Os itens desse pedido serão copiados para seu carrinho de compras, sobrescrevendo os atuais. Deseja continuar? ", "Sim", "Não");

                if (opt)
                {
                    // The loading panel stays in place until a callback closes the popup; the
                    // options are not shown again.
                    stckCarregar.IsVisible = true;
                    stckOpcoes.IsVisible = false;

                    var objMercadorias = new classPedidosComprasAppMercadorias();

                    objMercadorias.onClassPedidosComprasAppMercadoriasCompleted += ObjMercadorias_onClassPedidosComprasAppMercadoriasCompleted;

                    // The result comes back through the event handler subscribed just above, not
                    // through a return value.
                    objMercadorias.listar(_objPedidoCompras.ID);
                }
            }

            if (tap.CommandParameter.ToString() == "2" && _objPedidoCompras.cd_status == (int)classPedidosComprasApp.enumStatusPedido.PendenteSeparacao)
            {
                await lbl.ScaleTo(1.2, 100);
                await lbl.ScaleTo(1, 100);

                var opt = await DisplayAlert("Quarito", "Deseja mesmo cancelar esse pedido de compras?", "Sim", "Não");

                if (opt)
                {
                    _lctPopAtivado = false;
                    // The popup is closed before subscribers are told to delete.
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                    onDelete(this, _objPedidoCompras);
                }
            }

        }

        private void ObjMercadorias_onClassPedidosComprasAppMercadoriasCompleted(object sender, classPedidosComprasAppMercadorias.classPedidosComprasAppMercadoriasEventArgs e)
        {
            // On success the branch is written through inserirPedidoComprasFilial and read back
            // with obter. The value read back is the one used for the product lookup.
            if (!e.erro)
            {
                this._lstPedidoComprasMercadorias = e.lstPedidosComprasAppMercadorias;

                var objConfig = new classConfig();

                objConfig.pedidoComprasFilial = this._objPedidoCompras.filial;
                objConfig.inserirPedidoComprasFilial();
                objConfig.obter();


                var obj = new classCarrinhoCompras();
                List<classCarrinhoCompras> lstCarrinho = new List<classCarrinhoCompras>();

                string lst = string.Empty;

                // Builds the code list with a leading comma. For example, items 10 and 25 give
                // ",10,25", and an empty order gives an empty string.
                foreach (var item in this._lstPedidoComprasMercadorias)
                {
                    lst = lst + "," + item.cd_mercadoria.ToString();
                }

                var objMercadoria = new classMercadorias();

                objMercadoria.onClassMercadoriasCompleted += ObjMercadoria_onClassMercadoriasCompleted;

                objMercadoria.listarGeralCarrinho(objConfig.pedidoComprasFilial, lst);
            }
            else
            {
                // On error the copy stops here, the local cart is left as it was, and the message
                // is shown.
                if (popAtivado)
                {
                    _lctPopAtivado = false;
                    Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                }

                DisplayAlert("Quarito", e.messageError, "OK");
            }

        }

        private void ObjMercadoria_onClassMercadoriasCompleted(object sender, classMercadorias.classMercadoriasEventArgs e)
        {
            var objCarrinho = new classCarrinhoCompras();

            // The local cart is cleared before the error check, so an error also leaves the cart
            // empty.
            objCarrinho.deleteCarrinhoLocal();

            if (!e.erro)
            {
                if (e.lstClassMercadoria.Count > 0)
                {
                    // One cart object is reused: every field is overwritten on each pass before
                    // inserirRegistroLocal stores it.
                    foreach (var obj in e.lstClassMercadoria)
                    {
                        objCarrinho.descricao = obj.descricao;
                        objCarrinho.cd_mercadoria = obj.mercadoria;
                        // The quantity comes from the order item with the same product code. It
                        // must be set before valor, because the price is worked out from it.
                        objCarrinho.quantidade = this._lstPedidoComprasMercadorias.Find(o => o.cd_mercadoria == obj.mercadoria).quantidade;
                        objCarrinho.imagem = obj.foto;
                        objCarrinho.valor = classModulo.precoFinalMercadoria(obj, objCarrinho.quantidade);
                        objCarrinho.UC = obj.uc;

                        objCarrinho.cd_regraPrecos = obj.cd_regraPrecos;
                        objCarrinho.descricaoRegraPreco = obj.descricaoRegraPreco;
                        objCarrinho.quantidadeRegraPreco = obj.quantidadeRegraPreco;
                        objCarrinho.precoRegraPreco = obj.precoRegraPreco;
                        objCarrinho.quantidade2RegraPreco = obj.quantidade2RegraPreco;
                        objCarrinho.preco2RegraPreco = obj.preco2RegraPreco;
                        objCarrinho.quantidade3RegraPreco = obj.quantidade3RegraPreco;
                        objCarrinho.preco3RegraPreco = obj.preco3RegraPreco;
                        objCarrinho.dataInicialRegraPreco = obj.dataInicialRegraPreco;
                        objCarrinho.dataFinalRegraPreco = obj.dataFinalRegraPreco;
                        objCarrinho.valorRegraPreco = obj.valorRegraPreco;
                        objCarrinho.codigoProdutoRegraPreco = obj.codigoProdutoRegraPreco;

                        objCarrinho.precoNormal = obj.precoNormal;
                        objCarrinho.precoPromocao = obj.precoPromocao;




                        objCarrinho.inserirRegistroLocal();
                    }

                    if (popAtivado)
                    {
                        _lctPopAtivado = false;
                        Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                    }

                    onCopyCompleted(this, null);
                }
                else
                {
                    if (popAtivado)
                    {
                        _lctPopAtivado = false;
                        Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                    }

                    onCopyCompleted?.Invoke(this, null);

                    DisplayAlert("Quarito", $"A mudança da filial fez com que seu carrinho de compras fosse esvaziado. Existem diferenças de produtos entre as filiais!", "OK");
                }

            }
            else
            {
                // Lookup failed after the cart was already cleared: close the popup if it is open,
                // then show the error.
                if (popAtivado)
                {
                    _lctPopAtivado = false;
                    Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                }

                DisplayAlert("Quarito", e.messageError, "OK");
            }
        }
        #endregion
    }
}
