/*
 * Shows one goods line of a purchase order as a Xamarin.Forms view: description, status, unit
 * price, a photo and a stepper for the quantity. The constructor fills the labels from the item
 * and sets the stepper's step and number format from the unit code. Each stepper change recomputes
 * the quantity and the total, stores them in fields exposed by properties, and raises
 * onStepperValueChanged so the container can read them. Tapping the delete frame swaps it for
 * actDelete and raises onFrameDeleteTapped with the item.
 */
using classesAPP;
using System;
using System.Globalization;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lorviZo.componentes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pedidosComprasMercadorias : ContentView
    {
        /// <summary>
        /// Holds stepper value times unit price; the next stepper change replaces anything assigned
        /// through valorTotal.
        /// </summary>
        decimal _valorTotal;
        decimal _quantidade;
        public classPedidosComprasAppMercadorias _objPedidoComprasAppMercadoria;
        public pedidosComprasMercadorias(classPedidosComprasAppMercadorias objPedidoComprasAppMercadoria)
        {
            InitializeComponent();
            _objPedidoComprasAppMercadoria = objPedidoComprasAppMercadoria;

            lblDescricao.Text = _objPedidoComprasAppMercadoria.descricao;
            lblStatus.Text = _objPedidoComprasAppMercadoria.status;
            stpQtd.Value = (double)_objPedidoComprasAppMercadoria.quantidade;
            // For example, quantity 2.5 and valor 10 give a total of 25.
            _valorTotal = ((decimal)stpQtd.Value) * _objPedidoComprasAppMercadoria.valor;
            _quantidade = ((decimal)stpQtd.Value);
            // The total label uses plain ToString in the current culture, not the pt-BR format
            // used for the quantity and price labels.
            lblValorTotal.Text = string.Format("Valor total: R$ {0}", (((decimal)stpQtd.Value) * _objPedidoComprasAppMercadoria.valor).ToString());

            // Unit codes are compared in lower case. "un" and "ub" step by whole units, and "kg"
            // steps by 0.1. Any other code keeps the stepper defaults and leaves lblQtd and
            // lblValor unset.
            if (_objPedidoComprasAppMercadoria.UC.ToLower() == "un" || _objPedidoComprasAppMercadoria.UC.ToLower() == "ub")
            {
                stpQtd.Increment = 1;
                stpQtd.Minimum = 1;
                // The pt-BR format uses a dot for thousands and a comma for decimals, so N2 turns
                // 1234.5 into "1.234,50".
                lblQtd.Text = string.Format("Qtd: {0} ({1})", stpQtd.Value.ToString("N0", new CultureInfo("pt-BR").NumberFormat), "Unidade");
                lblValor.Text = string.Format("Valor: R$ {0} ({1})", _objPedidoComprasAppMercadoria.valor.ToString("N2", new CultureInfo("pt-BR").NumberFormat), "Unidades");                
            }

            if (_objPedidoComprasAppMercadoria.UC.ToLower() == "kg")
            {
                stpQtd.Increment = 0.1;
                stpQtd.Minimum = 0.1;
                lblQtd.Text = string.Format("Qtd: {0} ({1})", stpQtd.Value.ToString("N4", new CultureInfo("pt-BR").NumberFormat), "Kg");
                lblValor.Text = string.Format("Valor: R$ {0} ({1})", _objPedidoComprasAppMercadoria.valor.ToString("N2", new CultureInfo("pt-BR").NumberFormat), "Kg");
            }

            // Only these two status codes change the status colour; any other status keeps the
            // default colour.
            if (_objPedidoComprasAppMercadoria.cd_status == (int)classPedidosComprasAppMercadorias.enumStatusMercadorias.pendenteSeparacao)
            {
                lblStatus.TextColor = Color.FromHex("#3366ff");
            }

            if (_objPedidoComprasAppMercadoria.cd_status == (int)classPedidosComprasAppMercadorias.enumStatusMercadorias.separado)
            {
                lblStatus.TextColor = Color.FromHex("#ff9900");
            }

            // The handler is attached after the initial Value is set, so the setup in the
            // constructor does not raise onStepperValueChanged.
            stpQtd.ValueChanged += StpQtd_ValueChanged;
            mostraImagem();
        }
        
        /// <summary>
        /// Repeats the constructor's formatting for the new value. With kg at 1.3 and valor 10,
        /// lblQtd shows "Qtd: 1,3000 (Kg)" and the total is 13.
        /// </summary>
        private void StpQtd_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            if (_objPedidoComprasAppMercadoria.UC.ToLower() == "kg")
            {
                lblQtd.Text = string.Format("Qtd: {0} ({1})", stpQtd.Value.ToString("N4", new CultureInfo("pt-BR").NumberFormat), "Kg");
            }
            if (_objPedidoComprasAppMercadoria.UC.ToLower() == "un" || _objPedidoComprasAppMercadoria.UC.ToLower() == "ub")
            {
                lblQtd.Text = string.Format("Qtd: {0} ({1})", stpQtd.Value.ToString("N0", new CultureInfo("pt-BR").NumberFormat), "Unidades");
            }
            lblValorTotal.Text = string.Format("Valor total: R$ {0}", (((decimal)stpQtd.Value) * _objPedidoComprasAppMercadoria.valor).ToString());
            _valorTotal = ((decimal)stpQtd.Value) * _objPedidoComprasAppMercadoria.valor;
            _quantidade = ((decimal)stpQtd.Value);
            // Passes null as the event data, so listeners read valorTotal and quantidade from the
            // sender.
            onStepperValueChanged(this, null);
        }

        /// <summary>
        /// Loads the item's photo bytes into img. An empty or null array leaves the image
        /// unchanged, and any exception is swallowed.
        /// </summary>
        protected void mostraImagem()
        {
            try
            {
                if (_objPedidoComprasAppMercadoria.foto != null)
                {
                    ImageSource imgSource = null;

                    var mImage = _objPedidoComprasAppMercadoria.foto;
                    if (mImage.Length > 0)
                    {
                        var stream = new MemoryStream(mImage);
                        if (stream != null)
                        {
                            // The position is reset to 0 so that the image decoder reads from the
                            // first byte.
                            stream.Position = 0;
                            imgSource = ImageSource.FromStream(() => { return stream; });
                            img.Source = imgSource;
                        }
                    }
                }
            }
            catch (Exception)
            { }
        }

        public event EventHandler onStepperValueChanged;
        public event EventHandler<classPedidosComprasAppMercadorias> onFrameDeleteTapped;

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The delete frame is swapped for actDelete before listeners receive the item.
            actDelete.IsVisible = true;
            frameDelete.IsVisible = false;
            onFrameDeleteTapped(this, _objPedidoComprasAppMercadoria);
        }

        /// <summary>
        /// Write-only. true shows actDelete and hides the delete frame; false does the reverse.
        /// </summary>
        public bool HabilitarActDelete
        {
            set
            {
                actDelete.IsVisible = value;
                frameDelete.IsVisible = !value;
            }
        }

        public decimal valorTotal
        {
            get
            {
                return _valorTotal;
            }
            set
            {
                _valorTotal = value;
            }
        }

        public decimal quantidade
        {
            get
            {
                return _quantidade;
            }
            set
            {
                _quantidade = value;
            }
        }
    }
}
