/*
 * Collects a card's holder name, number, security code and expiry month/year in a popup. The card
 * is saved locally for the client held in the local config. Construction fills the expiry picker
 * with 61 consecutive months starting from the current one. The confirm button validates the
 * inputs, stores the card, raises onCartaoCompleted with the number, closes the popup and clears
 * the fields. A tap on the background closes and clears the form without saving.
 */
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class popUpNovoClienteCartao : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Backing field for popAtivado; it is cleared when the background dismisses the popup.
        /// </summary>
        private bool _lctPopAtivado = false;

        /// <summary>
        /// Handlers receive the card number with spaces removed, after the local insert.
        /// </summary>
        public event EventHandler<string> onCartaoCompleted;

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

        public popUpNovoClienteCartao()
        {
            InitializeComponent();
            inciarPicker();
        }

        private void inciarPicker()
        {
            List<string> lstValidades = new List<string>();
            // The range 0 to 60 is inclusive, so the list has 61 entries and index 0 is the
            // current month.
            for(int i = 0; i <= 60; i++)
            {
                DateTime dt = DateTime.Now.AddMonths(i);
                // Builds the "MM/YY" text: month 7 becomes "07", and Substring(2, 2) keeps the
                // last two digits of the four-digit year.
                string strData = dt.Month.ToString().PadLeft(2, '0') + "/" + dt.Year.ToString().PadLeft(4, '0').Substring(2, 2);
                lstValidades.Add(strData);
            }

            this.pckValidades.ItemsSource = lstValidades;
            this.pckValidades.SelectedIndex = 0;
        }

        protected override bool OnBackgroundClicked()
        {
            this._lctPopAtivado = false;
            PopupNavigation.Instance.PopAsync(true);

            // Fields are reset so the next time the popup opens it starts blank.
            this.entryNome.Text = string.Empty;
            this.entryNumero.Text = string.Empty;
            this.entryCodigoSeguranca.Text = string.Empty;
            this.pckValidades.SelectedIndex = 0;

            return false;
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            if (!validar()) { return; }

            classesAPP.classConfig config = new classesAPP.classConfig();
            config.obter();

            classesAPP.classClientesCartoes cartao = new classesAPP.classClientesCartoes();

            // Only spaces are removed here, so commas or dots that passed validation stay in the
            // stored number.
            cartao.numeroCartao = this.entryNumero.Text.Replace(" ", string.Empty);
            cartao.nome = this.entryNome.Text.Trim();
            cartao.codigoSeguranca = this.entryCodigoSeguranca.Text;
            cartao.validade = this.pckValidades.SelectedItem.ToString();
            cartao.cd_cliente = config.numeroClienteLogado;
            // id 0 marks a new record for the local insert.
            cartao.id = 0;

            cartao.inserirRegistroLocal();

            onCartaoCompleted.Invoke(this, cartao.numeroCartao.ToString());

            PopupNavigation.Instance.PopAsync(true);

            this.entryNome.Text = string.Empty;
            this.entryNumero.Text = string.Empty;
            this.entryCodigoSeguranca.Text = string.Empty;
            this.pckValidades.SelectedIndex = 0;
        }


        private bool validar()
        {
            // Commas and dots are stripped before the emptiness and length checks.
            string numeroCartao     = !string.IsNullOrEmpty(this.entryNumero.Text) ? this.entryNumero.Text.Replace(",", string.Empty).Replace(".", string.Empty) : string.Empty;
            string numeroSeguranca  = !string.IsNullOrEmpty(this.entryCodigoSeguranca.Text) ? this.entryCodigoSeguranca.Text.Replace(",", string.Empty).Replace(".", string.Empty) : string.Empty;

            if(string.IsNullOrEmpty(numeroCartao) || string.IsNullOrWhiteSpace(numeroCartao)) { return false; }
            if(string.IsNullOrEmpty(this.entryNome.Text) || string.IsNullOrWhiteSpace(this.entryNome.Text)) { return false; }
            if (string.IsNullOrEmpty(numeroSeguranca) || string.IsNullOrWhiteSpace(numeroSeguranca)) { return false; }
            if(numeroSeguranca.Length != 3) { return false; }
            // For example, "1234 5678 9012 3456" has 16 characters once spaces are removed.
            if(numeroCartao.Replace(" ", string.Empty).Length != 16) { return false; }

            return true;
        }
    }
}
