/*
 * Builds the main menu screen and starts its background work as soon as the page is constructed.
 * It resolves a default branch, fetches payment methods and stores them, checks for chat messages
 * newer than the two cached locally, shows a cart reminder popup on first entry, and fills an
 * image carousel. On first entry the carousel images come from a remote listing that replaces the
 * local copy; otherwise they are read from local storage. Remote work reports back through
 * completion events whose handlers update the UI or local storage. Tapping a menu frame animates
 * it and raises onSelectedPage with a page number.
 */
using classesAPP;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class menuView : ContentPage
    {
        /// <summary>
        /// Invoked directly by the tap handler with the number parsed from the tapped frame's
        /// CommandParameter, so a handler must be attached before any frame is tapped.
        /// </summary>
        public event EventHandler<int> onSelectedPage;
        /// <summary>
        /// Decides whether carousel images are fetched remotely or read locally, and whether the
        /// cart reminder popup may appear.
        /// </summary>
        bool _primeiraEntrada;
        popUpMensagem pop = new popUpMensagem();
        /// <summary>
        /// Filled by converterImagemCarrossel and bound as the carousel's ItemsSource by
        /// iniciarCaroussel.
        /// </summary>
        List<ImageSource> _lstImagensCarousel = new List<ImageSource>();
        enum Paginas
        {
            fidelidade = 1,
            extrato = 2,
            chat = 3
        }

        /// <summary>
        /// The flag is set before iniciarGeral because listaCarrossel and iniciarPopLembrete read
        /// it during initialisation.
        /// </summary>
        public menuView(bool primeiraEntrada)
        {
            this._primeiraEntrada = primeiraEntrada;
            iniciarGeral();            
        }

        /// <summary>
        /// With no images, both the carousel and its indicators stay hidden. With one image, it is
        /// shown without indicators or timer. With several, a 4-second timer auto-advances the
        /// carousel.
        /// </summary>
        private void iniciarCaroussel()
        {
            carouselView.IsVisible = false;
            if (_lstImagensCarousel.Count == 0)
            {
                stckIndicadores.IsVisible = false;
                carouselView.IsVisible = false;
                return;
            }
            carouselView.ItemsSource = _lstImagensCarousel;
            carouselView.HeightRequest = 250;
            carouselView.IsVisible = true;
           
            if (_lstImagensCarousel.Count > 1)
            {
                stckIndicadores.IsVisible = true;
                carouselView.IsVisible = true;
            Device.StartTimer(TimeSpan.FromSeconds(4), () =>
                {
                    // Wraps from the last position back to the first, e.g. with 3 images the
                    // sequence is 0, 1, 2, 0; returning true keeps the timer repeating.
                    if(carouselView.Position == _lstImagensCarousel.Count - 1)
                    {
                        carouselView.Position = 0;
                    }
                    else
                    {
                        carouselView.Position++;
                    }
                    return true;
                });
            }
        }

        /// <summary>
        /// Colours the indicator whose index equals the carousel position orange and every other
        /// one light gray; every child of stckIndicadores must be a Frame for the casts to succeed.
        /// </summary>
        private void CarouselView_PositionSelected(object sender, SelectedPositionChangedEventArgs e)
        {
            var _position = carouselView.Position;

            for(int i = 0;i < stckIndicadores.Children.Count; i++)
            {
                if(i == _position)
                {
                    ((Frame)stckIndicadores.Children[i]).BackgroundColor = Color.Orange;
                }
                else
                {
                    ((Frame)stckIndicadores.Children[i]).BackgroundColor = Color.LightGray;
                }
            }
        }

        /// <summary>
        /// Leaves _primeiraEntrada false, so carousel images come from local storage and the
        /// reminder popup is skipped.
        /// </summary>
        public menuView()
        {
            iniciarGeral();
        }

        private void iniciarGeral()
        {
            // Must run before the steps below, which touch named controls such as carouselView,
            // stckIndicadores and lblNovasMsg.
            InitializeComponent();

            iniciarFilailDefault();
            inserirFormasPagamentosApp();
            listarUltimasMensagensChat();
            iniciarPopLembrete();
            listaCarrossel();
        }

        /// <summary>
        /// The local path fills the list synchronously through the ref argument; the remote path
        /// returns at once and continues in ObjCarrossel_onImagemCarrosselCompleted.
        /// </summary>
        private void listaCarrossel()
        {
            if (!_primeiraEntrada)
            {
                classImagemCarrossel objImagensCarroussel = new classImagemCarrossel();

                List<classImagemCarrossel> lstImagensCarroussel = new List<classImagemCarrossel>();

                objImagensCarroussel.listarLocal(ref lstImagensCarroussel);

                converterImagemCarrossel(lstImagensCarroussel);
                iniciarCaroussel();
            }
            else
            {
                classImagemCarrossel objImagensCarroussel = new classImagemCarrossel();
                objImagensCarroussel.onImagemCarrosselCompleted += ObjCarrossel_onImagemCarrosselCompleted;
                objImagensCarroussel.listar();
            }
            
        }

        /// <summary>
        /// On success the local cache is cleared and refilled by reusing one object, assigning only
        /// imagem before each inserirLocal. On error both the carousel and its indicators are
        /// hidden.
        /// </summary>
        private void ObjCarrossel_onImagemCarrosselCompleted(object sender, classImagemCarrossel.classImagemCarrosselEventArgs e)
        {
            if (!e.erro)
            {
                classImagemCarrossel objImagensCarroussel = new classImagemCarrossel();
                objImagensCarroussel.deleteLocal();

                foreach (classImagemCarrossel obj in e.lstImagemCarrossel)
                {
                    objImagensCarroussel.imagem = obj.imagem;
                    objImagensCarroussel.inserirLocal();
                }

                converterImagemCarrossel(e.lstImagemCarrossel);
                iniciarCaroussel();
                return;
            }
            carouselView.IsVisible = false;
            stckIndicadores.IsVisible = false;
            carouselView.IsVisible = false;
        }

        /// <summary>
        /// Appends to _lstImagensCarousel rather than replacing it. Any exception for an item,
        /// including a null imagem array, is swallowed, so that image is skipped and the rest are
        /// still processed.
        /// </summary>
        private void converterImagemCarrossel(List<classImagemCarrossel> lstImagens)
        {
            foreach (classImagemCarrossel obj in lstImagens)
            {
                try
                {
                    if (lstImagens != null)
                    {
                        classImageCarosselLocal objClassImagenCarousselLocal = new classImageCarosselLocal();
                        byte[] imageAsBytes = obj.imagem;

                        if (imageAsBytes.Length > 0)
                        {
                            Stream imgStream = new MemoryStream(imageAsBytes);
                            if (imgStream != null)
                            {
                                imgStream.Position = 0;
                                // The factory opens a fresh MemoryStream over the same bytes each
                                // time the image is requested, so the source can be loaded more
                                // than once.
                                _lstImagensCarousel.Add(ImageSource.FromStream(() => new MemoryStream(imageAsBytes)));
                            }
                        }

                    }
                }
                catch (Exception)
                {

                }
            }

        }

        /// <summary>
        /// existeRegistros is always evaluated first; the popup appears only when the cart has
        /// records and this is the first entry. Being async void, the push is not awaited by the
        /// constructor.
        /// </summary>
        private async void iniciarPopLembrete()
        {
            classCarrinhoCompras objCarrinho = new classCarrinhoCompras();

            if (!objCarrinho.existeRegistros() || !_primeiraEntrada)
                return;

            pop.popAtivado = true;
            pop.onConfirmed += Pop_onConfirmed;

            await PopupNavigation.Instance.PushAsync(pop);
        }

        /// <summary>
        /// Confirming the reminder opens the cart page modally and subscribes to its back and
        /// checkout events.
        /// </summary>
        private void Pop_onConfirmed(object sender, EventArgs e)
        {
            pedidosComprasAppCarrinhoView objCarrinho = new pedidosComprasAppCarrinhoView();

            objCarrinho.onBackToPageCompleted += ObjCarrinho_onBackToPageCompleted;
            objCarrinho.onCheckOutCompleted += ObjCarrinho_onCheckOutCompleted;

            Navigation.PushModalAsync(objCarrinho);
        }

        private void ObjCarrinho_onCheckOutCompleted(object sender, EventArgs e)
        {
            // The cart modal is popped before the checkout page is pushed; neither call is
            // awaited.
            Navigation.PopModalAsync();

            pedidosComprasAppCheckOutView objCheckOut = new pedidosComprasAppCheckOutView();
            Navigation.PushModalAsync(objCheckOut);
            return;
        }

        private void ObjCarrinho_onBackToPageCompleted(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Ensures the chat table exists, loads the last 2 local messages for the stored CPF, and
        /// asks for newer ones starting after the latest ID. For example, local IDs 7 and 9 on the
        /// same date give 9. With no local messages, nothing is requested.
        /// </summary>
        private void listarUltimasMensagensChat()
        {
            classConfig objConfig = new classConfig();
            objConfig.obter();

            string cpf = objConfig.CPFcliente;

            classChatClientes objChat = new classChatClientes();
            objChat.criarTabela();
            List<classChatClientes> lstChatCliente = new List<classChatClientes>();

            if (objChat.listarUltimosRegistrosLocal(cpf, ref lstChatCliente, 2))
            {
                if (lstChatCliente.Count > 0)
                {                    
                    lstChatCliente = lstChatCliente.OrderBy(o => o.data).ThenBy(o => o.ID).ToList();

                    int ultimaMensagem = lstChatCliente.Last().ID;

                    objChat.onClassChatClientesCompleted += ObjChatCliente_onClassChatClientesCompleted;
                    objChat.buscarInserirLocal(cpf, 2, ultimaMensagem);
                }                
            }            
        }

        /// <summary>
        /// The label is set whenever a non-null list arrives, even if it is empty. Each message is
        /// inserted in date order, and every failed insert shows its own alert with the object's
        /// erro text.
        /// </summary>
        private void ObjChatCliente_onClassChatClientesCompleted(object sender, classChatClientes.classChatClientesEventArgs e)
        {
            if (!e.erro)
            {
                if (e.lstChatCliente == null)
                    return;

                lblNovasMsg.Text = "*Novas Mensagens";
                foreach (classChatClientes obj in e.lstChatCliente.OrderBy(o => o.data).ToList())
                {
                    if (!obj.inserirRegistroLocal())
                    {
                        DisplayAlert("Quarito", obj.erro, "OK");
                    }
                }
            }
        }

        /// <summary>
        /// A stored filialDefault of 0 triggers a remote lookup. The lookup uses the CPF with dots
        /// and dashes stripped, e.g. "123.456.789-00" becomes "12345678900". Any other value is
        /// copied into classModulo.
        /// </summary>
        private void iniciarFilailDefault()
        {
            classConfig objConfig = new classConfig();
            objConfig.obter();

            if (objConfig.filialDefault == 0)
            {
                classFiliais objFilialAPP = new classFiliais();
                objFilialAPP.onClassFiliaisCompleted += ObjFilial_onClassFiliaisCompleted;
                objFilialAPP.obterFilialDefault(objConfig.CPFcliente.Replace("-", string.Empty).Replace(".", string.Empty));
            }
            else
            {
                classModulo.filialDefault = objConfig.filialDefault;
            }
        }

        private void ObjFilial_onClassFiliaisCompleted(object sender, classFiliais.classFiliaisEventArgs e)
        {
        }

        private void inserirFormasPagamentosApp()
        {
            classFormasPagamentosApp objFormasPagto = new classFormasPagamentosApp();
            objFormasPagto.onClassFormasPagamentosAppCompleted += ObjFormaPagto_onclassFormasPagamentosAppCompleted;
            objFormasPagto.listarFormasPagamentosAPI();
        }

        /// <summary>
        /// Casts the sender back to the instance that raised the event and uses it to store the
        /// received list.
        /// </summary>
        private void ObjFormaPagto_onclassFormasPagamentosAppCompleted(object sender, classFormasPagamentosApp.classFormasPagamentosAppEventArgs e)
        {
            classFormasPagamentosApp objFormasPagto = (classFormasPagamentosApp)sender;
            objFormasPagto.inserir(e.lstClassFormasPagamentosApp);
        }

        /// <summary>
        /// Scales the frame to 1.2 and back, 100 ms each, before reading the page number. The
        /// sender must be a Frame whose first gesture recognizer is a TapGestureRecognizer with a
        /// numeric CommandParameter.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var frame = sender as Frame;

            await frame.ScaleTo(1.2, 100, null);
            await frame.ScaleTo(1, 100, null);

            int pagina = Convert.ToInt32(((TapGestureRecognizer)frame.GestureRecognizers[0]).CommandParameter.ToString());
            onSelectedPage(this, pagina);
          
        }

    }
}
