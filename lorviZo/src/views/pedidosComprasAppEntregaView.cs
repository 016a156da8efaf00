/*
 * Runs the delivery step of an app purchase. Popups walk the user through choosing a delivery
 * address, a delivery time and a payment method, the page shows the resulting totals, and then it
 * opens the review page with the collected order. The constructor opens the address popup when
 * saved addresses exist, and otherwise only the time popup. On that first pass, picking an address
 * chains to the time popup, and picking a time chains to the payment popup. The primeiraEntrada
 * flag and each popup's popAtivado flag are shared state that decide this chaining and what the
 * back button closes.
 */
using classesAPP;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pedidosComprasAppEntregaView : ContentPage
    {
        /// <summary>
        /// One instance is reused for every new-address request, and the address list popup is
        /// built around this same instance.
        /// </summary>
        private popUpNovoEnderecoEntrega pop;
        private popUpEnderecosEntregas popEnderecosEntrega;
        private popUpHorariosEntregas popHorarios;
        /// <summary>
        /// Holds the address last loaded by iniciarEndereco. It stays null until one is picked, and
        /// both continue buttons and the delivery fee in the payment amount depend on it.
        /// </summary>
        private classesAPP.classClientesEnderecoEntregas objSelecionado;
        private classesAPP.classFormasPagamentosApp objFormasPagamentosApp;
        private popUpFormasPagamentos popFormasPagamentos;
        /// <summary>
        /// Set to true at the end of the constructor and cleared by the first time or payment
        /// choice. While it is true, picking an address chains to the time popup, and the back
        /// button closes the popup and the page together.
        /// </summary>
        private bool primeiraEntrada;

        /// <summary>
        /// Stays empty until a time is picked; Button_Clicked_1 refuses to continue while it is
        /// empty.
        /// </summary>
        string horarioSelecionado = string.Empty;

        public pedidosComprasAppEntregaView()
        {
            InitializeComponent();
            this.On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);

            pop = new popUpNovoEnderecoEntrega();
            popEnderecosEntrega = new popUpEnderecosEntregas(pop);
            // Created once with the entrega method, so every time popup this page shows uses that
            // mode.
            popHorarios = new popUpHorariosEntregas(classesAPP.classHorariosEntregas.metodo.entrega);

            pop.onpopUpNovoEnderecoCompleted += Pop_onpopUpNovoEnderecoCompleted;

            classesAPP.classClientesEnderecoEntregas objClentesEnderecoEntrega = new classesAPP.classClientesEnderecoEntregas();
            // With no saved address, the address and details grids stay hidden and the flow starts
            // at the time popup. Pop_onpopUpNovoEnderecoCompleted shows the grids again after a
            // new address is saved.
            if (objClentesEnderecoEntrega.existeEnderecos())
            {
                listaEnderecos();
            }
            else
            {
                this.GridEndereco.IsVisible = false;
                this.Griddetalhes.IsVisible = false;

                listaHorarios();
            }

            primeiraEntrada = true;
        }

        private void listaEnderecos()
        {
            this.GridEndereco.IsVisible = true;
            this.Griddetalhes.IsVisible = true;

            popEnderecosEntrega.popAtivado = true;
            popEnderecosEntrega.iniciarSecoes = true;
            // The popup instance is reused, so the handler is detached before it is attached.
            // Otherwise each reopen would add another subscription and fire the handler several
            // times per click.
            popEnderecosEntrega.onClicked -= PopEnderecosEntrega_onClicked;
            popEnderecosEntrega.onClicked += PopEnderecosEntrega_onClicked;

            PopupNavigation.Instance.PushAsync(popEnderecosEntrega, true);
        }

        private void listaHorarios()
        {
            popHorarios.popAtivado = true;
            popHorarios.iniciaHorarios = true;
            popHorarios.onClicked -= PopHorarios_onClicked;
            popHorarios.onClicked += PopHorarios_onClicked;

            PopupNavigation.Instance.PushAsync(popHorarios, true);
        }

        private void listaFormasPagamentos()
        {
            try
            {
                // A fresh popup is built on every call, so its amount always reflects the current
                // cart and selected address.
                popFormasPagamentos = new popUpFormasPagamentos(2);
                popFormasPagamentos.popAtivado = true;
                popFormasPagamentos.tipoEntregaRetirada = 2;
                popFormasPagamentos.valorCompra = 0;

                classesAPP.classCarrinhoCompras objCarrinho = new classCarrinhoCompras();
                List<classCarrinhoCompras> lstItensCarrinhoCompras = new List<classCarrinhoCompras>();
                decimal valorCompraRevisao = 0;

                objCarrinho.listarRegistrosLocal(ref lstItensCarrinhoCompras);

                foreach (classCarrinhoCompras objItem in lstItensCarrinhoCompras)
                {
                    valorCompraRevisao += objItem.quantidade * objItem.valor;
                }

                // Cart sum plus the final delivery fee, or zero fee without an address. Example:
                // items 2×10.00 and 1×30.00 give 50.00, and a fee of 6.00 gives 56.00.
                popFormasPagamentos.valorCompra = valorCompraRevisao + (objSelecionado == null ? 0 : objSelecionado.ValorEntregaFinal);

                popFormasPagamentos.onClicked -= PopFormasPagamentos_onClicked;
                popFormasPagamentos.onClicked += PopFormasPagamentos_onClicked;

                PopupNavigation.Instance.PushAsync(popFormasPagamentos, true);
            }
            catch (Exception ex)
            {
                // Failures are only written to the console, and the payment popup is then not
                // shown.
                Console.Write(ex.Message);
            }
        }

        private void PopFormasPagamentos_onClicked(object sender, classesAPP.classFormasPagamentosApp e)
        {
            objFormasPagamentosApp = e;

            // After a payment choice the page is no longer on its first pass, so the back button
            // handles popups individually.
            primeiraEntrada = false;
            popFormasPagamentos.popAtivado = false;

            lblTipoPagamento.Text = objFormasPagamentosApp.descricao;
            lblTrocoPara.IsVisible = (objFormasPagamentosApp.cd_TiposFormasPagPDV == (int)classFormasPagamentosApp.enumTiposFormasPagamantos.Dinheiro);
            lblTextoTrocoPara.IsVisible = (objFormasPagamentosApp.cd_TiposFormasPagPDV == (int)classFormasPagamentosApp.enumTiposFormasPagamantos.Dinheiro);

            if (objFormasPagamentosApp.cd_TiposFormasPagPDV == (int)classFormasPagamentosApp.enumTiposFormasPagamantos.Dinheiro)
            {
                // The change shown is the cash amount minus the purchase amount, formatted with
                // pt-BR separators. Example: trocoPara 100 and valorCompra 83.5 display "R$
                // 16,50".
                lblTrocoPara.Text = "R$ " + (objFormasPagamentosApp.trocoPara - popFormasPagamentos.valorCompra).ToString("N2", new CultureInfo("pt-BR").NumberFormat);
            }
        }

        private void PopHorarios_onClicked(object sender, classesAPP.classHorariosEntregas e)
        {
            primeiraEntrada = false;
            popHorarios.popAtivado = false;

            lblHorario.Text = e.periodo;
            horarioSelecionado = e.periodo;

            // Choosing a time always continues straight to the payment popup.
            listaFormasPagamentos();
        }

        private void Pop_onpopUpNovoEnderecoCompleted(object sender, int e)
        {
            this.GridEndereco.IsVisible = true;
            this.Griddetalhes.IsVisible = true;

            // The event value is the index of the saved address, and it is passed to
            // iniciarEndereco to load and display it.
            int index = e;
            iniciarEndereco(index);
        }

        private void PopEnderecosEntrega_onClicked(object sender, int e)
        {
            iniciarEndereco(e);

            // The time popup follows automatically only on the first pass. Later address changes
            // just refresh the labels.
            if (!primeiraEntrada)
                return;

            listaHorarios();
        }

        private void iniciarEndereco(int index)
        {
            classesAPP.classClientesEnderecoEntregas objEnderecoEntrega = new classClientesEnderecoEntregas();
            objEnderecoEntrega.obter(index);

            this.objSelecionado = objEnderecoEntrega;

            // Each of endereco and municipio gets a capital first letter and lowercase for the
            // rest, so "RUA DAS FLORES" becomes "Rua das flores". Both must be non-empty, because
            // Substring(0, 1) throws on an empty string.
            this.lblEndereco.Text = objEnderecoEntrega.endereco.Substring(0, 1).ToUpper() +
                                    objEnderecoEntrega.endereco.Substring(1, objEnderecoEntrega.endereco.Length - 1).ToLower() +
                                    ", " +
                                    objEnderecoEntrega.bairro.ToLower();

            this.lblCidade.Text = objEnderecoEntrega.municipio.Substring(0, 1).ToUpper() +
                                    objEnderecoEntrega.municipio.Substring(1, objEnderecoEntrega.municipio.Length - 1).ToLower() +
                                    ", " +
                                    objEnderecoEntrega.estado.ToUpper();
            this.lblCep.Text = objEnderecoEntrega.CEP.ToUpper();

            classCarrinhoCompras objCarrinho = new classCarrinhoCompras();
            List<classCarrinhoCompras> lstItensCarrinhoCompras = new List<classCarrinhoCompras>();
            decimal valorCompraRevisao = 0;

            // The cart total is recomputed from the local cart records on every call, as quantity
            // times unit value per item.
            objCarrinho.listarRegistrosLocal(ref lstItensCarrinhoCompras);

            foreach (classCarrinhoCompras objItem in lstItensCarrinhoCompras)
            {
                valorCompraRevisao += objItem.quantidade * objItem.valor;
            }

            this.lblValorCompra.Text = " + R$ " + valorCompraRevisao.ToString("N2", new CultureInfo("pt-BR").NumberFormat);
            this.lblvaloFrete.Text = " + R$ " + objEnderecoEntrega.ValorEntregaNormal.ToString("N2", new CultureInfo("pt-BR").NumberFormat);
            // The discount is the normal fee minus the final fee, and the total uses the final
            // fee. Example: items 50.00, normal fee 10.00 and final fee 6.00 show a discount of
            // 4.00 and a total of 56.00.
            this.lblDescontoFrete.Text = " - R$ " + (objEnderecoEntrega.ValorEntregaNormal - objEnderecoEntrega.ValorEntregaFinal).ToString("N2", new CultureInfo("pt-BR").NumberFormat);
            this.lblValorTotal.Text = "R$ " + (valorCompraRevisao + objEnderecoEntrega.ValorEntregaFinal).ToString("N2", new CultureInfo("pt-BR").NumberFormat);

            // Only the labels are reset here; objFormasPagamentosApp keeps the previous choice.
            this.lblTipoPagamento.Text = "Não Selecionado";

            this.lblTrocoPara.IsVisible = false;
            this.lblTextoTrocoPara.IsVisible = false;
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            this.Navigation.PopModalAsync();
        }

        /// <summary>
        /// Always returns true, so the platform's default back handling never runs. This method
        /// closes the page itself with PopModalAsync.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            try
            {
                // On the first pass, one back press closes the topmost popup and the page.
                if (primeiraEntrada)
                {
                    primeiraEntrada = false;
                    PopupNavigation.Instance.PopAsync(true);
                    this.Navigation.PopModalAsync();

                    return true;
                }

                // Popups are checked in a fixed order. The first one flagged active is popped and
                // unflagged, and the page stays open.
                if (pop.popAtivado)
                {
                    PopupNavigation.Instance.PopAsync(true);
                    pop.popAtivado = false;
                    return true;
                }

                if (popEnderecosEntrega.popAtivado)
                {
                    PopupNavigation.Instance.PopAsync(true);
                    popEnderecosEntrega.popAtivado = false;
                    return true;
                }

                if (popHorarios.popAtivado)
                {
                    PopupNavigation.Instance.PopAsync(true);
                    popHorarios.popAtivado = false;
                    return true;
                }

                if (popFormasPagamentos.popAtivado)
                {
                    PopupNavigation.Instance.PopAsync(true);
                    popFormasPagamentos.popAtivado = false;
                    return true;
                }

                // With no active popup flagged, the page itself is closed.
                this.Navigation.PopModalAsync();

                return true;
            }
            catch (Exception)
            {
                // Any exception is swallowed, and the back press still counts as handled.
                return true;
            }
        }

        private void Tap_CadastrarNovoEndereco(object sender, EventArgs e)
        {
            // The flag lets OnBackButtonPressed pop this popup instead of the page.
            pop.popAtivado = true;
            PopupNavigation.Instance.PushAsync(pop, true);

        }

        private void TapGestureRecognizer_Tapped_2(object sender, EventArgs e)
        {
            listaEnderecos();
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            // Nothing happens until an address has been selected.
            if (objSelecionado != null)
            {
                this.Navigation.PushModalAsync(new pedidosComprasAppPagamento(objSelecionado));
            }
        }

        private void Button_Clicked_1(object sender, EventArgs e)
        {
            // Without a selected address, the method returns with no message. A missing time or
            // payment method shows an alert instead.
            if (objSelecionado == null)
                return;

            if (string.IsNullOrEmpty(horarioSelecionado))
            {
                this.DisplayAlert("Quarito", "Informe um horário de entrega/retirada", "ok");
                return;
            }

            if (objFormasPagamentosApp == null)
            {
                this.DisplayAlert("Quarito", "Informe uma forma de pagamento", "ok");
                return;
            }

            // The order summary is rebuilt from the local cart, the stored config and the stored
            // cards.
            classesAPP.classCarrinhoCompras objCarrinho = new classesAPP.classCarrinhoCompras();
            List<classesAPP.classCarrinhoCompras> lstItensCarrinhoCompras = new List<classesAPP.classCarrinhoCompras>();
            objCarrinho.listarRegistrosLocal(ref lstItensCarrinhoCompras);

            classesAPP.classConfig objConfig = new classesAPP.classConfig();
            objConfig.obter();

            List<classesAPP.classClientesCartoes> lstCartoes = new List<classesAPP.classClientesCartoes>();
            new classClientesCartoes().listarRegistroLocal(ref lstCartoes);

            classesAPP.classFechamentoPedidoCompras objRevisao = new classesAPP.classFechamentoPedidoCompras();
            // The customer number and branch come from the config record loaded by obter.
            objRevisao.cd_cliente = objConfig.numeroClienteLogado;
            objRevisao.cd_filial = objConfig.pedidoComprasFilial;
            objRevisao.lstCarrinhoCompras = lstItensCarrinhoCompras;
            objRevisao.objEnderecoEntregas = objSelecionado;

            objRevisao.objClientesCartoes = null;
            objRevisao.horarioEntrega = horarioSelecionado;
            objRevisao.lstClientesCartoes = lstCartoes;
            objRevisao.objFormasPagamentos = objFormasPagamentosApp;

            decimal valorCompraRevisao = 0;
            foreach (classCarrinhoCompras objItem in lstItensCarrinhoCompras)
            {
                valorCompraRevisao += objItem.valor * objItem.quantidade;
            }


            valorCompraRevisao += objRevisao.objEnderecoEntregas == null ? 0 : valorCompraRevisao + objRevisao.objEnderecoEntregas.ValorEntregaFinal;

            if (objRevisao.objClientesCartoes != null)
            {
                objRevisao.objClientesCartoes.valor = valorCompraRevisao;
            }

            // The review page receives the summary object that was just filled in.
            this.Navigation.PushModalAsync(new pedidosComprasAppRevisaoView(objRevisao));
        }

        private void TapGestureRecognizer_Tapped_3(object sender, EventArgs e)
        {
            // Reopens the time popup. Its handler then opens the payment popup again.
            listaHorarios();
        }

        private void TapGestureRecognizer_AlterarFormasDePagamentos(object sender, EventArgs e)
        {
            // Each call builds a new payment popup with the current totals.
            listaFormasPagamentos();
        }

        private void btnClickedNovoEndereco(object sender, EventArgs e)
        {
            // Same as Tap_CadastrarNovoEndereco: the new-address popup is flagged active so the
            // back button can close it.
            pop.popAtivado = true;
            PopupNavigation.Instance.PushAsync(pop, true);
        }

        private void btnAlterarFormaPagamento(object sender, EventArgs e)
        {
            // Same path as the tap gesture: a new payment popup with the current amount.
            listaFormasPagamentos();
        }
    }
}
