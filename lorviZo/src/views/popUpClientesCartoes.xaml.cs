/*
 * Shows a popup list of client cards read from local storage when iniciarCartoes is set to true.
 * Picking a card closes the popup, clears popAtivado and passes the card to onClicked subscribers.
 * A background tap closes the popup only after a card has been picked once.
 */
using classesAPP;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class popUpClientesCartoes : Rg.Plugins.Popup.Pages.PopupPage
    {
        bool _lctPopAtivado;
        
        public bool popAtivado
        {
            get { return _lctPopAtivado; }
            set { _lctPopAtivado = value; }
        }
        public event EventHandler<classClientesCartoes> onClicked;
        /// <summary>
        /// This is a write-only trigger: setting false does nothing, and each true reloads the
        /// list.
        /// </summary>
        public bool iniciarCartoes
        {
            set
            {
                if (value)
                    iniciarCartoesLocal();
            }
        }

        private void iniciarCartoesLocal()
        {
            classClientesCartoes local = new classClientesCartoes();
            List<classClientesCartoes> lstParceiros = new List<classClientesCartoes>();
            // The list is filled through the ref argument.
            local.listarRegistroLocal(ref lstParceiros);
            lstCartoes.ItemsSource = lstParceiros;
        }

        bool _primeiraEntrada = true;

        public popUpClientesCartoes()
        {
            InitializeComponent();
        }

        private void LstCartoes_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Resetting SelectedItem below fires this handler again with null, and this check
            // skips that call.
            if (lstCartoes.SelectedItem != null)
            {
                _primeiraEntrada = false;
                PopupNavigation.Instance.PopAsync();
                _lctPopAtivado = false;
                // The selected item is passed on without waiting for the pop to finish.
                if (this.onClicked != null) this.onClicked(this, (classClientesCartoes)e.SelectedItem);
                lstCartoes.SelectedItem = null;
            }
        }
           
        protected override bool OnBackgroundClicked()
        {
            // Until the first pick, background taps leave the popup open.
            if (_primeiraEntrada)
                return false;
            _lctPopAtivado = false;
            PopupNavigation.Instance.PopAsync();
            return false;
        }
    }
}
