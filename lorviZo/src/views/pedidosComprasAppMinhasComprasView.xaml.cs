/*
 * Shows the logged-in customer's purchase orders and lets the user act on them. Each time the page
 * appears, and on pull-to-refresh, it reads the config and asks a new classPedidosComprasApp to
 * list that customer's orders. Its completion event then fills the list with status 4 first.
 * Tapping an order's image opens one shared options popup. The popup's delete event cancels the
 * order and reloads the list. Its copy event opens the cart modally if the cart has records, and
 * checkout from the cart swaps that modal for the checkout page.
 */
using System;
using System.Linq;
using Rg.Plugins.Popup;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using classesAPP;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pedidosComprasAppMinhasComprasView : ContentPage
    {
        /// <summary>
        /// One popup instance serves every row, so its events are subscribed only once, in the
        /// constructor. The popAtivado flag lets the back button tell whether the popup is showing.
        /// </summary>
        popUpMinhasComprasOpcoes pop = new popUpMinhasComprasOpcoes();

        public pedidosComprasAppMinhasComprasView()
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "voltar");

            pop.onDelete += Pop_onDelete;
            pop.onCopyCompleted += Pop_onCopyCompleted;
        }

        /// <summary>
        /// The cart is opened only when existeRegistros reports records. Otherwise the user gets an
        /// alert and stays on this page.
        /// </summary>
        private async void Pop_onCopyCompleted(object sender, EventArgs e)
        {
            var objCarrinho = new classCarrinhoCompras();

            var existe = objCarrinho.existeRegistros();

            if (existe)
            {
                var objCarrinhoView = new pedidosComprasAppCarrinhoView();
                objCarrinhoView.onBackToPageCompleted += ObjCarrinhoView_onBackToPageCompleted;
                objCarrinhoView.onCheckOutCompleted += ObjCarrinhoView_onCheckOutCompleted;
                await Navigation.PushModalAsync(objCarrinhoView);
            }
            else
            {
                await DisplayAlert("Quarito", "Não existem itens no carrinho!", "OK");
            }
        }

        private void ObjCarrinhoView_onBackToPageCompleted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Closes the cart modal and opens the checkout modal in its place. Neither call is
        /// awaited, so the push starts while the pop is still running.
        /// </summary>
        private void ObjCarrinhoView_onCheckOutCompleted(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
            var objPedidosComprasAppCheckOutView = new pedidosComprasAppCheckOutView();
            Navigation.PushModalAsync(objPedidosComprasAppCheckOutView);
        }

        /// <summary>
        /// The popup passes the chosen order. The completion handler is attached before cancelar so
        /// its result is caught, and a successful cancel reloads the list.
        /// </summary>
        private void Pop_onDelete(object sender, classPedidosComprasApp e)
        {
            e.onClassPedidosComprasAppCompleted += E_onClassPedidosComprasAppCompleted;

            e.cancelar();
        }

        private void E_onClassPedidosComprasAppCompleted(object sender, classPedidosComprasApp.classPedidosComprasAppEventArgs e)
        {
            if (!e.erro)
            {
                iniciarPedidos();
            }
            else
            {
                DisplayAlert("Quarito", e.messageError, "OK");
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            iniciarPedidos();
        }

        /// <summary>
        /// Every path returns true, including the catch, so the platform's default back navigation
        /// never runs from this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            try
            {
                if (pop.popAtivado == true)
                {
                    PopupNavigation.Instance.PopAsync();
                    pop.popAtivado = false;
                    return true;
                }
                else
                {
                    // Replacing MainPage drops this page's whole navigation stack in favour of the
                    // main menu.
                    Application.Current.MainPage = new menuPrincipal();
                    return true;
                }
            }
            catch (Exception)
            {
                return true;
            }
        }

        private void iniciarPedidos()
        {
            try
            {
                var objConfig = new classConfig();
                objConfig.obter();

                // The refresh indicator stays on until the completion handler switches it off.
                listviewItens.IsRefreshing = true;

                var objPedidoComprasApp = new classPedidosComprasApp();
                objPedidoComprasApp.onClassPedidosComprasAppCompleted += ObjPedidoComprasApp_onClassPedidosComprasAppCompleted;
                // The customer number comes from the config read just above; the other arguments
                // are passed as they stand.
                objPedidoComprasApp.listar(0, 0, 0, objConfig.numeroClienteLogado, 365);
            }
            catch (Exception)
            {
                DisplayAlert("Quarito", "Erro ao iniciar pedidos", "OK");
            }
        }

        private void ObjPedidoComprasApp_onClassPedidosComprasAppCompleted(object sender, classPedidosComprasApp.classPedidosComprasAppEventArgs e)
        {
            listviewItens.IsRefreshing = false;

            if (!e.erro)
            {
                if (e.lstPedidosComprasApp != null)
                {
                    int finalizado = 4;
                    // Orders with status 4 come first and the rest follow, each group keeping its
                    // original order. For example, statuses 1,4,2,4 display as 4,4,1,2. The query
                    // is lazy and runs when the list view enumerates it.
                    var pedidos = e.lstPedidosComprasApp.Where(x => x.cd_status == finalizado).Concat(e.lstPedidosComprasApp.Where(x => x.cd_status != finalizado));
                    listviewItens.ItemsSource = pedidos;
                }
                else
                {
                    DisplayAlert("Quarito", "Você não possui nenhum pedido de compras!", "OK");
                }
            }
            else
            {
                DisplayAlert("Quarito", e.messageError, "OK");
            }
        }

        private void ListviewItens_Refreshing(object sender, EventArgs e)
        {
            iniciarPedidos();
        }

        private void ListviewItens_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ListView listView = (ListView)sender;

            // Clearing SelectedItem at the end raises this event again with null, and that call
            // ends here.
            if (listView.SelectedItem == null)
            {
                return;
            }

            var objDetalhesPedido = new pedidosComprasAppDetalhesPedidoView(e.SelectedItem as classPedidosComprasApp);

            // Cancelled orders stay in the list but do not open their details. The selection is
            // still cleared so the same row can be tapped again.
            if ((e.SelectedItem as classPedidosComprasApp).cd_status != (int)classPedidosComprasApp.enumStatusPedido.Cancelado)
            {
        		 Navigation.PushAsync(objDetalhesPedido);
            }

            listView.SelectedItem = null;
        }
		
		void ToolbarItem_Clicked(object sender, EventArgs e)
		{
			Navigation.PushAsync(new chatView()); 
		}

        /// <summary>
        /// The tapped image pulses to 1.2 and back, 100 ms each way, before the popup opens. The
        /// tap parameter is cast to classPedidosComprasApp and handed to the popup as its order.
        /// </summary>
        private async void TapGestureRecognizer_Options(object sender, EventArgs e)
        {
            // Efeito
            var img = (Image)sender;
            var param = ((TappedEventArgs)e).Parameter;

            await img.ScaleTo(1.2, 100);
            await img.ScaleTo(1, 100);

            pop.popAtivado = true;
            pop.objPedidoCompras = (classPedidosComprasApp)param;
            await PopupNavigation.Instance.PushAsync(pop);
        }
    }
}
