/*
 * Popup page that loads branch records into a list view when built, then closes itself and passes
 * the tapped record to onFilialSeleted subscribers; tapping outside just closes it.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using classesAPP;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class popUpAlterarFilial : PopupPage
    {
        private bool _lctPopAtivado;
        public event EventHandler<classFiliais> onFilialSeleted;

        public bool popAtivado { get { return _lctPopAtivado; } set { _lctPopAtivado = value; } }

        private List<classFiliais> _lstFiliais = new List<classFiliais>();

        public popUpAlterarFilial()
        {
            InitializeComponent();
            iniciarListView();
        }

        private void iniciarListView()
        {
            classFiliais oClassFilial = new classFiliais();
            // On failure, the alert shows the class's erro text and the list is left without an
            // ItemsSource.
            if (!oClassFilial.listaFiliais(ref _lstFiliais))
            {
                DisplayAlert("Quarito", "Erro ao iniciar lista de Filiais: " + oClassFilial.erro, "OK");
                return;
            }

            listFiliais.ItemsSource = _lstFiliais;
        }

        protected override bool OnBackgroundClicked()
        {
            PopupNavigation.Instance.PopAsync(true);
            // Closing is done by the explicit PopAsync above; returning false stops the base
            // handler from also closing it.
            return false;
        }

        private void ListFiliais_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ListView lstView = (ListView)sender;
            // Setting SelectedItem to null raises this handler again with no selection, which this
            // check ignores.
            if (lstView.SelectedItem != null)
            {
                lstView.SelectedItem = null;
                PopupNavigation.Instance.PopAsync(true);
                // e.SelectedItem still holds the tapped record even though the view's selection
                // was cleared.
                onFilialSeleted.Invoke(this, (classFiliais)e.SelectedItem);
            }
        }
    }
}
