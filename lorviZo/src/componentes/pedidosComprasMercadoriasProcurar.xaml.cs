/*
 * A Xamarin.Forms view for one merchandise item in a purchase-order search, where the user picks a
 * quantity with a stepper and types an observation. The constructor stores the item and the order,
 * then fills labels, image and stepper from the item. The stepper's change handler is attached
 * only after the stepper gets its starting value, so loading an item does not count as an edit.
 * Stepper changes refresh the labels, the total, the highlight and the observation area's
 * visibility. Callers read quantidade, observacao and alteracao to see what the user entered.
 */
using System;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lorviZo.componentes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pedidosComprasMercadoriasProcurar : ContentView
    {        
        public classesAPP.classMercadorias _objMercadoria;
        public classesAPP.classPedidosComprasApp _objPedidosComprasApp;
        public decimal _preco;
        string _observacao;
        bool _alteracao;
        decimal _quantidade;

        public pedidosComprasMercadoriasProcurar(classesAPP.classMercadorias objMercadoria, classesAPP.classPedidosComprasApp objPedidosComprasApp)
        {
            InitializeComponent();

            _objPedidosComprasApp = objPedidosComprasApp;
            _objMercadoria = objMercadoria;
            // Needs _objMercadoria set first, since every step of iniciarValores reads it.
            iniciarValores();
            _preco = precoMercadoria();
            // Marks the item as unchanged once loading is done.
            _alteracao = false;
        }

        private void iniciarValores()
        {
            mostraImagem();

            lblDescricao.Text = _objMercadoria.descricao;
            // Set before StpQtd_ValueChanged is attached at the end of this method, so this
            // starting value does not set _alteracao.
            stpQtd.Value = (double)_objMercadoria.quantidadePedidosCompras;
            edtObservacao.Text = _objMercadoria.observacaoPedidosCompras;

            // A nonzero saved quantity highlights the row and shows the observation area, the same
            // way the stepper handler does.
            if (stpQtd.Value != 0)
            {
                stackPrincipal.BackgroundColor = Color.FromHex("#e6fff9");
                stackObservacao.IsVisible = true;
            }
            else
            {
                stackObservacao.IsVisible = false;
                stackPrincipal.BackgroundColor = Color.Transparent;
            }

            // The total always starts at zero here, even when a saved quantity is nonzero, until
            // the stepper first changes.
            lblValorTotal.Text = string.Format("Valor total: R$ {0}", 0.ToString("N2", new System.Globalization.CultureInfo("pt-BR").NumberFormat));

            // Units other than un, ub and kg keep the stepper settings and label texts from the
            // XAML.
            if (_objMercadoria.uc.ToLower() == "un" || _objMercadoria.uc.ToLower() == "ub")
            {
                stpQtd.Increment = 1;
                stpQtd.Minimum = 0;
                lblQtd.Text = string.Format("Qtd: {0} ({1})", stpQtd.Value.ToString("N0", new System.Globalization.CultureInfo("pt-BR").NumberFormat), "Unidades");
                lblValor.Text = string.Format("Valor: R$ {0} ({1})", precoMercadoria().ToString("N2", new System.Globalization.CultureInfo("pt-BR").NumberFormat), "Unidades");
            }

            if (_objMercadoria.uc.ToLower() == "kg")
            {
                // Weight moves in 0.1 steps and is shown with four decimals.
                stpQtd.Increment = 0.1;
                stpQtd.Minimum = 0;
                lblQtd.Text = string.Format("Qtd: {0} ({1})", stpQtd.Value.ToString("N4", new System.Globalization.CultureInfo("pt-BR").NumberFormat), "Kg");
                lblValor.Text = string.Format("Valor: R$ {0} ({1})", precoMercadoria().ToString("N2", new System.Globalization.CultureInfo("pt-BR").NumberFormat), "Kg");
            }

            stpQtd.ValueChanged += StpQtd_ValueChanged;
        }

        private void StpQtd_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            _alteracao = true;

            if (_objMercadoria.uc.ToLower() == "kg")
            {
                lblQtd.Text = string.Format("Qtd: {0} ({1})", stpQtd.Value.ToString("N4", new System.Globalization.CultureInfo("pt-BR").NumberFormat), "Kg");
            }

            if (_objMercadoria.uc.ToLower() == "un" || _objMercadoria.uc.ToLower() == "ub")
            {
                lblQtd.Text = string.Format("Qtd: {0} ({1})", stpQtd.Value.ToString("N0", new System.Globalization.CultureInfo("pt-BR").NumberFormat), "Unidades");
            }

            // Uses the pt-BR culture, so 2.5 kg at a price of 10 shows "Valor total: R$ 25,00".
            lblValorTotal.Text = string.Format("Valor total: R$ {0}", (((decimal)stpQtd.Value) * precoMercadoria()).ToString("N2", new System.Globalization.CultureInfo("pt-BR").NumberFormat));

            _quantidade = (decimal)stpQtd.Value;

            if (_quantidade != 0)
            {
                stackPrincipal.BackgroundColor = Color.FromHex("#e6fff9");
                stackObservacao.IsVisible = true;
                // Saves the observation only while the quantity is nonzero and clears it at zero.
                _observacao = edtObservacao.Text;
            }
            else
            {
                stackObservacao.IsVisible = false;
                stackPrincipal.BackgroundColor = Color.Transparent;
                _observacao = null;
            }
        }

        /// <summary>
        /// A nonzero loyalty price wins, then a nonzero promotion price, then the normal price.
        /// With promotion 8 and loyalty 0 it returns 8. With promotion 8 and loyalty 7 it returns
        /// 7. With both at 0 it returns precoNormal.
        /// </summary>
        decimal precoMercadoria()
        {
            if (_objMercadoria.precoPromocao == 0 && _objMercadoria.precoFidelidade == 0)
            {
                return _objMercadoria.precoNormal;
            }
            else
            {
                if (_objMercadoria.precoPromocao != 0 && _objMercadoria.precoFidelidade == 0)
                {
                    return _objMercadoria.precoPromocao;
                }
                else
                {
                    return _objMercadoria.precoFidelidade;
                }
            }
        }

        public decimal quantidade
        {
            get
            {
                // Reads the stepper directly, so the value is current even before any change
                // event.
                return (decimal)stpQtd.Value;
            }
            set
            {
                _quantidade = value;
            }
        }

        public string observacao
        {
            get
            {
                // Returns the editor text even when the quantity is zero.
                return edtObservacao.Text;
            }
            set
            {
                _observacao = value;
            }
        }

        public bool alteracao
        {
            get
            {
                return _alteracao;
            }
            set
            {
                _alteracao = value;
            }
        }

        protected void mostraImagem()
        {
            // Any exception while loading the photo is swallowed, and the image keeps its previous
            // source.
            try
            {
                if (_objMercadoria.foto != null)
                {
                    ImageSource fotoImg = null;
                    byte[] tmpImg = _objMercadoria.foto;
                    // An empty photo array sets no image.
                    if (tmpImg.Length > 0)
                    {
                        var stream = new MemoryStream(tmpImg);
                        if (stream != null)
                        {
                            stream.Position = 0;
                            // The lambda returns the same captured stream each time, with its
                            // position reset to 0 beforehand.
                            fotoImg = ImageSource.FromStream(() =>
                            {
                                return stream;
                            });

                            img.Source = fotoImg;
                        }
                    }
                }
                else
                {
                    // A null photo falls back to a bundled placeholder file.
                    img.Source = ImageSource.FromFile("no_pic.jpg");
                }
            }
            catch (Exception)
            {
            }
        }

        private void edtObservacao_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Any text edit marks the item as changed, even while the quantity is zero.
            _alteracao = true;
        }
    }
}
