/*
 * Shows one shopping-cart item as a row with its description, price, image and a picker of allowed
 * quantities. The constructor fills the picker and selects the saved quantity, and only then
 * attaches the platform-specific picker handler, so setup does not save anything. Every quantity
 * change, whether from the picker or the plus and minus taps, goes through updateRegistro. That
 * method reprices the item with classModulo.precoFinalMercadoria, saves a new classCarrinhoCompras
 * and raises onUpdateCompleted. Deleting saves nothing here; it raises onDeleteCompleted with a
 * record that carries only cd_mercadoria.
 */
using classesAPP;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace lorviZo.componentes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pedidosComprasCarrinhoItens : ContentView
    {
        /// <summary>
        /// Item passed in by the constructor; its UC, fatorvendamultiplos, quantidade, descricao,
        /// imagem and cd_mercadoria are read but never changed here.
        /// </summary>
        private classCarrinhoCompras _objCarrinhoItem;
        /// <summary>
        /// Last computed price, set at startup and on every quantity change.
        /// </summary>
        private decimal valorItem;

        /// <summary>
        /// Raised with null arguments after each saved quantity change.
        /// </summary>
        public event EventHandler onUpdateCompleted;

        /// <summary>
        /// Raised by delete taps with a record holding only cd_mercadoria; the removal itself is
        /// left to the subscriber.
        /// </summary>
        public event EventHandler<classCarrinhoCompras> onDeleteCompleted;

        public event EventHandler<classCarrinhoCompras> onImgSelected;

        public pedidosComprasCarrinhoItens(classCarrinhoCompras objCarrinhoItem)
        {
            InitializeComponent();

            _objCarrinhoItem = objCarrinhoItem;

            // Must run before inicializarItem, because selecting the saved quantity needs the
            // picker list to exist.
            iniciaPicker();

            inicializarItem();

            // iOS saves when the picker closes, while Android saves on every selection change.
            if (Device.RuntimePlatform == "iOS")
            {
                pckQuantidade.Unfocused += PckQuantidade_Unfocused;
            }

            if (Device.RuntimePlatform == "Android")
            {
                pckQuantidade.SelectedIndexChanged += PckQuantidade_SelectedIndexChanged;
            }
        }

        #region INICIALIZA ARQUIVOS
        private void PckQuantidade_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Picker entries are pt-BR text, so "1,500" parses back as 1.5.
            updateRegistro(Convert.ToDecimal(pckQuantidade.SelectedItem.ToString(), new CultureInfo("pt-BR").NumberFormat));
        }

        private void PckQuantidade_Unfocused(object sender, FocusEventArgs e)
        {
            updateRegistro(Convert.ToDecimal(pckQuantidade.SelectedItem.ToString(), new CultureInfo("pt-BR").NumberFormat));
        }

        /// <summary>
        /// Builds quantity steps from one step up to the unit's maximum. For example, with kg steps
        /// of 0.5 and a maximum of 2, the list is 0,500 1,000 1,500 2,000. A UC other than un, ub
        /// or kg leaves the list empty.
        /// </summary>
        private void iniciaPicker()
        {
            List<string> listQtd = new List<string>();
            // A factor of zero means the default step for the unit is used.
            if (_objCarrinhoItem.fatorvendamultiplos == 0)
            {
                if (_objCarrinhoItem.UC.ToLower() == "un" || _objCarrinhoItem.UC.ToLower() == "ub")
                {
                    decimal PF = classModulo.qtdInitUnd;
                    while (PF <= classModulo.qtdInitUndMax)
                    {
                        listQtd.Add(PF.ToString());
                        PF = PF + classModulo.qtdInitUnd;
                    }

                    pckQuantidade.ItemsSource = listQtd;
                    pckQuantidade.SelectedIndex = 0;
                }

                if (_objCarrinhoItem.UC.ToLower() == "kg")
                {
                    decimal PF = classModulo.qtdInitKg;
                    while (PF <= classModulo.qtdInitKgMax)
                    {
                        // N3 in pt-BR turns 1.5 into "1,500", the same text inicializarItem builds
                        // for a saved kg quantity.
                        listQtd.Add(PF.ToString("N3", new CultureInfo("pt-BR").NumberFormat));
                        PF = PF + classModulo.qtdInitKg;
                    }

                    pckQuantidade.ItemsSource = listQtd;
                    pckQuantidade.SelectedIndex = 0;
                }
            }
            else
            {
                decimal fci = _objCarrinhoItem.fatorvendamultiplos;

                if (_objCarrinhoItem.UC.ToLower() == "un" || _objCarrinhoItem.UC.ToLower() == "ub")
                {
                    // For units the step is the base step times the factor, so qtdInitUnd 1 with
                    // factor 6 gives 6, 12, 18 and so on up to qtdInitUndMax.
                    decimal PF = classModulo.qtdInitUnd*fci;
                    while (PF <= classModulo.qtdInitUndMax)
                    {
                        listQtd.Add(PF.ToString(new CultureInfo("pt-BR").NumberFormat));
                        PF = PF + (classModulo.qtdInitUnd * fci);
                    }

                    pckQuantidade.ItemsSource = listQtd;
                    pckQuantidade.SelectedIndex = 0;
                }

                if (_objCarrinhoItem.UC.ToLower() == "kg")
                {
                    // For kg the factor alone is the step, and qtdInitKg is not used.
                    decimal PF = fci;
                    while (PF <= classModulo.qtdInitKgMax)
                    {
                        listQtd.Add(PF.ToString("N3", new CultureInfo("pt-BR").NumberFormat));
                        PF = PF + fci;
                    }

                    pckQuantidade.ItemsSource = listQtd;
                    pckQuantidade.SelectedIndex = 0;
                }
            }
            
        }

        /// <summary>
        /// Selects the saved quantity, shows the description, price and image.
        /// </summary>
        private void inicializarItem()
        {
            if (_objCarrinhoItem.UC.ToLower() == "kg")
            {
                // The selection only matches when this text equals a list entry, for example 2
                // becoming "2,000".
                pckQuantidade.SelectedItem = _objCarrinhoItem.quantidade.ToString("N3", new CultureInfo("pt-BR").NumberFormat);
            }

            if (_objCarrinhoItem.UC.ToLower() == "un" || _objCarrinhoItem.UC.ToLower() == "ub")
            {
                pckQuantidade.SelectedItem = _objCarrinhoItem.quantidade.ToString("N0");
            }

            lblDescricao.Text = _objCarrinhoItem.descricao;

            // The price uses the quantity now shown in the picker, not quantidade directly.
            decimal qtdRotina = Convert.ToDecimal(pckQuantidade.SelectedItem, new CultureInfo("pt-BR").NumberFormat);
            valorItem = classModulo.precoFinalMercadoria(_objCarrinhoItem,qtdRotina);
            lblValor.Text = "R$ " + valorItem.ToString("N2", new CultureInfo("pt-BR").NumberFormat);
            complementoLblValor();

            // A null image shows the placeholder; an empty array leaves the image source
            // unchanged.
            if (_objCarrinhoItem.imagem != null)
            {
                ImageSource img = null;
                byte[] imagemX = _objCarrinhoItem.imagem;
                if (imagemX.Length != 0)
                {
                    var streamLoad = new System.IO.MemoryStream(imagemX);
                    if (streamLoad != null)
                    {
                        streamLoad.Position = 0;
                        // The lambda hands back the same stream each time the image asks for it.
                        img = ImageSource.FromStream(() => { return streamLoad; });
                        imgItem.Source = img;
                    }
                }
            }
            else
            {
                imgItem.Source = "no_pic.jpg";
            }
        }
        #endregion

        #region FUNCOES TAP ICONE
        /// <summary>
        /// Index 0 is the lower bound, so a tap there changes nothing and saves nothing.
        /// </summary>
        private async void Tap_OnClickSubtraiItem(object sender, EventArgs e)
        {
            try
            {
                await frameMenos.ScaleTo(1.2, 100);
                await frameMenos.ScaleTo(1, 100);

                if (pckQuantidade.SelectedIndex == 0)
                {
                    pckQuantidade.SelectedIndex = 0;
                    return;
                }

                pckQuantidade.SelectedIndex = pckQuantidade.SelectedIndex - 1;

                updateRegistro(Convert.ToDecimal(pckQuantidade.SelectedItem.ToString(), new CultureInfo("pt-BR").NumberFormat));
            }
            catch (Exception)
            {

            }
        }

        private void Tap_OnClickItemCarrinho(object sender, EventArgs e)
        {
            // Passes the original item to the listener, not a copy.
            onImgSelected(this, _objCarrinhoItem);
        }

        private async void Tap_OnClickAdicionaItem(object sender, EventArgs e)
        {
            try
            {
                await frameMais.ScaleTo(1.2, 100);
                await frameMais.ScaleTo(1, 100);

                // The last list entry is the upper bound, so a tap there saves nothing.
                if (pckQuantidade.SelectedIndex == pckQuantidade.ItemsSource.Count - 1)
                {
                    pckQuantidade.SelectedIndex = pckQuantidade.ItemsSource.Count - 1;
                    return;
                }

                pckQuantidade.SelectedIndex = pckQuantidade.SelectedIndex + 1;

                updateRegistro(Convert.ToDecimal(pckQuantidade.SelectedItem.ToString(), new CultureInfo("pt-BR").NumberFormat));
            }
            catch (Exception)
            {

            }
        }

        private async void Tap_OnClickDeletaItem(object sender, EventArgs e)
        {
            try
            {
                await imgDelete.ScaleTo(1.2, 100);
                await imgDelete.ScaleTo(1, 100);

                deleteRegistro();
            }
            catch (Exception)
            {

            }
        }
        #endregion

        /// <summary>
        /// The order matters: reprice, refresh the label, save quantity, code and new value, then
        /// notify listeners.
        /// </summary>
        private void updateRegistro(decimal qtd)
        {
            valorItem = classModulo.precoFinalMercadoria(_objCarrinhoItem, qtd);
            lblValor.Text = "R$ " + valorItem.ToString("N2", new CultureInfo("pt-BR").NumberFormat);
            complementoLblValor();

            // A fresh record carries just the three fields the save needs.
            classCarrinhoCompras classCarrinho = new classCarrinhoCompras();
            classCarrinho.quantidade = qtd;
            classCarrinho.cd_mercadoria = _objCarrinhoItem.cd_mercadoria;
            classCarrinho.valor = valorItem;
            classCarrinho.updateRegistro();
            onUpdateCompleted(this, null);
        }

        private void deleteRegistro()
        {
            classCarrinhoCompras classCarrinho = new classCarrinhoCompras();
            classCarrinho.cd_mercadoria = _objCarrinhoItem.cd_mercadoria;
            onDeleteCompleted(this, classCarrinho);
        }

        /// <summary>
        /// Runs after lblValor.Text is freshly assigned, so the suffix appears once, giving for
        /// example "R$ 12,50 (KG)".
        /// </summary>
        private void complementoLblValor()
        {
            if (_objCarrinhoItem.UC.ToLower() == "un" || _objCarrinhoItem.UC.ToLower() == "ub")
            {
                lblValor.Text = lblValor.Text + " (Unidade)";
            }

            if (_objCarrinhoItem.UC.ToLower() == "kg")
            {
                lblValor.Text = lblValor.Text + " (KG)";
            }
        }
    }
}
