/*
 * Shows one merchandise row in a purchase order list: description, price, photo, favourite heart
 * and a quantity picker, and keeps the local cart row for that merchandise in step with the user's
 * choices. The constructor fills the picker before inicializarItem runs, because inicializarItem
 * selects the stored quantity in that list and prices it from the selection. Every quantity change
 * reprices through classModulo.precoFinalMercadoria and writes the cart through
 * classCarrinhoCompras. The first add inserts the row, and stepping down past the first picker
 * entry deletes it. The host page listens to the three events to refresh totals, start the shop
 * and open the image.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using classesAPP;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lorviZo.componentes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pedidosComprasItens : ContentView
    {
        /// <summary>
        /// Source record for this row. Its uc, fatorvendamultiplos and quantidade drive the picker,
        /// and its mercadoria code keys every cart and favourite write.
        /// </summary>
        private classMercadorias _objMecadoria;
        /// <summary>
        /// Last computed total price for the selected quantity. inserirRegistro stores it as the
        /// cart value, so it must be computed before the add button runs.
        /// </summary>
        private decimal valorItem;
        /// <summary>
        /// Width given by the host. It is reapplied after each panel swap so the row keeps its
        /// size.
        /// </summary>
        private double _width;
        /// <summary>
        /// Set while a plus or minus animation runs, so a second tap during that time returns at
        /// once instead of stepping twice.
        /// </summary>
        private bool evitaDoubleClick;

        public enum favorito
        {
            selecionado = 1, naoSelecionado = 2
        }

        /// <summary>
        /// Mirrors whether the merchandise is a favourite. The heart tap reads it to decide between
        /// inserting and deleting the favourite row.
        /// </summary>
        public favorito estadoFavorito;

        /// <summary>
        /// Raised after a row is inserted or updated by the add button. These events are invoked
        /// without a null check, so the host subscribes before the user interacts.
        /// </summary>
        public event EventHandler onInitShop;
        public event EventHandler onCarrinhoChanged;
        public event EventHandler<classesAPP.classMercadorias> onImgSelected;

        public pedidosComprasItens(classMercadorias objMecadoria, double width)
        {
            InitializeComponent();
            _objMecadoria = objMecadoria;

            _width = width;
            stckItem.WidthRequest = _width;

            iniciaPicker();
            inciarEstadoFavorito();
            inicializarItem();

            // On iOS the quantity is committed when the picker loses focus. On Android it is
            // committed on each selection change.
            if (Device.RuntimePlatform == "iOS")
            {
                pckQuantidade.Unfocused += PckQuantidade_Unfocused;
            }

            if (Device.RuntimePlatform == "Android")
            {
                pckQuantidade.SelectedIndexChanged += PckQuantidade_SelectedIndexChanged;
            }
        }

        /// <summary>
        /// A cd_favorito of 0 means not a favourite. Any other value shows the filled heart.
        /// </summary>
        private void inciarEstadoFavorito()
        {

            if (_objMecadoria.cd_favorito == 0)
            {
                estadoFavorito = favorito.naoSelecionado;
                imgFavorito.Source = ImageSource.FromFile("coracaoVazio.png");
            }
            else
            {
                estadoFavorito = favorito.selecionado;
                imgFavorito.Source = ImageSource.FromFile("coracaoCheio.png");
            }
         
        }

        /// <summary>
        /// Parses the picker text with pt-BR rules, so a kg entry "1,500" becomes 1.5 before it is
        /// written to the cart.
        /// </summary>
        private void PckQuantidade_SelectedIndexChanged(object sender, EventArgs e)
        {
            updateRegistroAsync(Convert.ToDecimal(pckQuantidade.SelectedItem.ToString(), new CultureInfo("pt-BR").NumberFormat));
            onCarrinhoChanged.Invoke(this, null);
        }

        private void PckQuantidade_Unfocused(object sender, FocusEventArgs e)
        {
            updateRegistroAsync(Convert.ToDecimal(pckQuantidade.SelectedItem.ToString(), new CultureInfo("pt-BR").NumberFormat));
            onCarrinhoChanged.Invoke(this, null);
        }

        /// <summary>
        /// Builds the quantity list from the unit and the sale multiple. With no multiple, units
        /// step by qtdInitUnd up to qtdInitUndMax. With a multiple of 6 and qtdInitUnd of 1, units
        /// would list 6, 12, 18 and onward up to the maximum. For kg the multiple alone is both
        /// start and step, with no qtdInitKg factor. Kg entries use N3 pt-BR text such as "0,500".
        /// A unit other than un, ub or kg leaves the picker without items.
        /// </summary>
        private void iniciaPicker()
        {
            List<string> quantidades = new List<string>();

            if (_objMecadoria.fatorvendamultiplos == 0)
            {
                if (_objMecadoria.uc.ToLower() == "un" || _objMecadoria.uc.ToLower() == "ub")
                {
                    var i = classesAPP.classModulo.qtdInitUnd;
                    while (i <= classesAPP.classModulo.qtdInitUndMax)
                    {
                        quantidades.Add(i.ToString());
                        i = i + classesAPP.classModulo.qtdInitUnd;
                    }

                    pckQuantidade.ItemsSource = quantidades;
                    pckQuantidade.SelectedIndex = 0;
                }

                if (_objMecadoria.uc.ToLower() == "kg")
                {
                    var i = classesAPP.classModulo.qtdInitKg;
                    while (i <= classesAPP.classModulo.qtdInitKgMax)
                    {
                        quantidades.Add(i.ToString("N3", new CultureInfo("pt-BR").NumberFormat));
                        i = i + classesAPP.classModulo.qtdInitKg;
                    }

                    pckQuantidade.ItemsSource = quantidades;
                    pckQuantidade.SelectedIndex = 0;
                }
            }
            else
            {
                var fatorVenda = _objMecadoria.fatorvendamultiplos;

                if (_objMecadoria.uc.ToLower() == "un" || _objMecadoria.uc.ToLower() == "ub")
                {
                    var i = classesAPP.classModulo.qtdInitUnd * fatorVenda;
                    while (i <= classesAPP.classModulo.qtdInitUndMax)
                    {
                        quantidades.Add(i.ToString());
                        i = i + (classesAPP.classModulo.qtdInitUnd * fatorVenda);
                    }

                    pckQuantidade.ItemsSource = quantidades;
                    pckQuantidade.SelectedIndex = 0;
                }

                if (_objMecadoria.uc.ToLower() == "kg")
                {
                    var i = fatorVenda;
                    while (i <= classesAPP.classModulo.qtdInitKgMax)
                    {
                        quantidades.Add(i.ToString("N3", new CultureInfo("pt-BR").NumberFormat));
                        i = i + fatorVenda;
                    }

                    pckQuantidade.ItemsSource = quantidades;
                    pckQuantidade.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// A quantity of 0 shows the add button, and the first picker entry stays selected so a
        /// price is still shown. Otherwise the quantity panel shows the stored quantity.
        /// </summary>
        private void inicializarItem()
        {
            if (_objMecadoria.quantidade == 0)
            {
                stckAddItem.IsVisible = true;
                stckQuantidade.IsVisible = false;
            }
            else
            {
                stckAddItem.IsVisible = false;
                stckQuantidade.IsVisible = true;

                if (_objMecadoria.uc.ToLower() == "kg")
                {
                    // The formatted text must equal a picker entry for it to be selected. A stored
                    // 1.5 kg becomes "1,500", matching the N3 entries built in iniciaPicker.
                    pckQuantidade.SelectedItem = _objMecadoria.quantidade.ToString("N3", new CultureInfo("pt-BR").NumberFormat);
                }

                if (_objMecadoria.uc.ToLower() == "un" || _objMecadoria.uc.ToLower() == "ub")
                {
                    pckQuantidade.SelectedItem = _objMecadoria.quantidade.ToString("N0");
                }
            }

            lblDescricao.Text = _objMecadoria.descricao;
            incializaLblOfertasEspeciais();

            // The price is taken from whatever the picker now holds, not from quantidade directly.
            var quantidade = Convert.ToDecimal(pckQuantidade.SelectedItem,
                new CultureInfo("pt-BR").NumberFormat);

            valorItem = classModulo.precoFinalMercadoria(_objMecadoria, quantidade);

            lblValor.Text = "R$ " + valorItem.ToString("N2",
                new CultureInfo("pt-BR").NumberFormat);

            // Must follow the lblValor assignment, because it appends the unit suffix to that
            // text.
            complementoLblValor();

            // A non-empty photo array is shown from a MemoryStream. An empty array leaves the
            // image unchanged, and a null photo shows the placeholder.
            if (_objMecadoria.foto != null)
            {
                ImageSource imageSource = null;
                var byteArrayFoto = _objMecadoria.foto;

                if (byteArrayFoto.Length > 0)
                {
                    var stream = new MemoryStream(byteArrayFoto);
                    if (stream != null)
                    {
                        stream.Position = 0;
                        // The factory returns the same stream each time it is called, and that
                        // stream was rewound just above.
                        imageSource = ImageSource.FromStream(() => stream);

                        imgItem.Source = imageSource;
                    }
                }
            }
            else
            {
                imgItem.Source = "no_pic.jpg";
            }
        }

        /// <summary>
        /// The special offer label shows when either a price rule code or a promotional price is
        /// nonzero. Otherwise it is hidden.
        /// </summary>
        public void incializaLblOfertasEspeciais()
        {
            if (_objMecadoria.cd_regraPrecos != 0)
            {
                lblRegraPreco.Text = "Oferta especial!";
                lblRegraPreco.IsVisible = true;
            }
            else
            {
                if (_objMecadoria.precoPromocao != 0)
                {
                    lblRegraPreco.Text = "Oferta especial!";
                    lblRegraPreco.IsVisible = true;
                }
                else
                    lblRegraPreco.IsVisible = false;
            }
        }

        private void Tap_Tapped(object sender, EventArgs e)
        {
            onImgSelected.Invoke(this, _objMecadoria);
        }

        /// <summary>
        /// Add button: fades from the add panel to the quantity panel, resets the picker to its
        /// first entry and then writes the cart row with that quantity.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            stckQuantidade.IsVisible = true;
            stckAddItem.IsVisible = false;

            await stckAddItem.FadeTo(0, 100);
            stckAddItem.IsVisible = false;
            stckAddItem.Scale = 1.0f;

            stckQuantidade.Opacity = 0;
            stckQuantidade.IsVisible = true;
            await stckQuantidade.FadeTo(1, 100);

            stckAddItem.Opacity = 1;
            pckQuantidade.SelectedIndex = 0;

            inserirRegistro();
            stckItem.WidthRequest = _width;
        }

        /// <summary>
        /// Copies every price rule and price field into the cart item, so the cart can reprice
        /// without the merchandise record.
        /// </summary>
        private void inserirRegistro()
        {
            // Receives the stored cart quantity through ref from verificaQtdItemCarrinho.
            decimal qtd = new decimal();


            var item = new classCarrinhoCompras();

            item.descricao = _objMecadoria.descricao;
            item.cd_mercadoria = _objMecadoria.mercadoria;
            item.imagem = _objMecadoria.foto;
            item.valor = valorItem;
            item.UC = _objMecadoria.uc;

            item.cd_regraPrecos = _objMecadoria.cd_regraPrecos;
            item.descricaoRegraPreco = _objMecadoria.descricaoRegraPreco;
            item.quantidadeRegraPreco = _objMecadoria.quantidadeRegraPreco;
            item.precoRegraPreco = _objMecadoria.precoRegraPreco;

            item.quantidade2RegraPreco = _objMecadoria.quantidade2RegraPreco;
            item.preco2RegraPreco = _objMecadoria.preco2RegraPreco;

            item.quantidade3RegraPreco = _objMecadoria.quantidade3RegraPreco;
            item.preco3RegraPreco = _objMecadoria.preco3RegraPreco;

            item.dataInicialRegraPreco = _objMecadoria.dataInicialRegraPreco;
            item.dataFinalRegraPreco = _objMecadoria.dataFinalRegraPreco;
            item.valorRegraPreco = _objMecadoria.valorRegraPreco;
            item.codigoProdutoRegraPreco = _objMecadoria.codigoProdutoRegraPreco;
            item.precoNormal = _objMecadoria.precoNormal;
            item.precoPromocao = _objMecadoria.precoPromocao;
            item.fatorvendamultiplos = _objMecadoria.fatorvendamultiplos;

            // An existing row (with or without quantity) is updated with updateRegistroTotal.
            // Otherwise the item is inserted with the picker quantity.
            if (item.verificaQtdItemCarrinho(item.cd_mercadoria, ref qtd))
            {
                if (qtd == 0)
                {
                    item.quantidade = Convert.ToDecimal(pckQuantidade.SelectedItem.ToString(),
                        new CultureInfo("pt-BR").NumberFormat);
                    item.updateRegistroTotal();
                }
                else
                {
                    item.quantidade = Convert.ToDecimal(pckQuantidade.SelectedItem.ToString(),
                        new CultureInfo("pt-BR").NumberFormat);
                    item.updateRegistroTotal();
                }
            }
            else
            {
                item.quantidade = Convert.ToDecimal(pckQuantidade.SelectedItem.ToString(),
                    new CultureInfo("pt-BR").NumberFormat);
                item.inserirRegistroLocal();
            }

            // onInitShop is raised only here, after the first add of an item.
            onInitShop.Invoke(this, null);
            onCarrinhoChanged.Invoke(this, null);
        }

        /// <summary>
        /// Steps the picker one entry up. At the last entry the index stays put and no update is
        /// written. For example, with ten entries and index 9 it remains 9.
        /// </summary>
        private async void Button_FrameMais(object sender, EventArgs e)
        {
            try
            {
                if (evitaDoubleClick)
                {
                    return;
                }

                evitaDoubleClick = true;
                await frameMais.ScaleTo(1.2, 100);
                await frameMais.ScaleTo(1, 100);

                if (pckQuantidade.SelectedIndex == pckQuantidade.ItemsSource.Count - 1)
                {
                    pckQuantidade.SelectedIndex = pckQuantidade.ItemsSource.Count - 1;
                }
                else
                {
                    pckQuantidade.SelectedIndex = pckQuantidade.SelectedIndex + 1;
                    // On Android the index change also raises SelectedIndexChanged, which runs the
                    // same update.
                    updateRegistroAsync(Convert.ToDecimal(pckQuantidade.SelectedItem.ToString(), new CultureInfo("pt-BR").NumberFormat));
                }

                await frameMais.ScaleTo(1, 100);
                stckItem.WidthRequest = _width;
            }
            catch (Exception)
            {
            }

            evitaDoubleClick = false;
        }

        /// <summary>
        /// Steps the picker one entry down. At the first entry it swaps back to the add button and
        /// removes the item from the cart instead.
        /// </summary>
        private async void Button_FrameMenos(object sender, EventArgs e)
        {
            try
            {
                if (evitaDoubleClick)
                {
                    return;
                }

                evitaDoubleClick = true;
                await frameMenos.ScaleTo(1.2, 100);
                await frameMenos.ScaleTo(1, 100);

                if (pckQuantidade.SelectedIndex == 0)
                {
                    pckQuantidade.SelectedIndex = 0;

                    await stckQuantidade.FadeTo(0, 100);
                    stckQuantidade.IsVisible = false;

                    stckAddItem.Opacity = 0;
                    stckAddItem.IsVisible = true;
                    await stckAddItem.FadeTo(1, 100);

                    stckQuantidade.Opacity = 1;
                    deleteRegistro();
                }
                else
                {
                    // Index 0 is handled above, so this never goes below the first entry.
                    pckQuantidade.SelectedIndex = pckQuantidade.SelectedIndex - 1;

                    updateRegistroAsync(Convert.ToDecimal(pckQuantidade.SelectedItem.ToString(), new CultureInfo("pt-BR").NumberFormat));
                }

                stckItem.WidthRequest = _width;
            }
            catch (Exception)
            {
            }

            evitaDoubleClick = false;
        }

        /// <summary>
        /// Deletes the cart row by merchandise code. When no rows remain, the stored order branch
        /// is reset to 0 through classConfig.
        /// </summary>
        private void deleteRegistro()
        {
            var item = new classCarrinhoCompras();

            item.cd_mercadoria = _objMecadoria.mercadoria;
            item.deleteRegistroLocal();

            var itck = item.existeRegistros();
            if (!itck)
            {
                classesAPP.classConfig config = new classConfig();
                config.pedidoComprasFilial = 0;
                config.inserirPedidoComprasFilial();
            }

            onCarrinhoChanged.Invoke(this, null);
        }

        /// <summary>
        /// Reprices for the given quantity, refreshes the label, and then writes only quantity and
        /// value to the cart row matched by merchandise code.
        /// </summary>
        private void updateRegistroAsync(decimal qtd)
        {
            valorItem = classModulo.precoFinalMercadoria(_objMecadoria, qtd);

            lblValor.Text = "R$ " + valorItem.ToString("N2",
                new CultureInfo("pt-BR").NumberFormat);

            complementoLblValor();

            var item = new classCarrinhoCompras();
            item.quantidade = qtd;
            item.cd_mercadoria = _objMecadoria.mercadoria;
            item.valor = valorItem;

            item.updateRegistro();

            onCarrinhoChanged.Invoke(this, null);
        }

        /// <summary>
        /// Appends the unit to the price text, for example "R$ 12,50" becomes "R$ 12,50 (KG)".
        /// Other units get no suffix.
        /// </summary>
        private void complementoLblValor()
        {
            if (_objMecadoria.uc.ToLower() == "un" ||
                _objMecadoria.uc.ToLower() == "ub")
            {
                lblValor.Text = lblValor.Text + " (Unidade)";
            }

            if (_objMecadoria.uc.ToLower() == "kg")
            {
                lblValor.Text = lblValor.Text + " (KG)";
            }
        }

        /// <summary>
        /// Toggles the favourite for the logged-in client read from classConfig. It flips
        /// estadoFavorito and the heart, then inserts or deletes the local favourite row. Any
        /// exception is swallowed, and the heart scale restore is skipped in that case.
        /// </summary>
        private async void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            try
            {
                await imgFavorito.ScaleTo(1.5, 100);

                var itemComp = new classFavoritos();
                itemComp.mercadoria = _objMecadoria.mercadoria;

                classConfig config = new classConfig();
                config.obter();

                itemComp.numeroClienteLogado = config.numeroClienteLogado;

                if (estadoFavorito == favorito.naoSelecionado)
                {
                    estadoFavorito = favorito.selecionado;
                    imgFavorito.Source = ImageSource.FromFile("coracaoCheio.png");
                    itemComp.inserirRegistroLocal();
                }
                else
                {
                    estadoFavorito = favorito.naoSelecionado;
                    imgFavorito.Source = ImageSource.FromFile("coracaoVazio.png");
                    itemComp.deletarRegistroLocal();
                }

                await imgFavorito.ScaleTo(1, 100);
            }
            catch (Exception)
            {
            }
        }
    }
}
