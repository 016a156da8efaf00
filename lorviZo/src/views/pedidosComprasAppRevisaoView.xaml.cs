/*
 * Shows a review page for closing a purchase order, filled once from the
 * classFechamentoPedidoCompras passed to the constructor. The constructor shows either the
 * delivery address or the branch panel, depending on whether a delivery address is set. It then
 * computes totals from the locally stored cart records, not from lstCarrinhoCompras. It binds the
 * list to lstCarrinhoCompras, and cell images are set through the imgItem field, which the two
 * appearing handlers share. The confirm button sends the order and opens a popup. The completion
 * event then either clears the local cart or closes the popup and shows the error, and back
 * navigation is blocked while the popup is active.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pedidosComprasAppRevisaoView : ContentPage
    {
        // receben os valores da tela anterior
        classesAPP.classFechamentoPedidoCompras _objFechamento;
        /// <summary>
        /// Stays null until the confirm button runs; OnBackButtonPressed and the completion handler
        /// both read it.
        /// </summary>
        popUpFinalizarCompra popFinalizarCompra;
        /// <summary>
        /// Holds the image of the cell that most recently raised ViewCell_Appearing;
        /// listMercadorias_ItemAppearing writes into it.
        /// </summary>
        Image imgItem;
        public pedidosComprasAppRevisaoView(classesAPP.classFechamentoPedidoCompras objFechamento)
        {
            InitializeComponent();

            // Asks iOS to keep the content inside the safe area, clear of notches and system bars.
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);

            _objFechamento = objFechamento;

            // Both the address and branch initialisers check objEnderecoEntregas, so only one of
            // their panels is made visible.
            iniciarEndereco();
            iniciarHorariosEntregas();

            iniciarValores();

            // importar itens;
            iniciarItens();

        }

        private void iniciarItens()
        {
            lstView.ItemsSource = _objFechamento.lstCarrinhoCompras;
            this.lblHorario.Text = _objFechamento.horarioEntrega.Trim();

        }

        private void iniciarHorariosEntregas()
        {
            try
            {
                // When a delivery address exists the branch panel stays hidden; it is only filled
                // when there is no address.
                if (_objFechamento.objEnderecoEntregas != null)
                    return;

                classesAPP.classFiliais objfilial = new classesAPP.classFiliais();
                List<classesAPP.classFiliais> lstFilial = new List<classesAPP.classFiliais>();
                objfilial.listaFiliais(ref lstFilial);

                GridFilial.IsVisible= true;

                // If no branch matches cd_filial, Find returns null, the dereference throws, and
                // the catch below shows the alert.
                lblfilial.Text = lstFilial.Find(o => o.filial == _objFechamento.cd_filial).fantasia.Trim();
                lblMunicipio.Text = lstFilial.Find(o => o.filial == _objFechamento.cd_filial).cidade.Trim();

            }
            catch (Exception erro)
            {
                DisplayAlert("Quarito", "Erro iniciar horários de entrega", "OK");
            }
        }

        private void iniciarValores()
        {
            try
            {
                //definir endereco e valor
                classesAPP.classClientesEnderecoEntregas objEntrega = _objFechamento.objEnderecoEntregas;

                classesAPP.classCarrinhoCompras objCarrinho = new classesAPP.classCarrinhoCompras();
                List<classesAPP.classCarrinhoCompras> lstCarrinho = new List<classesAPP.classCarrinhoCompras>();
                decimal valorTotal = 0;
                // Totals come from the cart records stored locally, so they can differ from
                // lstCarrinhoCompras shown in the list.
                objCarrinho.listarRegistrosLocal(ref lstCarrinho);
                foreach (classesAPP.classCarrinhoCompras item in lstCarrinho)
                {
                    // calcular o valor de acordo com a quantidade e valor
                    valorTotal += item.quantidade * item.valor;
                }
                // Example: items 2 × 10,50 and 1 × 5,00 give 26,00, shown as " + R$ 26,00"; pt-BR
                // uses a dot for thousands and a comma for decimals, so 1234.5 shows as
                // "1.234,50".
                lblValorCompra.Text =" + R$ " + valorTotal.ToString("N2", new System.Globalization.CultureInfo("pt-BR").NumberFormat);

                //Ajustar o valor  do endereco e horarios entregas
                if (objEntrega != null && _objFechamento.objEnderecoEntregas != null)
                {
                    // objEntrega was read from the same field, so this branch runs exactly when a
                    // delivery address exists.
                    lblvaloFrete.Text =" + R$ " + objEntrega.ValorEntregaNormal.ToString("N2", new System.Globalization.CultureInfo("pt-BR").NumberFormat);
                    // The discount is the normal fee minus the final fee. Example: normal 10,00
                    // and final 7,00 show " - R$ 3,00".
                    lblDescontoFrete.Text =" - R$ " + (objEntrega.ValorEntregaNormal - objEntrega.ValorEntregaFinal).ToString("N2", new System.Globalization.CultureInfo("pt-BR").NumberFormat);

                    lblValorTotal.Text =   "R$ " + (valorTotal + objEntrega.ValorEntregaFinal).ToString("N2", new System.Globalization.CultureInfo("pt-BR").NumberFormat);

                    lblTipoPagamento.Text = _objFechamento.objFormasPagamentos.descricao;

                    // The change label and its caption are shown only when cd_TiposFormasPagPDV is
                    // 6.
                    lblTrocoPara.IsVisible = 6 == _objFechamento.objFormasPagamentos.cd_TiposFormasPagPDV ;

                    lblTextoTrocoPara.IsVisible = 6 == _objFechamento.objFormasPagamentos.cd_TiposFormasPagPDV;

                    if (6 == _objFechamento.objFormasPagamentos.cd_TiposFormasPagPDV)
                    {
                        // Change is trocoPara minus the total with the final fee. Example: trocoPara
                        // 100,00, purchase 50,00 and final fee 7,00 show 43,00.
                        lblTrocoPara.Text = "R$ " + (_objFechamento.objFormasPagamentos.trocoPara - (valorTotal + objEntrega.ValorEntregaFinal)).ToString("N2", new System.Globalization.CultureInfo("pt-BR").NumberFormat);
                    }


                }
                else if (objEntrega == null && _objFechamento.objEnderecoEntregas == null)

                {
                    // With no delivery address, the fee shows as "Gratuito" in blue and the total
                    // is just the items' sum.
                    lblvaloFrete.Text = "Gratuito";
                    lblvaloFrete.TextColor = Color.Blue;

                    lblValorTotal.Text = "R$ " + valorTotal.ToString("N2", new System.Globalization.CultureInfo("pt-BR").NumberFormat);

                    lblTipoPagamento.Text = _objFechamento.objFormasPagamentos.descricao;

                    lblTrocoPara.IsVisible = 6 == _objFechamento.objFormasPagamentos.cd_TiposFormasPagPDV;

                    lblTextoTrocoPara.IsVisible = 6 == _objFechamento.objFormasPagamentos.cd_TiposFormasPagPDV;

                    if (6 == _objFechamento.objFormasPagamentos.cd_TiposFormasPagPDV)
                    {
                        // Without a fee, the change is trocoPara minus the purchase alone.
                        // Example: trocoPara 80,00 and purchase 26,00 show 54,00.
                        lblTrocoPara.Text = "R$ " + (_objFechamento.objFormasPagamentos.trocoPara - valorTotal).ToString("N2", new System.Globalization.CultureInfo("pt-BR").NumberFormat);
                    }

                }
            }
            catch (Exception erro)
            {
                DisplayAlert("Quarito", "Erro iniciar valores", "OK");
            }


        }

        private void iniciarEndereco()
        {
            try
            {
                if (_objFechamento.objEnderecoEntregas == null)
                    return;
                GridEnderecoRevisao.IsVisible = true;

                classesAPP.classClientesEnderecoEntregas objEntrega = _objFechamento.objEnderecoEntregas;
                // Capitalises the first letter and lowercases the rest, then appends the
                // lowercased bairro. Example: "RUA DAS FLORES" and "CENTRO" give "Rua das flores,
                // centro". An empty endereco makes Substring throw, and the catch shows the alert.
                lblEndereco.Text = objEntrega.endereco.Substring(0, 1).ToUpper() + objEntrega.endereco.Substring(1, objEntrega.endereco.Length - 1).ToLower() + ", " + objEntrega.bairro.ToLower();
                lblCidade.Text = objEntrega.municipio.Substring(0, 1).ToUpper() + objEntrega.municipio.Substring(1, objEntrega.municipio.Length - 1).ToLower() + ", " + objEntrega.estado.ToUpper();
                // Only the CEP is uppercased; it is otherwise shown as stored.
                lblCep.Text = objEntrega.CEP.ToUpper();

            }
            catch (Exception erro)
            {
                DisplayAlert("Quarito", "Erro iniciar endereços", "OK");
            }
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            this.Navigation.PopModalAsync();
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            // Drops every item's image bytes before the order is sent, so the sent items carry no
            // images.
            foreach (classesAPP.classCarrinhoCompras item in _objFechamento.lstCarrinhoCompras)
            {
                item.imagem = null;
            }

            // ajustar dataCriacao novamente
            classesAPP.classConfig objConfig = new classesAPP.classConfig();
            objConfig.obter();

            // DateTime.MinValue means no creation date is stored yet. The current time is then
            // saved to the config and used; otherwise the stored date is reused.
            if (objConfig.dataCriacaoCliente == DateTime.MinValue)
            {
                DateTime dataAlterar = DateTime.Now;
                objConfig.alterarDataCriacaoCliente(dataAlterar);
                _objFechamento.dataCriacaoCliente = dataAlterar;
            }
            else
            {
                _objFechamento.dataCriacaoCliente = objConfig.dataCriacaoCliente;
            }


            // Removing the handler before adding it keeps exactly one subscription, even if the
            // button is pressed more than once.
            _objFechamento.onClassFechamentoPedidoComprasCompleted -= _objFechamento_onClassFechamentoPedidoComprasCompleted;
            _objFechamento.onClassFechamentoPedidoComprasCompleted += _objFechamento_onClassFechamentoPedidoComprasCompleted;
            _objFechamento.enviarParaAvaliacao();

            // abrir popUpPadrao

            popFinalizarCompra = new popUpFinalizarCompra();
            // popAtivado set to true makes OnBackButtonPressed ignore the back button while the
            // popup is open.
            popFinalizarCompra.popAtivado = true;
            PopupNavigation.Instance.PushAsync(popFinalizarCompra, true);
        }

        private void _objFechamento_onClassFechamentoPedidoComprasCompleted(object sender, classesAPP.classFechamentoPedidoCompras.classFechamentoPedidoComprasEventArgs e)
        {
            // On error the popup is closed and the friendly message is preferred; messageError is
            // shown only when the friendly one is null or empty.
            if (e.erro)
            {
                PopupNavigation.Instance.PopAsync(true);

                if (!string.IsNullOrEmpty(e.mensagemErroAmigavel))
                {
                    DisplayAlert("Quarito", e.mensagemErroAmigavel, "OK");
                }
                else
                {
                    DisplayAlert("Quarito", e.messageError, "OK");
                }

            }
            else
            {
                // apaagr carrinho de compras
                classesAPP.classCarrinhoCompras objCarrinho = new classesAPP.classCarrinhoCompras();
                // Success clears the locally stored cart, which is also the source iniciarValores
                // totals from.
                objCarrinho.deleteCarrinhoLocal();
                // ajustar dataCriacao
                classesAPP.classConfig objConfig = new classesAPP.classConfig();
                // Called with no date here, unlike the call in Button_Clicked that passes one.
                objConfig.alterarDataCriacaoCliente();

                //chamar popUp
                popFinalizarCompra.sucesso();
            }
        }

        private void ViewCell_Appearing(object sender, EventArgs e)
        {
            try
            {
                // Assumes the cell's View is a Grid whose first child is the item image. A
                // different layout makes the casts throw, and the catch shows the alert.
                Grid gridTeste = (Grid)((ViewCell)sender).View;
                imgItem = (Image)gridTeste.Children[0];

            }
            catch (Exception erro)
            {
                DisplayAlert("Quarito", "Erro ao mostrar célula", "OK");
            }


        }

        private void listMercadorias_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            try
            {
                classesAPP.classCarrinhoCompras item = (classesAPP.classCarrinhoCompras)e.Item;

                // A null image shows the bundled "no_pic.jpg". A non-null but empty array leaves
                // imgItem unchanged.
                if (item.imagem != null)

                {
                    ImageSource imagemCarregada = null;
                    byte[] imagemBytes = item.imagem;

                    if (imagemBytes.Length > 0)
                    {
                        MemoryStream outputc = new MemoryStream(imagemBytes);
                        if (outputc != null)
                        {
                            // The stream is rewound, and the lambda returns this same stream on
                            // every call.
                            outputc.Position = 0;
                            imagemCarregada = ImageSource.FromStream(() => outputc);
                            // The image is written into whatever cell imgItem last pointed to.
                            imgItem.Source = imagemCarregada;
                        }
                    }
                }
                else
                {
                    // imagem nula

                    imgItem.Source = "no_pic.jpg";

                }
            }
            catch (Exception erro)
            {
            }
        }

        protected override bool OnBackButtonPressed()
        {
            try
            {
                // Every path returns true, so the platform's default back action never runs. While
                // the popup is active nothing happens; otherwise the page closes its own modal.
                if (popFinalizarCompra != null && popFinalizarCompra.popAtivado)
                {
                    return true;
                }
                else
                {
                    this.Navigation.PopModalAsync();
                    return true;
                }
            }
            catch (Exception)
            {
                return true;
            }
        }
    }
}
