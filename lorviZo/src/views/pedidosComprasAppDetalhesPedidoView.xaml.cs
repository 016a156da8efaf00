/*
 * Shows one purchase order as a Xamarin.Forms page: its number in the title, its goods in a list,
 * and its delivery details. Whenever the page appears or the list is pulled to refresh, a new
 * goods object is created, its completion event is hooked, and listar runs with the order ID. The
 * completion handler fills the list and only then calls iniciarEntrega. As each cell appears, its
 * item's photo goes into that cell's Image. Selecting an item awaiting the customer's swap, or
 * tapping a photo, opens the exchange page modally.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using classesAPP;
using lorviZo.conversores;
using static classesAPP.classPedidosComprasApp;
using static classesAPP.classPedidosComprasAppMercadorias;
using static classesAPP.classPedidosComprasAppStatus;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pedidosComprasAppDetalhesPedidoView : ContentPage
    {
        /// <summary>
        /// The constructor replaces this initial instance with the order passed in, so every method
        /// reads the caller's object.
        /// </summary>
        classPedidosComprasApp _objPedidoCompras = new classPedidosComprasApp();
        /// <summary>
        /// The image of the most recently appeared cell, set by ViewCell_Appearing.
        /// ListviewItens_ItemAppearing writes to it only when its BindingContext is the same item
        /// reference, which keeps one row's photo out of another row's image.
        /// </summary>
        Image imagemSelecionada;

        public pedidosComprasAppDetalhesPedidoView(classPedidosComprasApp objPedidoCompras)
        {
            InitializeComponent();

            _objPedidoCompras = objPedidoCompras;

            // For an order whose ID is 57, the title reads "Pedido Nº 57".
            this.Title = "Pedido Nº " + _objPedidoCompras.ID.ToString();

            NavigationPage.SetBackButtonTitle(this, "voltar");
        }

        #region Metodos
        /// <summary>
        /// Every exception is caught and ignored, so a null text field or a branch that is not
        /// found leaves this section only partly filled instead of closing the page.
        /// </summary>
        private void iniciarEntrega()
        {
            try
            {
                stckDadosCompras.IsVisible = true;

                imgHorario.Source = "horaIcon.png";

                lblHorario.Text = _objPedidoCompras.horarioEntrega.Trim();

                // If cd_tipoEntrega matches neither delivery type, only the time is filled and
                // both stacks keep their XAML visibility.
                if (_objPedidoCompras.cd_tipoEntrega == (int)enumTiposEntregas.Domicilio)
                {
                    stckDomicilio.IsVisible = true;
                    stckFilial.IsVisible = false;

                    lblEndereco.Text = _objPedidoCompras.endereco.Trim();
                    // The municipality comes before the neighbourhood, so "Campinas" and "Centro"
                    // display as "Campinas, Centro".
                    lblBairroMunicio.Text = $"{_objPedidoCompras.municipio.Trim()}, {_objPedidoCompras.bairro.Trim()}";
                    lblCEP.Text = _objPedidoCompras.CEP.Trim();

                    imgEntrega.Source = "localizacao.png";
                }
                else if (_objPedidoCompras.cd_tipoEntrega == (int)enumTiposEntregas.Retirada)
                {
                    stckDomicilio.IsVisible = false;
                    stckFilial.IsVisible = true;

                    classFiliais objFilial = new classFiliais();
                    List<classFiliais> lstFiliais = new List<classFiliais>();
                    // listaFiliais fills the list through the ref parameter; the branch is then
                    // picked from it by its code.
                    objFilial.listaFiliais(ref lstFiliais);
                    
                    // Find returns null when no branch has this code, so the next line throws and
                    // the catch above takes over.
                    objFilial = lstFiliais.Find(a => a.filial == _objPedidoCompras.filial);

                    lblFilial.Text = objFilial.fantasia.Trim();
                    lblMunicipio.Text = objFilial.bairro.Trim();

                    imgEntrega.Source = "filial.png";
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Each call subscribes a new object, so handlers never pile up on one shared instance
        /// across refreshes.
        /// </summary>
        public void iniciarMercadorias()
        {
            classPedidosComprasAppMercadorias objPedidoComprasMercadorias = new classPedidosComprasAppMercadorias();

            //Ao completar
            objPedidoComprasMercadorias.onClassPedidosComprasAppMercadoriasCompleted += ObjPedidoComprasMercadorias_onClassPedidosComprasAppMercadoriasCompleted;

            objPedidoComprasMercadorias.listar(_objPedidoCompras.ID);
            listviewItens.IsRefreshing = true;

        }
        private void ObjPedidoComprasMercadorias_onClassPedidosComprasAppMercadoriasCompleted(object sender, classPedidosComprasAppMercadoriasEventArgs e)
        {
            // The spinner is cleared before the result is checked, so it also stops when loading
            // fails.
            listviewItens.IsRefreshing = false;

            if (!e.erro)
            {
                listviewItens.ItemsSource = e.lstPedidosComprasAppMercadorias;

                // Delivery details are shown only after the goods load successfully.
                iniciarEntrega();

                return;
            }


            DisplayAlert("Quarito", e.messageError, "OK");
        }
        #endregion

        #region Eventos
        private async void ListviewItens_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var objListView = sender as ListView;

            // Setting SelectedItem to null below raises this event again with no selection, and
            // this return ends that second call.
            if (objListView.SelectedItem == null) return;

            var objMercadorias = (classPedidosComprasAppMercadorias)e.SelectedItem;

            // Only items awaiting the customer's swap open the exchange page; other rows just
            // lose their selection.
            if (objMercadorias.cd_status == (int)enumStatusMercadorias.aguardandoTrocaCliente)
            {
                // The exchange page needs the item ID, the order ID and the order's branch.
                pedidosComprasAppTrocaMercadoriaView popupPage = new pedidosComprasAppTrocaMercadoriaView(objMercadorias.ID, _objPedidoCompras.ID, _objPedidoCompras.filial);

                await this.Navigation.PushModalAsync(popupPage);
            }

            objListView.SelectedItem = null;
        }

        private void ListviewItens_Refreshing(object sender, EventArgs e)
        {
            iniciarMercadorias();
        }

        protected override void OnAppearing()
        {
            iniciarMercadorias();
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var img = sender as Image;

            // The item is read from the CommandParameter of the image's first gesture recognizer,
            // so the tap recognizer must stay at index 0.
            var objItem = 
                (classPedidosComprasAppMercadorias)(((TapGestureRecognizer)img.GestureRecognizers[0]).CommandParameter);

            // The image grows to 1.2 times its size over 200 ms as tap feedback. It returns to
            // normal size only after the modal push completes.
            await img.ScaleTo(1.2, 200);

            var popupPage = new pedidosComprasAppTrocaMercadoriaView(objItem.ID, _objPedidoCompras.ID, _objPedidoCompras.filial);

            await this.Navigation.PushModalAsync(popupPage);

            img.Scale = 1;
        }

        private void ListviewItens_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            try
            {
                var dado = (classPedidosComprasAppMercadorias)e.Item;

                if (dado.foto != null)
                {
                    ImageSource source = null;

                    byte[] arrMarkerIcon = dado.foto;

                    // An empty photo array leaves the image as it is.
                    if (arrMarkerIcon.Length > 0)
                    {
                        var stream = new MemoryStream(arrMarkerIcon);

                        if (stream != null)
                        {
                            stream.Position = 0;

                            source = ImageSource.FromStream(() => stream);

                            if (ReferenceEquals(imagemSelecionada?.BindingContext, dado))
                                imagemSelecionada.Source = source;
                        }
                    }
                }
                else
                {
                    if (ReferenceEquals(imagemSelecionada?.BindingContext, dado))
                        imagemSelecionada.Source = "no_pic.jpg";
                }
            }
            catch (Exception)
            {
            }
        }

        private void ViewCell_Appearing(object sender, EventArgs e)
        {
            try
            {
                var textcell = sender as ViewCell;
                var grid = textcell.View as Grid;

                // The photo is written into this cell's own Image, so the photo Image must remain
                // the first child of the cell's Grid.
                imagemSelecionada = (Image)grid.Children[0];

                // The cell's own Image and BindingContext are passed directly, so this path does
                // not depend on imagemSelecionada.
                mostrarFoto(imagemSelecionada, textcell.BindingContext as classPedidosComprasAppMercadorias);
            }
            catch (Exception)
            {
                // Unlike the other handlers, this one rethrows, so a cell without a Grid or with a
                // non-Image first child fails visibly.
                throw;
            }
        }
        #endregion

        /// <summary>
        /// A null photo shows the no_pic.jpg placeholder, and an empty array changes nothing.
        /// Otherwise the factory builds a new MemoryStream over the bytes each time the image
        /// source is read.
        /// </summary>
        private static void mostrarFoto(Image imagem, classPedidosComprasAppMercadorias dado)
        {
            if (imagem == null || dado == null) return;

            if (dado.foto == null)
            {
                imagem.Source = "no_pic.jpg";
            }
            else if (dado.foto.Length > 0)
            {
                byte[] bytes = dado.foto;
                imagem.Source = ImageSource.FromStream(() => new MemoryStream(bytes));
            }
        }

        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            // Pushes the chat page onto this page's navigation stack without awaiting it.
            Navigation.PushAsync(new views.chatView());
        }
    }
}
