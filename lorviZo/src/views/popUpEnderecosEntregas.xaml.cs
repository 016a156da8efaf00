/*
 * Shows a popup listing the delivery addresses saved locally, and reports the chosen one's id
 * through onClicked. Tapping an address closes the popup and raises onClicked with that address's
 * id. The "new address" actions push the injected popUpNovoEnderecoEntrega. When that popup
 * completes, this popup closes and forwards the new id the same way. Setting iniciarSecoes to true
 * is what fills the list.
 */
using System;
using System.Collections.Generic;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Extensions;
using lorviZo.conversores;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class popUpEnderecosEntregas : Rg.Plugins.Popup.Pages.PopupPage
    {
        public event EventHandler<int> onClicked;

        /// <summary>
        /// Setting true reloads the list from local storage through listarLocal; setting false does
        /// nothing.
        /// </summary>
        public bool iniciarSecoes { set { if (value) { iniciarListSecoes(); } } }

        bool _lctPopAtivado { get; set; }
        public bool popAtivado{get{return _lctPopAtivado;}set{_lctPopAtivado = value;}}

        /// <summary>
        /// While true, a background tap leaves the popup open; a selection clears it and a
        /// completed new address sets it again.
        /// </summary>
        bool _primeiraEntrada = true;

        popUpNovoEnderecoEntrega pop;

        public popUpEnderecosEntregas(popUpNovoEnderecoEntrega popUpNovoEnderecoEntrega)
        {
            InitializeComponent();

            pop = popUpNovoEnderecoEntrega;
            // Subscribed once per construction, so the same new-address popup instance is reused
            // on every push below.
            pop.onpopUpNovoEnderecoCompleted += Pop_onpopUpNovoEnderecoCompleted;
        }

        async void Pop_onpopUpNovoEnderecoCompleted(object sender, int e)
        {
            _primeiraEntrada = true;

            this._lctPopAtivado = false;

            var index = e;

            // Clearing the selection re-raises ItemSelected with null, which that handler ignores.
            lstEnderecos.SelectedItem = null;

            await PopupNavigation.Instance.PopAsync();

            // onClicked has no subscriber when the list was never opened (no saved address yet);
            // the host page then takes the new address through its own subscription.
            onClicked?.Invoke(sender,index);
        }

        void iniciarListSecoes()
        {
            classesAPP.classClientesEnderecoEntregas cls = new classesAPP.classClientesEnderecoEntregas();

            List<classesAPP.classClientesEnderecoEntregas> secoes = new List<classesAPP.classClientesEnderecoEntregas>();

            cls.listarLocal(ref secoes);
            
            lstEnderecos.ItemsSource = secoes;
        }

        protected override bool OnBackgroundClicked()
        {
            // Both paths return false so the plugin does not close the popup itself; when allowed,
            // it is popped manually below.
            if(_primeiraEntrada){
                return false;
            }

            _lctPopAtivado = false;

            PopupNavigation.Instance.PopAsync();

            return false;

        }

        void LstEnderecos_ItemSelected(object sender, Xamarin.Forms.SelectedItemChangedEventArgs e)
        {
            // Needed because clearing SelectedItem at the end of this handler raises it again with
            // null.
            if(lstEnderecos.SelectedItem != null){

                _primeiraEntrada = false;

                PopupNavigation.Instance.PopAsync();

                _lctPopAtivado = false;
                
                onClicked.Invoke(this,((classesAPP.classClientesEnderecoEntregas)e.SelectedItem).id);

                lstEnderecos.SelectedItem = null;
            }
        }

        void Tap_CadastrarNovoEndereco(System.Object sender, System.EventArgs e)
        {
            // The new-address popup is flagged active before being pushed; both tap and button
            // take this same path.
            pop.popAtivado = true;
            PopupNavigation.Instance.PushAsync(pop);
        }

        void Button_Clicked(System.Object sender, System.EventArgs e)
        {
            pop.popAtivado = true;
            PopupNavigation.Instance.PushAsync(pop);
        }
    }
}
