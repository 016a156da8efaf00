/*
 * Shows the locally stored shopping cart as a stack of item rows with a running total, and runs
 * the checkout sequence when the delivery-choice button is pressed. Checkout is a chain of
 * callbacks. After the minimum-value check it fetches customer cards, then delivery times, then
 * current product data for the cart codes, then delivery addresses. Each handler replaces its
 * local copy and starts the next request, and an error closes the popup and shows the returned
 * message. Fields carry state between the steps: the product-code string built while filling the
 * view, the cart value recomputed with fresh prices, and a flag saying whether the cart changed,
 * which decides whether checkout ends by raising onCheckOutCompleted or by reloading the rows.
 */
using Rg.Plugins.Popup.Services;
using classesAPP;
using lorviZo.componentes;
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pedidosComprasAppCarrinhoView : ContentPage
    {
        /// <summary>
        /// Sum of quantity times unit value for the whole cart, set by calculaValorTotal and
        /// rebuilt with refreshed prices during checkout, where it is sent with the address
        /// request.
        /// </summary>
        private decimal valorCarrinho = 0;
        /// <summary>
        /// Built in preencherView with a comma before every code, so codes 10 and 25 give ",10,25";
        /// stays empty when the cart is empty, and is passed to the product request during
        /// checkout.
        /// </summary>
        private string _codigosMercadorias;
        /// <summary>
        /// One popup instance is reused for every checkout, and its handlers are attached once in
        /// the constructor.
        /// </summary>
        popUpCarrinho pop = new popUpCarrinho();
        popUpOtimizadaView popImagem = new popUpOtimizadaView();
        /// <summary>
        /// Set during checkout when the refreshed product list differs from the stored cart in
        /// count or price; the address handler reads it to choose between reloading and completing.
        /// </summary>
        bool alteracao = false;
        public event EventHandler onCheckOutCompleted;
        public event EventHandler onBackToPageCompleted;

        /// <summary>
        /// Loads the rows before wiring the popup events; any exception during setup is swallowed,
        /// so the page can open with no rows and no total.
        /// </summary>
        public pedidosComprasAppCarrinhoView()
        {
            try
            {
                InitializeComponent();
                iniciarItens();
                pop.onClicked += Pop_onClicked;
                pop.onBackGroundClicked += Pop_onBackGroundClicked;
                On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
            }
            catch (Exception ex)
            {
            }
        }

        private void Pop_onBackGroundClicked(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Closes the top popup and raises onCheckOutCompleted with null arguments.
        /// </summary>
        private void Pop_onClicked(object sender, EventArgs e)
        {
            PopupNavigation.Instance.PopAsync();
            onCheckOutCompleted(this, null);
        }

        /// <summary>
        /// Reads the local cart records once and gives the same list to both the rows and the
        /// total, so both reflect one snapshot; called on load, after a delete and after a checkout
        /// that found changes.
        /// </summary>
        private void iniciarItens()
        {
            var objCarrinho = new classCarrinhoCompras();
            var lstCarrinho = new List<classCarrinhoCompras>();
            objCarrinho.listarRegistrosLocal(ref lstCarrinho);
            preencherView(lstCarrinho);
            calculaValorTotal(lstCarrinho);
        }
        /// <summary>
        /// Example: items of 2 × 3.50 and 1 × 10.00 give 17.00, shown as "Total parcial - R$ 17,00"
        /// because pt-BR uses a comma for decimals and dots for thousands; an empty list gives
        /// 0,00. The result is also kept in valorCarrinho.
        /// </summary>
        private void calculaValorTotal(List<classCarrinhoCompras> _lstCarrinho)
        {
            try
            {
                decimal valorTotal = 0;
                if (_lstCarrinho.Count > 0)
                    foreach (var item in _lstCarrinho)
                        valorTotal += item.quantidade * item.valor;
                valorCarrinho = valorTotal;
                lblValorTotal.Text = "Total parcial - R$ " + valorTotal.ToString("N2", new System.Globalization.CultureInfo("pt-BR").NumberFormat);
            }
            catch (Exception e)
            { DisplayAlert("Quarito", "Erro ao exibir valor total da compra", "OK"); }
        }
        private void preencherView(List<classCarrinhoCompras> _lstCarrinho)
        {
            try
            {
                // Clearing first keeps the stack from holding duplicate rows when the method runs
                // again after a delete or a changed checkout.
                stckItens.Children.Clear();
                _codigosMercadorias = string.Empty;
                if (_lstCarrinho.Count > 0)
                    foreach (var item in _lstCarrinho)
                    {
                        _codigosMercadorias = _codigosMercadorias + "," + item.cd_mercadoria.ToString();
                        // Each row raises its own update, delete and image events, which this page
                        // handles to refresh the total, remove the record or open the image popup.
                        pedidosComprasCarrinhoItens objCarrinhoItem = new pedidosComprasCarrinhoItens(item);
                        objCarrinhoItem.onUpdateCompleted += ObjCarrinhoItem_onUpdateCompleted;
                        objCarrinhoItem.onDeleteCompleted += ObjCarrinhoItem_onDeleteCompleted1;
                        objCarrinhoItem.onImgSelected += ObjCarrinhoItem_onImgSelected;
                        stckItens.Children.Add(objCarrinhoItem);
                    }
            }
            catch (Exception e)
            {
                DisplayAlert("Quarito", "Erro ao Listar carrinho de Compras", "OK");
            }
        }

        /// <summary>
        /// Copies the cart entry's product, price-rule and note fields into a classMercadorias for
        /// the image popup, and shows the final price for the entry's current quantity as computed
        /// by classModulo.precoFinalMercadoria.
        /// </summary>
        private void ObjCarrinhoItem_onImgSelected(object sender, classCarrinhoCompras e)
        {
            classMercadorias obj = new classMercadorias();
            obj.mercadoria = e.cd_mercadoria;
            obj.uc = e.UC;
            obj.cd_regraPrecos = e.cd_regraPrecos;
            obj.descricaoRegraPreco = e.descricaoRegraPreco;
            obj.quantidadeRegraPreco = e.quantidadeRegraPreco;
            obj.precoRegraPreco = e.precoRegraPreco;
            obj.precoNormal = e.precoNormal;
            obj.precoPromocao = e.precoPromocao;
            obj.dataFinalRegraPreco = e.dataFinalRegraPreco;
            obj.foto = e.imagem;
            obj.descricao = e.descricao;
            obj.observacaoPedidosCompras = e.observacao;
            popImagem.objMercadoria = obj;
            decimal valorFinal = classModulo.precoFinalMercadoria(e, e.quantidade);
            string valor = "R$ " + valorFinal.ToString("N2", new CultureInfo("pt-BR").NumberFormat);
            popImagem.valor = valor;
            PopupNavigation.Instance.PushAsync(popImagem);
            e.observacao = popImagem.objMercadoria.observacaoPedidosCompras;
        }

        /// <summary>
        /// Only acts when the user confirms. Deletes the record, and when no records remain, sets
        /// pedidoComprasFilial to 0 and saves it through inserirPedidoComprasFilial before
        /// rebuilding the rows and total.
        /// </summary>
        private async void ObjCarrinhoItem_onDeleteCompleted1(object sender, classCarrinhoCompras e)
        {
            if (await DisplayAlert("Quarito", "Deseja mesmo retirar esse item do seu carrinho?", "Sim", "Não"))
            {
                classCarrinhoCompras o = e;
                o.deleteRegistroLocal();
                if (!o.existeRegistros())
                {
                    classConfig objConf = new classConfig();
                    objConf.pedidoComprasFilial = 0;
                    objConf.inserirPedidoComprasFilial();
                }
                iniciarItens();
            }
        }

        private void ObjCarrinhoItem_onDeleteCompleted(object sender, EventArgs e)
        {
            var objCarrinho = new classCarrinhoCompras();
            if (!objCarrinho.existeRegistros())
            {
                classConfig objConf = new classConfig();
                objConf.pedidoComprasFilial = 0;
                objConf.inserirPedidoComprasFilial();
            }
            iniciarItens();
        }

        /// <summary>
        /// Only the total is recomputed from a fresh read of the local records; the rows are not
        /// rebuilt.
        /// </summary>
        private void ObjCarrinhoItem_onUpdateCompleted(object sender, EventArgs e)
        {
            var objCarrinho = new classCarrinhoCompras();
            var lstCarrinho = new List<classCarrinhoCompras>();
            objCarrinho.listarRegistrosLocal(ref lstCarrinho);
            calculaValorTotal(lstCarrinho);
        }

        /// <summary>
        /// Raises onBackToPageCompleted before the modal page is closed.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            onBackToPageCompleted(this, null);

            await Navigation.PopModalAsync();
        }

        /// <summary>
        /// Returns at once when the cart has no records. The popup is pushed before the
        /// configuration and minimum checks so it stays up through the whole request chain, and it
        /// is closed again when the minimum check fails.
        /// </summary>
        private void Button_EscolhaDeEntrega(object sender, EventArgs e)
        {
            try
            {

                classCarrinhoCompras objCarrinhoCompras = new classCarrinhoCompras();
                if (!(objCarrinhoCompras.existeRegistros()))
                    return;
                pop.popAtivado = true;
                pop.alteracao = false;
                PopupNavigation.Instance.PushAsync(pop);
                var objConfig = new classConfig();
                if (objConfig.obter())
                {
                    decimal valorMinimo = 0;
                    decimal valorMinimoEntregaRetirada = 0;
                    var objFilial = new classFiliais();
                    objFilial.filial = objConfig.filialDefault;
                    // Fills both minimums for filialDefault by reference.
                    objFilial.obterValoresMinimosApp(objFilial.filial, ref valorMinimoEntregaRetirada, ref valorMinimo);
                    // Checkout continues when comparaValorMinimo accepts either minimum; only then
                    // does the chain start with the card request for the logged-in customer.
                    if (objCarrinhoCompras.comparaValorMinimo(valorMinimo) || objCarrinhoCompras.comparaValorMinimo(valorMinimoEntregaRetirada))
                    {
                        var objClienteCartoes = new classClientesCartoes();
                        objClienteCartoes.onClassClientesCartoesCompleted += ObjClienteCartoes_onClassClientesCartoesCompleted;
                        objClienteCartoes.listar(objConfig.numeroClienteLogado);
                    }
                    else
                    {
                        // The message labels valorMinimoEntregaRetirada as the pickup minimum and
                        // valorMinimo as the delivery minimum, and clears popAtivado before
                        // closing the popup.
                        DisplayAlert("Quarito", string.Format("O valor total da compra não atingiu o valor Mínimo \n Valor Mínimo Retirada: R$ {0} \n Valor Mínimo Entrega: R$ {1}", valorMinimoEntregaRetirada.ToString("N2", new CultureInfo("pt-BR").NumberFormat), valorMinimo.ToString("N2", new CultureInfo("pt-BR").NumberFormat)), "OK");
                        pop.popAtivado = false;
                        Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                    }
                }
                else
                {
                    DisplayAlert("Quarito", "Erro ao obter configurações", "OK");
                }
            }
            catch (Exception err)
            {
                DisplayAlert("Quarito", "Erro ao Lista carrinho de Compras", "OK");
            }



        }
        /// <summary>
        /// First step of the chain. On success the local cards are replaced, then delivery times
        /// are requested; on error the popup is closed and the server message is shown.
        /// </summary>
        private void ObjClienteCartoes_onClassClientesCartoesCompleted(object sender, classClientesCartoes.classClientesCartoesEventArgs e)
        {
            var objConfig = new classConfig();
            objConfig.obter();
            if (!e.erro)
            {
                var objCliente = new classClientesCartoes();
                objCliente.cd_cliente = objConfig.numeroClienteLogado;
                // Local cards are deleted before the new ones are inserted, so the stored cards
                // match the server list. A null list leaves no stored cards. The server keeps the
                // security codes of its cards; none is stored here.
                objCliente.deletarCartoes();
                if (e.lstClientesCartoes != null)
                {
                    foreach (var item in e.lstClientesCartoes)
                    {
                        objCliente.cd_cliente = item.cd_cliente;
                        objCliente.numeroCartao = item.numeroCartao;
                        objCliente.nome = item.nome;
                        objCliente.validade = item.validade;
                        objCliente.id = item.id;
                        objCliente.codigoSeguranca = string.Empty;
                        objCliente.inserirRegistroLocal();
                    }
                }
                var objHorarioEntrega = new classHorariosEntregas();
                objHorarioEntrega.onClassHorariosEntregasCompleted += ObjHorarioEntrega_onClassHorariosEntregasCompleted;
                // Delivery times are requested for pedidoComprasFilial from the stored
                // configuration, not for the filialDefault used in the minimum check.
                objHorarioEntrega.listaHorariosEntregasAPI(objConfig.pedidoComprasFilial);
            }
            else
            {
                PopupNavigation.Instance.PopAsync();
                DisplayAlert("Quarito", e.messageError, "OK");
            }
        }
        /// <summary>
        /// Replaces the local delivery times, where a null list leaves none stored, then requests
        /// product data for pedidoComprasFilial restricted to the codes gathered in
        /// _codigosMercadorias.
        /// </summary>
        void ObjHorarioEntrega_onClassHorariosEntregasCompleted(object sender, classHorariosEntregas.classHorariosEntregasEventArgs e)
        {
            var objConfig = new classConfig();
            objConfig.obter();
            if (!e.erro)
            {
                var objHorario = new classHorariosEntregas();
                objHorario.deletarHorariosEntregasLocal();
                if (e.lstHorariosEntregas != null)
                    objHorario.inserirLocal(e.lstHorariosEntregas);
                var objMercadoria = new classMercadorias();
                objMercadoria.onClassMercadoriasCompleted += ObjMercadoria_onClassMercadoriasCompleted;
                objMercadoria.listarGeralCarrinho(objConfig.pedidoComprasFilial, _codigosMercadorias);

            }
            else
            {
                PopupNavigation.Instance.PopAsync();
                DisplayAlert("Quarito", e.messageError, "OK");
            }
        }

        /// <summary>
        /// Rebuilds the local cart from the server's product data, keeping each item's quantity and
        /// note and taking fresh prices.
        /// </summary>
        void ObjMercadoria_onClassMercadoriasCompleted(object sender, classMercadorias.classMercadoriasEventArgs e)
        {
            if (!e.erro)
            {
                var objCarrinhoCompras = new classCarrinhoCompras();
                var lstCarrinho = new List<classCarrinhoCompras>();
                // The old cart is read before it is deleted so its quantities, notes and prices
                // can still be compared and carried over.
                objCarrinhoCompras.listarRegistrosLocal(ref lstCarrinho);
                objCarrinhoCompras.deleteCarrinhoLocal();
                valorCarrinho = 0;
                if (e.lstClassMercadoria.Count > 0)
                {
                    // A count mismatch marks the cart as changed; for example, 3 stored items and
                    // 2 returned products set alteracao to true.
                    alteracao = lstCarrinho.Count == e.lstClassMercadoria.Count ? false : true;
                    foreach (var item in e.lstClassMercadoria)
                    {
                        objCarrinhoCompras.descricao = item.descricao;
                        objCarrinhoCompras.cd_mercadoria = item.mercadoria;
                        // Quantity and note come from the snapshot entry with the same product
                        // code.
                        objCarrinhoCompras.quantidade = lstCarrinho.Find(o => o.cd_mercadoria == item.mercadoria).quantidade;
                        objCarrinhoCompras.imagem = item.foto;
                        // The unit value is recomputed from the fresh product data at the kept
                        // quantity.
                        objCarrinhoCompras.valor = classModulo.precoFinalMercadoria(item, objCarrinhoCompras.quantidade);
                        objCarrinhoCompras.UC = item.uc;
                        objCarrinhoCompras.cd_regraPrecos = item.cd_regraPrecos;
                        objCarrinhoCompras.descricaoRegraPreco = item.descricaoRegraPreco;
                        objCarrinhoCompras.quantidadeRegraPreco = item.quantidadeRegraPreco;
                        objCarrinhoCompras.precoRegraPreco = item.precoRegraPreco;
                        objCarrinhoCompras.quantidade2RegraPreco = item.quantidade2RegraPreco;
                        objCarrinhoCompras.preco2RegraPreco = item.preco2RegraPreco;
                        objCarrinhoCompras.quantidade3RegraPreco = item.quantidade3RegraPreco;
                        objCarrinhoCompras.preco3RegraPreco = item.preco3RegraPreco;
                        objCarrinhoCompras.dataInicialRegraPreco = item.dataInicialRegraPreco;
                        objCarrinhoCompras.dataFinalRegraPreco = item.dataFinalRegraPreco;
                        objCarrinhoCompras.valorRegraPreco = item.valorRegraPreco;
                        objCarrinhoCompras.codigoProdutoRegraPreco = item.codigoProdutoRegraPreco;
                        objCarrinhoCompras.precoNormal = item.precoNormal;
                        objCarrinhoCompras.precoPromocao = item.precoPromocao;
                        objCarrinhoCompras.observacao = lstCarrinho.Find(o => o.cd_mercadoria == item.mercadoria).observacao;
                        objCarrinhoCompras.inserirRegistroLocal();
                        // The same quantity is priced with the old record, and any difference
                        // marks the cart as changed even when the counts match.
                        if (classModulo.precoFinalMercadoria(lstCarrinho.Find(o => o.cd_mercadoria == item.mercadoria), objCarrinhoCompras.quantidade) != objCarrinhoCompras.valor)
                            alteracao = true;
                        // Accumulates the refreshed value; for example, 2 × 4.00 plus 1 × 6.00
                        // gives 14.00, which is sent with the address request.
                        valorCarrinho = valorCarrinho + (objCarrinhoCompras.quantidade * objCarrinhoCompras.valor);
                    }
                    var objConfig = new classConfig();
                    objConfig.obter();
                    var objEndereco = new classClientesEnderecoEntregas();
                    objEndereco.onclassClientesEnderecoEntregasCompleted += ObjClientesEnderecosEntregas_onclassClientesEnderecoEntregasCompleted;
                    objEndereco.listar(objConfig.numeroClienteLogado, objConfig.pedidoComprasFilial, valorCarrinho);
                }
                else
                {
                    // By this point the local cart has already been deleted, so clearing the rows
                    // matches what is stored; the popup closes and the user is told the cart
                    // changed and is empty.
                    stckItens.Children.Clear();
                    Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                    DisplayAlert("Quarito", "O carrinho está vazio! Houveram mudanças em seu carrinho.", "OK");
                }
            }
            else
            {
                Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                DisplayAlert("Quarito", e.messageError, "OK");
            }
        }

        /// <summary>
        /// Last step of the chain: replaces the local delivery addresses and their delivery values
        /// and discount, then ends checkout.
        /// </summary>
        private void ObjClientesEnderecosEntregas_onclassClientesEnderecoEntregasCompleted(object sender, classClientesEnderecoEntregas.classClientesEnderecoEntregasEventArgs e)
        {
            if (!e.erro)
            {
                var objEndereco = new classClientesEnderecoEntregas();
                objEndereco.deleteEnderecosEntregas();
                if (e.objClientesEnderecoEntregas.Count > 0)
                    foreach (var item in e.objClientesEnderecoEntregas)
                    {

                        objEndereco.CEP = item.CEP;
                        objEndereco.id = item.id;
                        objEndereco.endereco = item.endereco;
                        objEndereco.municipio = item.municipio;
                        objEndereco.bairro = item.bairro;
                        objEndereco.estado = item.estado;
                        objEndereco.ValorEntregaFinal = item.ValorEntregaFinal;
                        objEndereco.ValorEntregaNormal = item.ValorEntregaNormal;
                        objEndereco.PercentualDesconto = item.PercentualDesconto;
                        objEndereco.inserirRegistroLocal();
                    }

                // When something changed, the popup stays open with alteracao set and the rows are
                // rebuilt so the user sees the new prices; otherwise onCheckOutCompleted is raised
                // and the popup is closed.
                if (alteracao)
                {
                    pop.alteracao = true;
                    iniciarItens();
                }
                else
                {
                    onCheckOutCompleted(this, null);
                    Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                }
            }
            else
            {
                Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                DisplayAlert("Quarito", e.messageError, "OK");
            }
        }

        /// <summary>
        /// Closes the image popup when popAtivado is set, or else the modal page. Every path
        /// returns true, including the exception path, so the platform's default back handling
        /// never runs.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            try
            {
                if (popImagem.popAtivado)
                {
                    popImagem.EncerraPopUp();
                    return true;
                }
                else
                {
                    Navigation.PopModalAsync();
                    return true;
                }
            }
            catch (Exception ex)
            {
                return true;
            }
        }
    }
}
