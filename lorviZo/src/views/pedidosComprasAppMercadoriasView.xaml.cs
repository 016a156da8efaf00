/*
 * Shows the goods of one purchase order as a stack of item views, lets the user change quantities
 * or delete items, and keeps the order total current. OnAppearing shows a loading indicator and
 * calls obterlista, and the list's completion handler rebuilds the stack and recomputes the total.
 * Stepper changes only mark the page dirty. Leaving the page sends all quantities in one
 * alterarQuantidade batch. A pending delete and a back-button pop both wait for that save's
 * completion handler, using _itemExcluirAposSalvar and _backButtonPressed.
 */
using classesAPP;
using System;
using System.Collections.Generic;
using lorviZo.componentes;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pedidosComprasAppMercadoriasView : ContentPage
    {
        /// <summary>
        /// Order ID passed to listar so only this order's items are fetched.
        /// </summary>
        private int _cd_PedidosCompras;
        /// <summary>
        /// Set by any stepper change and reset on each OnAppearing; decides whether leaving the
        /// page or deleting must first save quantities.
        /// </summary>
        private bool _qtdAlterada;
        private classPedidosComprasApp _objPedidosComprasApp;
        /// <summary>
        /// Set by the hardware back button; whichever path finishes the save, or finds nothing to
        /// save, clears it and pops the page.
        /// </summary>
        private bool _backButtonPressed;
        private List<classPedidosComprasAppMercadorias> _lstPedidosComprasAppMercadorias;
        /// <summary>
        /// Item whose deletion is deferred until the quantity batch is saved; the save-completion
        /// handler takes it and deletes it.
        /// </summary>
        private classPedidosComprasAppMercadorias _itemExcluirAposSalvar;

        public pedidosComprasAppMercadoriasView(classPedidosComprasApp objPedidosComprasApp)
        {
            _cd_PedidosCompras = objPedidosComprasApp.ID;
            _objPedidosComprasApp = objPedidosComprasApp;
            InitializeComponent();
            lblNomePedido.Text = objPedidosComprasApp.titulo;

            NavigationPage.SetBackButtonTitle(this, "Voltar");
        }

        private void obterlista()
        {
            classPedidosComprasAppMercadorias _objPedidosComprasAppMercadorias = new classPedidosComprasAppMercadorias();
            _objPedidosComprasAppMercadorias.onClassPedidosComprasAppMercadoriasCompleted += Obj_onClassPedidosComprasAppMercadoriasCompleted;
            _objPedidosComprasAppMercadorias.listar(_cd_PedidosCompras);
        }

        /// <summary>
        /// Resets the dirty flag and hides the list and total behind the indicator until the load
        /// completes.
        /// </summary>
        protected override void OnAppearing()
        {
            _qtdAlterada = false;
            actPedidosComprasMercadoriasApp.IsVisible = true;
            stackPedidosMercadoriasApp.IsVisible = false;
            stkValorTotal.IsVisible = false;
            // While classModulo.gblWaiting is set, nothing is fetched here;
            // ObjPedidoComprasView_OnInsertCompleted clears the flag and reloads instead.
            if (!classModulo.gblWaiting)
            {
                obterlista();
            }
        }

        /// <summary>
        /// Also fires when the search page is pushed, so pending quantities are saved before
        /// navigating away.
        /// </summary>
        protected override void OnDisappearing()
        {
            alterarQuantidades();
        }

        private void alterarQuantidades()
        {
            if (_qtdAlterada)
            {
                List<classPedidosComprasAppMercadorias> lst = new List<classPedidosComprasAppMercadorias>();
                foreach (View children in stackPedidosMercadoriasApp.Children)
                {
                    // The exact type check skips the starBoxView separators interleaved between
                    // item views; only ID and quantity are sent for each item.
                    if (children.GetType() == typeof(pedidosComprasMercadorias))
                    {
                        pedidosComprasMercadorias objView = (pedidosComprasMercadorias)children;
                        lst.Add(new classPedidosComprasAppMercadorias
                        {
                            quantidade = objView.quantidade,
                            ID = objView._objPedidoComprasAppMercadoria.ID
                        });
                    }
                }
                classPedidosComprasAppMercadorias _obj = new classPedidosComprasAppMercadorias();
                _obj.onClassPedidosComprasAppMercadoriasCompleted += Obj_onClassPedidosComprasAppMercadoriasCompleted1;
                _obj.alterarQuantidade(lst);
            }
            else
            {
                // Nothing to save, so a back press can pop right away instead of waiting for a
                // callback.
                if (_backButtonPressed)
                {
                    _backButtonPressed = false;
                    Navigation.PopAsync();
                }
            }
        }

        /// <summary>
        /// Completion of the quantity save; an error shows an alert and neither deletes nor pops.
        /// </summary>
        private void Obj_onClassPedidosComprasAppMercadoriasCompleted1(object sender, classPedidosComprasAppMercadorias.classPedidosComprasAppMercadoriasEventArgs e)
        {
            if (e.erro)
            {
                this.DisplayAlert("Quarito", "starTwo erro: " + e.messageError, "OK");
            }
            else if (_itemExcluirAposSalvar != null)
            {
                // The field is cleared before excluir so a later save cannot repeat this delete;
                // the page is not popped on this path.
                classPedidosComprasAppMercadorias item = _itemExcluirAposSalvar;
                _itemExcluirAposSalvar = null;
                item.excluir();
            }
            else
            {
                if (_backButtonPressed)
                {
                    _backButtonPressed = false;
                    Navigation.PopAsync();
                }
            }
        }

        /// <summary>
        /// The list and total are revealed even on error, so the indicator never stays up.
        /// </summary>
        private void Obj_onClassPedidosComprasAppMercadoriasCompleted(object sender, classPedidosComprasAppMercadorias.classPedidosComprasAppMercadoriasEventArgs e)
        {
            actPedidosComprasMercadoriasApp.IsVisible = false;
            stackPedidosMercadoriasApp.IsVisible = true;
            stkValorTotal.IsVisible = true;
            _lstPedidosComprasAppMercadorias = e.lstPedidosComprasAppMercadorias;
            if (!e.erro)
            {
                stackPedidosMercadoriasApp.Children.Clear();
                // A null list leaves the stack empty with a zero total.
                if (_lstPedidosComprasAppMercadorias == null)
                {
                    lblValorTotal.Text = "Valor do Pedido R$ 0,00";
                    return;
                }
                foreach (classPedidosComprasAppMercadorias item in _lstPedidosComprasAppMercadorias)
                {
                    if (item == null)
                    {
                        continue;
                    }
                    pedidosComprasMercadorias objView = new pedidosComprasMercadorias(item);
                    objView.onStepperValueChanged += ObjView_onStepperValueChanged;
                    objView.onFrameDeleteTapped += ObjView_onFrameDeleteTappedAsync;
                    stackPedidosMercadoriasApp.Children.Add(objView);
                    // Each item is followed by a separator, so three items give six children; this
                    // is why the other loops check the child type.
                    stackPedidosMercadoriasApp.Children.Add(new starBoxView());
                }
                calcularValorTotal();
            }
            else
            {
                this.DisplayAlert("Quarito", "starTwo Erro: " + e.messageError, "OK");
            }
        }

        private async void ObjView_onFrameDeleteTappedAsync(object sender, classPedidosComprasAppMercadorias e)
        {
            pedidosComprasMercadorias obj = (pedidosComprasMercadorias)sender;
            // The await keeps the item view waiting for a yes or no answer before anything
            // changes.
            bool escolhido = await this.DisplayAlert("Quarito", "Você realmente deseja excluir o item: '" + e.descricao + "' ?", "Sim", "Não");
            if (escolhido)
            {
                obj.HabilitarActDelete = true;
                // The handler is attached to the item itself, and the whole list is reloaded once
                // the delete finishes, whatever the outcome. Pending quantity edits are saved first.
                e.onClassPedidosComprasAppMercadoriasCompleted += E_onClassPedidosComprasAppMercadoriasCompleted;
                // With unsaved quantities, deletion is chained after the save so the reload that
                // follows the delete does not discard those edits.
                if (_qtdAlterada)
                {
                    _itemExcluirAposSalvar = e;
                    alterarQuantidades();
                }
                else
                {
                    e.excluir();
                }
            }
            else
            {
                // Declining sets HabilitarActDelete back to false and leaves the item untouched.
                obj.HabilitarActDelete = false;
            }
        }

        /// <summary>
        /// The rebuild also removes the deleted item's view and recomputes the total.
        /// </summary>
        private void E_onClassPedidosComprasAppMercadoriasCompleted(object sender, classPedidosComprasAppMercadorias.classPedidosComprasAppMercadoriasEventArgs e)
        {
            obterlista();
        }

        /// <summary>
        /// Only the total on screen changes here; the server is updated when the page is left or
        /// before a delete.
        /// </summary>
        private void ObjView_onStepperValueChanged(object sender, EventArgs e)
        {
            _qtdAlterada = true;
            calcularValorTotal();
        }

        /// <summary>
        /// Sums valorTotal of every item view. For example, items of 10.50 and 4.25 give 14.75,
        /// printed with two decimals in the current culture's number format.
        /// </summary>
        private void calcularValorTotal()
        {
            decimal valor = 0;
            foreach (View children in stackPedidosMercadoriasApp.Children)
            {
                if (children.GetType() == typeof(pedidosComprasMercadorias))
                {
                    pedidosComprasMercadorias objView = (pedidosComprasMercadorias)children;
                    valor += (objView.valorTotal);
                }
            }
            lblValorTotal.Text = string.Format("Valor do Pedido R$ {0}", valor.ToString("N2"));
        }

        /// <summary>
        /// Opens the search page for this order; its insert event clears the waiting flag and
        /// reloads the list.
        /// </summary>
        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            procurarItemPedidoComprasView _obj = new procurarItemPedidoComprasView(_objPedidosComprasApp);
            _obj.OnInsertCompleted += ObjPedidoComprasView_OnInsertCompleted;
            Navigation.PushAsync(_obj);
        }

        private void ObjPedidoComprasView_OnInsertCompleted(object sender, EventArgs e)
        {
            classModulo.gblWaiting = false;
            obterlista();
        }

        /// <summary>
        /// Returning true cancels the default back navigation; the page is popped by
        /// alterarQuantidades or by the save-completion handler once quantities are stored.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            _backButtonPressed = true;
            alterarQuantidades();
            return true;
        }

    }
}
