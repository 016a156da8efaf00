/*
 * Creates a new purchase order or edits an existing one. The constructor fills the branch picker,
 * then either copies an existing order's fields and locks the picker, or starts with empty text.
 * The button handler checks the input and builds a fresh order object with ID 0 for a new order,
 * or with the stored ID and client for an edit. It then calls inserirAlterar, and the completion
 * event either reports an error or closes the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using lorviZo.componentes;
using classesAPP;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class novoPedidoComprasAppView : ContentPage
    {
        /// <summary>
        /// Picker items are added in this list's order, so the picker's SelectedIndex indexes
        /// straight into it.
        /// </summary>
        private List<classFiliais> _lstFiliais = new List<classFiliais>();

        /// <summary>
        /// Set from whether the constructor received null, and later picks between ID 0 and the
        /// stored ID and client.
        /// </summary>
        private Boolean _novoPedido;
        private int _id;
        private int _numeroClienteLogado;

        public novoPedidoComprasAppView(classesAPP.classPedidosComprasApp objPedidosCompras)
        {
            InitializeComponent();

            // This must run before the edit branch, whose loop searches _lstFiliais; if loading
            // fails, the list stays empty and no branch is selected.
            this.iniciarPickerListaFiliais(classesAPP.classModulo.filialDefault);

            NavigationPage.SetBackButtonTitle(this, "Voltar");

            if (objPedidosCompras != null)
            {
                this._id = objPedidosCompras.ID;
                this._numeroClienteLogado = objPedidosCompras.cd_cliente;
                this._novoPedido = false;
                this.edtTitulo.Text = objPedidosCompras.titulo;
                this.edtObservacao.Text = objPedidosCompras.observacao;
                this.pckFiliais.IsEnabled = false;

                // This replaces the default selection with the order's branch; if no branch
                // matches, the default stays selected.
                foreach (classFiliais _filial in _lstFiliais)
                {
                    if (_filial.filial == objPedidosCompras.filial)
                    {
                        pckFiliais.SelectedItem = _filial.fantasia;
                    }
                }
            }
            else
            {
                _novoPedido = true;
                this.edtTitulo.Text = "";
                this.edtObservacao.Text = "";
            }
        }

        private void iniciarPickerListaFiliais(int filial)
        {
            classFiliais objFilial = new classFiliais();

            if (!objFilial.listaFiliais(ref _lstFiliais))
            {
                // The alert is not awaited; with the picker left empty, btnCadastrar_Clicked later
                // stops at its index check.
                DisplayAlert("Quarito", "Erro ao iniciar lista de Filiais: " + objFilial.erro, "OK");
                return;
            }

            foreach (classFiliais _filial in _lstFiliais)
            {
                pckFiliais.Items.Add(_filial.fantasia);

                if (_filial.filial == filial)
                {
                    pckFiliais.SelectedItem = _filial.fantasia;
                }
            }
        }

        private void btnCadastrar_Clicked(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(edtTitulo.Text)) {
                return;
            }

            // This rejects -1 (nothing selected) and any index outside _lstFiliais before it is
            // used to index the list.
            if (this.pckFiliais.SelectedIndex < 0 || this.pckFiliais.SelectedIndex >= _lstFiliais.Count) {
                return;
            }

            // The button is hidden until the completion handler shows it again, so it can't be
            // clicked a second time while the request runs.
            this.actNovaListaCompras.IsVisible = true;
            this.btnCadastrar.IsVisible = false;

            classesAPP.classConfig config = new classesAPP.classConfig();
            config.obter();

            classesAPP.classPedidosComprasApp objPedidosCompras = new classesAPP.classPedidosComprasApp();

            if (_novoPedido)
            {
                objPedidosCompras.titulo = this.edtTitulo.Text.Trim();
                objPedidosCompras.observacao = this.edtObservacao.Text.Trim();
                objPedidosCompras.ID = 0;
                // New orders take the client number from the config read just above, while edits
                // keep the order's original client.
                objPedidosCompras.cd_cliente = config.numeroClienteLogado;                
                objPedidosCompras.filial = _lstFiliais[this.pckFiliais.SelectedIndex].filial;

                // Each click subscribes on a new object, so each request gets exactly one handler.
                objPedidosCompras.onClassPedidosComprasAppCompleted += ObjPedidosCompras_onClassPedidosComprasAppCompleted;
                objPedidosCompras.inserirAlterar();
            }
            else
            {
                objPedidosCompras.titulo = this.edtTitulo.Text.Trim();
                objPedidosCompras.observacao = (this.edtObservacao.Text ?? "").Trim();

                objPedidosCompras.ID = this._id;
                objPedidosCompras.cd_cliente = this._numeroClienteLogado;
                objPedidosCompras.filial = _lstFiliais[this.pckFiliais.SelectedIndex].filial;

                objPedidosCompras.onClassPedidosComprasAppCompleted += ObjPedidosCompras_onClassPedidosComprasAppCompleted;
                objPedidosCompras.inserirAlterar();
            }

        }

        private void ObjPedidosCompras_onClassPedidosComprasAppCompleted(object sender, classPedidosComprasApp.classPedidosComprasAppEventArgs e)
        {

            this.actNovaListaCompras.IsVisible = false;
            this.btnCadastrar.IsVisible = true;
            // On error the page stays open with the button visible again, so the user can retry.
            if (e.erro)
            {
                DisplayAlert("Quarito", e.messageError, "OK");
                return;
            }

            // The previous page is shown only after a successful save, and the call is not
            // awaited.
            Navigation.PopAsync();

        }
    }
}
