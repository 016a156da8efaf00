/*
 * A popup for creating a shopping list, where the user types a title and picks a branch from a
 * picker. The picker is filled from classFiliais when the popup is built. The button builds a
 * classListaCompras and calls inserirAlterar, then waits for its completion event. On success the
 * popup clears the title, raises onPopUpNovaListaCompleted and closes itself. Tapping the
 * background also closes it.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using classesAPP;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class popUpNovaListaCompras : Rg.Plugins.Popup.Pages.PopupPage
    {
        public event EventHandler onPopUpNovaListaCompleted;

        /// <summary>
        /// Set to false whenever the popup closes, after a save or a background tap. Nothing in
        /// this class sets it to true.
        /// </summary>
        private bool _lctPopAtivado = false;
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

        private List<classFiliais> _lstFiliais = new List<classFiliais>();

        public popUpNovaListaCompras()
        {
            InitializeComponent();

            iniciarPickerListaFiliais(classModulo.filialDefault);
        }

        public void iniciarPickerListaFiliais(int filial)
        {
            var objFilial = new classFiliais();

            // If loading fails, an alert is shown and the picker stays empty, so the button
            // handler will always return early.
            if (!objFilial.listaFiliais(ref _lstFiliais))
            {
                DisplayAlert("Quarito", "Erro ao iniciar lista de Filiais: " + objFilial.erro, "OK");
                return;
            }

            // Items are added in the same order as _lstFiliais, so the picker's SelectedIndex can
            // index that list directly in the button handler.
            foreach(classFiliais obj in _lstFiliais)
            {
                pckFiliais.Items.Add(obj.fantasia);

                // If several branches match, the last one stays selected. If none match, nothing
                // is selected until the user picks one.
                if (obj.filial == filial)
                {
                    pckFiliais.SelectedItem = obj.fantasia;
                }

            }
        }

        private void BtnNovaMercadoria_Clicked(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(edtTitulo.Text) || pckFiliais.SelectedIndex < 0)
                return;

            // Shows the activity indicator in place of the button so it can't be pressed again
            // while saving. The completion handler swaps them back.
            actNovaLista.IsVisible = true;
            btnNovaLista.IsVisible = false;

            var objConfig = new classConfig();
            objConfig.obter();  

            var objListacompras = new classesAPP.classListaCompras()
            {
                titulo = edtTitulo.Text.Trim(),
                observacao = string.Empty,
                ID = 0,
                cd_cliente = objConfig.numeroClienteLogado,
                filial  = _lstFiliais[pckFiliais.SelectedIndex].filial
            };

            // Subscribes before calling inserirAlterar so the completion event is not missed.
            objListacompras.onClassListaComprasCompleted += ObjListacompras_onClassListaComprasCompleted;
            objListacompras.inserirAlterar();
        }

        private void ObjListacompras_onClassListaComprasCompleted(object sender, classesAPP.classListaCompras.classListaComprasEventArgs e)
        {
            actNovaLista.IsVisible = false;
            btnNovaLista.IsVisible = true;

            // On error the popup stays open with the title kept, so the user can try again.
            if (e.erro)
            {
                DisplayAlert("Quarito", e.messageError, "OK");
                return;
            }

            edtTitulo.Text = null;
             _lctPopAtivado = false;
            onPopUpNovaListaCompleted(this, null);
            PopupNavigation.Instance.PopAsync(true);
        }
      

        protected override bool OnBackgroundClicked()
        {
            _lctPopAtivado = false;
            edtTitulo.Text = null;
            PopupNavigation.Instance.PopAsync(true);
            // The popup was already popped above, so returning false stops the plugin from closing
            // it a second time.
            return false;
        }

    }
}
