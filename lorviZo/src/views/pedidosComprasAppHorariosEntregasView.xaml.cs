/*
 * Runs one checkout step of an order. On load it fills the cart subtotal labels, opens a
 * delivery-time popup, and shows the configured branch's name and city. Picking a time stores it
 * and leads straight into a payment-method popup, whose amount is the cart sum. Picking a payment
 * updates the payment and change labels. The back-button override reads each popup's popAtivado
 * flag, together with primeiraEntrada, to decide whether to close a popup or the whole modal page.
 * The confirm handler requires both a time and a payment, then packs the cart, config, saved cards
 * and choices into a closing object for the review page.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pedidosComprasAppHorariosEntregasView : ContentPage
    {
        /// <summary>
        /// One time popup is reused by the constructor and the tap handler, and its onClicked is
        /// wired only once, in the constructor, so reopening it adds no extra handlers.
        /// </summary>
        private popUpHorariosEntregas pop = new popUpHorariosEntregas((classesAPP.classHorariosEntregas.metodo)0);
        /// <summary>
        /// Stays true until the user picks a time or a payment; while it is true, the back button
        /// closes both the open popup and this page.
        /// </summary>
        private bool primeiraEntrada;
        /// <summary>
        /// Stays empty until a time is picked, and Button_Clicked_1 refuses to continue while it is
        /// empty.
        /// </summary>
        private string horarioSelecionado;
        private classesAPP.classClientesEnderecoEntregas objSelecionado;
        private popUpFormasPagamentos popFormasPagamentos;
        /// <summary>
        /// Holds the last payment choice; null means none has been picked, which blocks
        /// confirmation.
        /// </summary>
        private classesAPP.classFormasPagamentosApp objFormasPagamentosApp;

        public pedidosComprasAppHorariosEntregasView()
        {
            
            try
            {
                InitializeComponent();
                this.On<iOS>().SetUseSafeArea(true);
                // Subscribed before iniciarHorariosEntregas pushes the popup, so a choice made in
                // its first showing reaches Pop_onClicked.
                pop.onClicked += Pop_onClicked;
                iniciarValores();
                iniciarHorariosEntregas();
                iniciarFilial();
                horarioSelecionado = string.Empty;
                primeiraEntrada = true;
            }
            catch (Exception e)
            {

                DisplayAlert("Quarito", "Erro ao iniciar pagina", "OK");
            }
            
        }

        private void iniciarFilial()
        {
            try
            {
                classesAPP.classConfig objconfig = new classesAPP.classConfig();
                objconfig.obter();
                List<classesAPP.classFiliais> lst = new List<classesAPP.classFiliais>();
                classesAPP.classFiliais objFilial = new classesAPP.classFiliais();
                objFilial.listaFiliais(ref lst);
                // The branch is matched by the code stored in config; if none matches, Find
                // returns null, the Trim below throws, and the catch shows the branch alert.
                var clienteFilial = lst.Find(o => o.filial == objconfig.pedidoComprasFilial);
                string fantasia = clienteFilial.fantasia.Trim();
                string municipio = clienteFilial.cidade.Trim();
                lblfilial.Text = fantasia;
                lblMunicipio.Text = municipio;
            }
            catch (Exception e)
            {
                DisplayAlert("Quarito", "Erro ao iniciar filial", "OK");
            }
        }

        private void Pop_onClicked(object sender, classesAPP.classHorariosEntregas e)
        {
            primeiraEntrada = false;
            // The chosen period is both kept for the next pages and shown on screen.
            horarioSelecionado = e.periodo;
            lblHorario.Text = e.periodo;
            // Choosing a time moves directly on to choosing a payment.
            listaFormasPagamentos();
        }

        void iniciarHorariosEntregas()
        {
            pop.popAtivado = true;
            pop.iniciaHorarios = true;

            PopupNavigation.Instance.PushAsync(pop, true);
        }

        void listaFormasPagamentos()
        {
            try
            {
                // A new popup is built on each call, so its amount is recomputed from the current
                // cart.
                popFormasPagamentos = new popUpFormasPagamentos(1);
                popFormasPagamentos.popAtivado = true;
                popFormasPagamentos.tipoEntregaRetirada = 1;
                popFormasPagamentos.valorCompra = 0;
                classesAPP.classCarrinhoCompras objcarrinho = new classesAPP.classCarrinhoCompras();
                List<classesAPP.classCarrinhoCompras> lstCarrinho = new List<classesAPP.classCarrinhoCompras>();
                decimal total = 0;
                objcarrinho.listarRegistrosLocal(ref lstCarrinho);
                foreach (classesAPP.classCarrinhoCompras x in lstCarrinho)
                {
                    // Sums quantity × unit value, e.g. 2 × 10.50 + 1 × 5.00 = 26.00.
                    total += x.quantidade * x.valor;
                }
                // A delivery fee is added only when objSelecionado is set; otherwise the amount is
                // the plain cart total.
                popFormasPagamentos.valorCompra = total + (objSelecionado == null ? 0 : objSelecionado.ValorEntregaFinal);
                // Removing before adding keeps exactly one subscription on this popup instance.
                popFormasPagamentos.onClicked -= PopFormasPagamentos_onClicked;
                popFormasPagamentos.onClicked += PopFormasPagamentos_onClicked;
                PopupNavigation.Instance.PushAsync(popFormasPagamentos, true);
            }
            catch (Exception erro)
            {
                Console.Write(erro.Message);
            }




        }

        private void PopFormasPagamentos_onClicked(object sender, classesAPP.classFormasPagamentosApp e)
        {
            this.objFormasPagamentosApp = e;

            primeiraEntrada = false;
            // Cleared so the back button no longer tries to close this popup.
            popFormasPagamentos.popAtivado = false;
            lblTipoPagamento.Text = objFormasPagamentosApp.descricao;

            // The change labels are visible only when the chosen payment type is cash.
            lblTrocoPara.IsVisible = objFormasPagamentosApp.cd_TiposFormasPagPDV == (int)classesAPP.classFormasPagamentosApp.enumTiposFormasPagamantos.Dinheiro;
            lblTextoTrocoPara.IsVisible = objFormasPagamentosApp.cd_TiposFormasPagPDV == (int)classesAPP.classFormasPagamentosApp.enumTiposFormasPagamantos.Dinheiro;

            if (objFormasPagamentosApp.cd_TiposFormasPagPDV == (int)classesAPP.classFormasPagamentosApp.enumTiposFormasPagamantos.Dinheiro)
            {
                // Change is trocoPara minus the purchase amount, e.g. paying 50.00 on 42.30 shows
                // "R$ 7,70" in Brazilian format.
                lblTrocoPara.Text = "R$ " +
                    (objFormasPagamentosApp.trocoPara - popFormasPagamentos.valorCompra).ToString("N2",
                    new CultureInfo("pt-BR").NumberFormat);
            }
            else
            {
                lblTrocoPara.Text = "R$ 0,00";
            }
        }

        void iniciarValores()
        {
            classesAPP.classCarrinhoCompras objcarrinho = new classesAPP.classCarrinhoCompras();
            List<classesAPP.classCarrinhoCompras> lstCarrinho = new List<classesAPP.classCarrinhoCompras>();
            decimal total = 0;
            objcarrinho.listarRegistrosLocal(ref lstCarrinho);
            foreach (classesAPP.classCarrinhoCompras x in lstCarrinho)
            {
                total += x.quantidade * x.valor;
            }

            // N2 with pt-BR groups thousands with dots and uses a comma for decimals, e.g. 1234.5
            // → "1.234,50".
            lblValorCompra.Text = " + R$ " + total.ToString("N2",
                    new System.Globalization.CultureInfo("pt-BR").NumberFormat);

            // Freight is shown as free, so the total below repeats the subtotal.
            lblvaloFrete.Text = "Gratuito";


            lblValorTotal.Text = "R$ " + total.ToString("N2", new System.Globalization.CultureInfo("pt-BR").NumberFormat);

            lblTrocoPara.Text = "R$ 0,00";
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The flag is set so the back button knows the time popup is open again.
            pop.popAtivado = true;
            PopupNavigation.Instance.PushAsync(pop, true);
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            // Passes the chosen time, which is empty if none was picked.
            Navigation.PushModalAsync(new pedidosComprasAppPagamento(this.horarioSelecionado));
        }

        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }

        protected override bool OnBackButtonPressed()
        {
            try
            {
                // Checked first: on the initial entry the open time popup and the page are both
                // closed at once.
                if (this.primeiraEntrada)
                {

                    this.primeiraEntrada = false;
                    PopupNavigation.Instance.PopAsync(true);
                    Navigation.PopModalAsync();
                    return true;
                }
                else if (this.pop.popAtivado)
                {
                    PopupNavigation.Instance.PopAsync(true);
                    pop.popAtivado = false;
                    return true;

                }
                else if (this.popFormasPagamentos.popAtivado)
                {
                    PopupNavigation.Instance.PopAsync(true);
                    popFormasPagamentos.popAtivado = false;

                    return true;

                }
                else
                {
                    Navigation.PopModalAsync();
                    return true;


                }
            }
            catch (Exception erro)
            {
                // Any error still reports the press as handled, so the default back navigation
                // does not run.
                return true;
            }


        }

        private void Button_Clicked_1(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(horarioSelecionado))
            {
                DisplayAlert("Quarito", "Informe um horário de entrega/retirada", "ok");
                return;
            }

            if (this.objFormasPagamentosApp == null)
            {
                DisplayAlert("Quarito", "Informe uma forma de pagamento", "ok");
                return;
            }

            classesAPP.classCarrinhoCompras objcarrinho = new classesAPP.classCarrinhoCompras();
            List<classesAPP.classCarrinhoCompras> lstCarrinho = new List<classesAPP.classCarrinhoCompras>();
            // The cart is reread from local storage at confirm time rather than taken from the
            // earlier totals.
            objcarrinho.listarRegistrosLocal(ref lstCarrinho);

            classesAPP.classConfig objConfig = new classesAPP.classConfig();
            objConfig.obter();

            List<classesAPP.classClientesCartoes> lstClienteCartoes = new List<classesAPP.classClientesCartoes>();
            classesAPP.classClientesCartoes objClientesCartoes = new classesAPP.classClientesCartoes();
            objClientesCartoes.listarRegistroLocal(ref lstClienteCartoes);

            
            classesAPP.classFechamentoPedidoCompras objFechamento = new classesAPP.classFechamentoPedidoCompras();
            objFechamento.cd_cliente = objConfig.numeroClienteLogado;
            objFechamento.cd_filial = objConfig.pedidoComprasFilial;
            objFechamento.lstCarrinhoCompras = lstCarrinho;
            // The delivery address and the selected card are left null in this step.
            objFechamento.objEnderecoEntregas = null;
            objFechamento.objClientesCartoes = null;
            objFechamento.horarioEntrega = horarioSelecionado;
            objFechamento.lstClientesCartoes = lstClienteCartoes;
            objFechamento.objFormasPagamentos = objFormasPagamentosApp;
            decimal totalCompra = 0;
            foreach (classesAPP.classCarrinhoCompras x in lstCarrinho)
            {
                totalCompra += x.valor * x.quantidade;
            }

            // Because objEnderecoEntregas was set to null above, the conditional adds 0 and
            // totalCompra stays the cart sum.
            totalCompra = totalCompra + (objFechamento.objEnderecoEntregas == null ? 0 : totalCompra + objFechamento.objEnderecoEntregas.ValorEntregaFinal);

            if (objFechamento.objClientesCartoes != null)
            {
                objFechamento.objClientesCartoes.valor = totalCompra;
            }

            // The review page receives the whole closing object, including the saved card list and
            // the payment choice.
            Navigation.PushModalAsync(new pedidosComprasAppRevisaoView(objFechamento));
        }

        private void TapGestureRecognizer_AlterarFormasDePagamentos(object sender, EventArgs e)
        {
            // Reopens the payment popup, recomputing the amount from the cart.
            listaFormasPagamentos();
        }

        void btnClickedAlterarFormaPagmento(object sender, EventArgs e)
        {
            // Same as the tap handler above: reopens the payment popup with a fresh amount.
            listaFormasPagamentos();
        }
    }
}
