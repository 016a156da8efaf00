/*
 * A popup form that edits one shopping-list goods item: the constructor fills the fields from the
 * item or clears them, and typing in the price or quantity recomputes the line total. Saving
 * checks the fields, writes them back onto the same item object, raises
 * onPopUpListaMercadoriaCompleted with it and closes the popup. Tapping the check image flips the
 * item's bought flag right away, and closing by back button or background pops the popup without
 * raising the event. A shared _duploClick flag keeps the save and tap handlers from running again
 * while one is in progress.
 */
using System;
using System.Globalization;
using System.Linq;
using classesAPP;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class popUpListaComprasMercadoria : Rg.Plugins.Popup.Pages.PopupPage
    {
        public popUpListaComprasMercadoria(classListaMercadorias classListaMercadorias)
        {
            InitializeComponent();
            _objListaMercadorias = classListaMercadorias;
            CarregarInformacoes();
        }

        #region variaveis

        /// <summary>
        /// The item given to the constructor; every edit is written straight onto this object,
        /// which is also the event's payload.
        /// </summary>
        classListaMercadorias _objListaMercadorias;
        bool _duploClick = false;
        bool _lctPopAtivado;

        #endregion

        #region Properts

        public bool popAtivado
        {
            get { return _lctPopAtivado; }
            set { _lctPopAtivado = value; }
        }

        #endregion

        #region Eventos

        public event EventHandler<classesAPP.classListaMercadorias> onPopUpListaMercadoriaCompleted;

        #endregion

        #region metodos

        void CarregarInformacoes()
        {
            // An ID above zero is treated as an item to show; any other ID starts from an empty
            // form.
            if (_objListaMercadorias.ID > 0)
            {
                //Mostro as informações vindo na classe
                entryNomeProduto.Text = _objListaMercadorias.descricao;
                entryQuantidadeProduto.Text = _objListaMercadorias.quantidade.ToString("N3");
                // Index 0 stands for "UN"; any other unit code selects index 1, matching the
                // mapping used when saving.
                PckUnidades.SelectedIndex = (_objListaMercadorias.UC == "UN") ? 0 : 1;
                entryValor.Text = _objListaMercadorias.valor.ToString("N2");
                entryValorTotal.Text = _objListaMercadorias.valorTotal.ToString("N2");
                chkComprado.Source = _objListaMercadorias.UrlImagem;
                //A observação é algo que não tem como editar na tela
                _objListaMercadorias.observacao = string.Empty;
            }
            else
            {
                //Limpo as informações
                LimparFormulario();
            }
        }

        void AddMercadoria_Clicked(object sender, System.EventArgs e)
        {
            // Checks run in order (unit, description, then whole-number quantity), and the first
            // one that fails shows its alert and stops the save.
            if (PckUnidades.SelectedIndex < 0)
            {
                DisplayAlert("Quarito", "Informe a unidade", "ok");
                return;
            }
            if (string.IsNullOrEmpty(entryNomeProduto.Text))
            {
                DisplayAlert("Quarito", "Informe a descrição", "ok");
                return;
            }
            // An empty quantity becomes "1", so the later empty check when saving never fires for
            // quantity.
            if (string.IsNullOrEmpty(entryQuantidadeProduto.Text)) { entryQuantidadeProduto.Text = "1"; }
            if (entryQuantidadeProduto.Text.Contains(",") || entryQuantidadeProduto.Text.Contains("."))
            {
                if (PckUnidades.SelectedIndex == 0)
                {
                    // Only the fraction after the first separator is checked: "2,5" gives "0,5",
                    // which is above zero and is rejected, while "3,0" gives zero and passes;
                    // Convert.ToDecimal reads it with the current culture.
                    string quantidadeDigitada = entryQuantidadeProduto.Text.Replace('.', ',');
                    string v = "0" + quantidadeDigitada.Substring(quantidadeDigitada.IndexOf(','));
                    decimal decimalvalor = System.Convert.ToDecimal(v);
                    if (decimalvalor > 0)
                    {
                        DisplayAlert("Quarito", "Produto unitário só permite quantidade inteira", "ok");
                        return;
                    }
                }
            }

            // Set before the item is changed and cleared only after PopAsync has been started but
            // not awaited.
            if (_duploClick) { return; }
            _duploClick = true;

            _objListaMercadorias.descricao = entryNomeProduto.Text;
            _objListaMercadorias.descricaoUC = PckUnidades.SelectedItem.ToString();
            _objListaMercadorias.UC = (PckUnidades.SelectedIndex == 0) ? "UN" : "KG";
            _objListaMercadorias.quantidade = string.IsNullOrEmpty(entryQuantidadeProduto.Text) ? 1 : ConvertStringParaDecimal(entryQuantidadeProduto.Text);
            // An empty price is saved as 1, not 0.
            _objListaMercadorias.valor = string.IsNullOrEmpty(entryValor.Text) ? 1 : ConvertStringParaDecimal(entryValor.Text);
            // Unlike price and quantity, the total is read with the current culture after a
            // leading "0" is added.
            _objListaMercadorias.valorTotal = string.IsNullOrEmpty(entryValorTotal.Text) ? 1 : System.Convert.ToDecimal("0" + entryValorTotal.Text);
            _objListaMercadorias.observacao = string.Empty;

            // Subscribers receive the same object this popup has just changed.
            onPopUpListaMercadoriaCompleted(this, _objListaMercadorias);
            // Clearing runs before closing, so the entry texts are reset and the TextChanged
            // handlers recalculate the total to zero; the item's saved total is put back after.
            decimal totalSalvo = _objListaMercadorias.valorTotal;
            LimparFormulario();
            _objListaMercadorias.valorTotal = totalSalvo;
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
            _duploClick = false;
        }

        /// <summary>
        /// The quantity entry is not reset here; only name, unit, price, total and the check image
        /// are.
        /// </summary>
        void LimparFormulario()
        {
            //Limpo todos os campos
            entryNomeProduto.Text = string.Empty;
            PckUnidades.SelectedIndex = 0;
            entryValor.Text = string.Empty;
            entryValorTotal.Text = string.Empty;

            //Não esquecer de trocar o check
            chkComprado.Source = "box.png";
        }

        void entryValor_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue))
            { calculaValorTotal(null, null); }
            else
            {
                calculaValorTotal(entryValor.Text, entryQuantidadeProduto.Text);
            }
        }

        /// <summary>
        /// Either input empty or null gives a total of 0 and the text "0,00"; otherwise points
        /// become commas, both are parsed and multiplied, e.g. price "3,50" and quantity "2" give
        /// 7, shown with two decimals in the current culture.
        /// </summary>
        private void calculaValorTotal(string _edtValoritem, string _edtQuantidade)
        {
            if (!string.IsNullOrEmpty(_edtValoritem) && !string.IsNullOrEmpty(_edtQuantidade))
            {
                decimal valor = 0;
                string valoritem = _edtValoritem.Replace(".", ",");
                decimal quantidade = 0;
                string valorquantidade = _edtQuantidade.Replace(".", ",");
                quantidade = ConvertStringParaDecimal(valorquantidade);
                valor = ConvertStringParaDecimal(valoritem);
                // The item's total is overwritten on each recalculation, so the object changes
                // even if the popup is later dismissed without saving.
                _objListaMercadorias.valorTotal = (decimal)valor * quantidade;
                entryValorTotal.Text = _objListaMercadorias.valorTotal.ToString("N2");

            }
            else
            {
                entryValorTotal.Text = "0,00";
                _objListaMercadorias.valorTotal = 0;
            }
        }

        private void entryQuantidadeProduto_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue))
            { calculaValorTotal(null, null); }
            else
            {
                calculaValorTotal(entryValor.Text, entryQuantidadeProduto.Text);
            }
        }

        /// <summary>
        /// Uses the same flag as the save handler so a tap cannot run while a save is in progress.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            if (_duploClick) { return; }
            _duploClick = true;

            // The bought flag and the image are flipped together on the shared item, with no save
            // needed for this to take effect.
            if (_objListaMercadorias.comprado)
            {
                //Desmarco produto
                _objListaMercadorias.comprado = false;
                _objListaMercadorias.UrlImagem = "box.png";
            }
            else
            {
                //Marco produto 
                _objListaMercadorias.comprado = true;
                _objListaMercadorias.UrlImagem = "boxCheck.png";
            }

            chkComprado.Source = _objListaMercadorias.UrlImagem;

            _duploClick = false;
        }

        #endregion

        #region Eventos de pagina

        protected override bool OnBackButtonPressed()
        {
            // Closing this way does not raise the completion event, yet changes already made to
            // the item remain on it.
            FecharModal();
            return false;
        }

        private async void FecharModal()
        {
            // Pops the topmost popup from the global popup stack.
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
        }

        protected override bool OnBackgroundClicked()
        {
            // Same path as the back button, so tapping outside also dismisses without reporting.
            FecharModal();
            return false;
        }

        #endregion

        #region funcoes

        /// <summary>
        /// Parses text as invariant decimal: the last comma becomes the point, and points or commas
        /// before it are dropped as group separators. Example: "1,5" gives 1.5; "1.234,5" and
        /// "1,234,5" give 1234.5. A leading "0" is added so ",5" parses as 0.5.
        /// </summary>
        private decimal ConvertStringParaDecimal(string quantidadePedido)
        {
            if (quantidadePedido.Contains(","))
            {
                string valorstr = quantidadePedido;
                string preCasa = valorstr.Substring(0, valorstr.LastIndexOf(",")).Replace(".", "").Replace(",", "");
                int ultcaractere = valorstr.LastIndexOf(",");
                string posCasa = valorstr.Substring(ultcaractere + 1, valorstr.Length - ultcaractere - 1);
                string strValor = preCasa + "." + posCasa;
                return decimal.Parse("0" + strValor, CultureInfo.InvariantCulture);
            }
            else
            {
                // With no comma, a point is read as the decimal point: "1.234" gives 1.234, and
                // "3" gives 3.
                return decimal.Parse("0" + quantidadePedido, CultureInfo.InvariantCulture);
            }
        }

        #endregion
    }
}
