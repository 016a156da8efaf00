/*
 * Lets the user pick replacement products for one item of a purchase order, then saves that
 * choice. Loading runs as a chain: the item's suggestions are fetched first, and their product
 * codes are joined to fetch full product data for the branch. Each product becomes a selectable
 * row, and a "do not substitute" checkbox row is added after them. The checkbox and the product
 * rows clear each other through the shared selecionarItens flag. Confirming collects the swapped
 * rows, asks for confirmation when none were chosen, shows a blocking popup and sends the choice;
 * the completion handler removes the popup and closes the page on success.
 */
using System;
using System.Collections.Generic;
using Rg.Plugins.Popup.Services;
using lorviZo.componentes;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using classesAPP;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pedidosComprasAppTrocaMercadoriaView : ContentPage
    {
        private int _cd_pedidoComprasMercadorias = 0;
        private int _cd_pedidoCompras = 0;
        private int _filial = 0;
        /// <summary>
        /// Set while the product list is still loading; Button_Clicked ignores taps while it is
        /// true.
        /// </summary>
        private bool estaCarregando = false;
        /// <summary>
        /// Checkbox image of the "do not substitute" row, assigned only in inicarItemDefault;
        /// ObjSugestaoItem_onItemSelect writes to it.
        /// </summary>
        private Image imgBox;
        /// <summary>
        /// True while the "do not substitute" checkbox is checked.
        /// </summary>
        private bool selecionarItens = false;

        /// <summary>
        /// Kept after the first request so each loaded product can be matched back to its suggested
        /// quantity by product code.
        /// </summary>
        List<classSugestoes> _lstSugestoes = new List<classSugestoes>();

        /// <summary>
        /// A single popup instance reused for every save; its popAtivado flag tells
        /// OnBackButtonPressed that a save is running.
        /// </summary>
        popUpTrocaMercadorias pop = new popUpTrocaMercadorias();

        public pedidosComprasAppTrocaMercadoriaView(int cd_pedidoComprasMercadorias, int cd_pedidoCompras,  int filial)
        {
            InitializeComponent();

            _cd_pedidoComprasMercadorias = cd_pedidoComprasMercadorias;
            _cd_pedidoCompras = cd_pedidoCompras;
            _filial = filial;

            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
            // The indicator stays on, and confirming stays blocked, until
            // ObjMercadorias_onClassMercadoriasCompleted turns it off.
            carregando(true);

            iniciarSugestoes();


        }

        void iniciarSugestoes()
        {
            classSugestoes objSugestoes = new classSugestoes();
            objSugestoes.onclassSugestoesCompleted += ObjSugestoes_onclassSugestoesCompleted;
            // The result arrives through onclassSugestoesCompleted, which starts the second
            // request.
            objSugestoes.listar(_cd_pedidoComprasMercadorias);
        }

        private void ObjSugestoes_onclassSugestoesCompleted(object sender, classSugestoes.classSugestoesEventArgs e)
        {
            if (!e.erro)
            {
                string cdMercadorias = string.Empty;
                _lstSugestoes = e.lstSugestoes;
                foreach (classSugestoes obj in e.lstSugestoes)
                {
                    // Codes 12 and 34 produce "12,34,", and that string is passed with its
                    // trailing comma.
                    cdMercadorias += obj.cd_mercadoria.ToString() + ",";
                }


                classMercadorias objMercadorias = new classMercadorias();
                objMercadorias.onClassMercadoriasCompleted += ObjMercadorias_onClassMercadoriasCompleted;
                objMercadorias.listarGeralCarrinho(_filial, cdMercadorias);

            }
            else
            {
                DisplayAlert("Mercado Exemplo", e.messageError, "OK");
            }
        }

        private void ObjMercadorias_onClassMercadoriasCompleted(object sender, classMercadorias.classMercadoriasEventArgs e)
        {
            carregando(false);

            
            if (!e.erro)
            {
                foreach (classMercadorias obj in e.lstClassMercadoria)
                {
                    // Each product takes the quantity of the suggestion whose cd_mercadoria equals
                    // the product's mercadoria.
                    obj.quantidade = _lstSugestoes.Find(o => o.cd_mercadoria == obj.mercadoria).quantidade;
                    pedidosComprasSugestoesItens item = new pedidosComprasSugestoesItens(obj);
                    item.onItemSelect += ObjSugestaoItem_onItemSelect;

                    stckItens.Children.Add(item);
                }


                // Added after the product rows, so the "do not substitute" option appears last in
                // the list.
                inicarItemDefault();


            }
            else
            {
                DisplayAlert("Mercado Exemplo", e.messageError, "OK");
            }
        }

        private void ObjSugestaoItem_onItemSelect(object sender, EventArgs e)
        {
            // Choosing a product unchecks "do not substitute"; Tap_Tapped does the reverse, so the
            // two choices stay exclusive.
            selecionarItens = false;
            imgBox.Source = "box.png";
        }

        void inicarItemDefault()
        {
                StackLayout stckPai = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness
                    {
                        Bottom = 5,
                        Top = 5,
                        Left = 5,
                        Right = 5
                    }
                };

                StackLayout stckPaiItem = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Center
                };

                Label lblText = new Label
                {
                    Text = "Não fazer a substituição"

                };

                stckPaiItem.Children.Add(lblText);

                imgBox = new Image
                {
                    HeightRequest = 40,
                    WidthRequest = 40,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Source = "box.png"
                };

                TapGestureRecognizer tap = new TapGestureRecognizer();
                tap.Tapped += Tap_Tapped;

                imgBox.GestureRecognizers.Add(tap);

                stckPai.Children.Add(stckPaiItem);
                stckPai.Children.Add(imgBox);

                stckItens.Children.Add(stckPai);




        }

        private async void Tap_Tapped(object sender, EventArgs e)
        {
            Image objSender = sender as Image;
            // A short bounce, scaling to 1.2 and back at 100 ms per step, before the state
            // changes.
            await objSender.ScaleTo(1.2, 100);
            await objSender.ScaleTo(1, 100);

            // Unchecking returns early and leaves the product rows alone; only checking goes on to
            // reset every product row.
            if (selecionarItens)
            {
                selecionarItens = false;
                objSender.Source = "box.png";
                return;
            }
            else
            {
                selecionarItens = true;
                objSender.Source = "boxCheck.png";
            }

            foreach (View viewStck in stckItens.Children)
            {
                // An exact type check, so the checkbox row, which is a plain StackLayout, is
                // skipped.
                if (viewStck.GetType() == typeof(pedidosComprasSugestoesItens))
                {
                    ((pedidosComprasSugestoesItens)viewStck).resetItem();
                }
            }

          

        }

        private void carregando(bool v)
        {
            estaCarregando = v;
            act.IsVisible = v;
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            // Ignored until the product rows exist, because the list below would otherwise be
            // incomplete.
            if (estaCarregando)
            {
                return;
            }

            List<classMercadorias> lstMercadorias = new List<classMercadorias>();


            foreach (View viewStck in stckItens.Children)
            {
                if (viewStck.GetType() == typeof(pedidosComprasSugestoesItens))
                {
                    pedidosComprasSugestoesItens objView = (pedidosComprasSugestoesItens)viewStck;

                    // Only rows marked trocado contribute their product to the substitution list.
                    if (objView.trocado)
                    {
                        lstMercadorias.Add(objView.objSugestao);
                    }
                }
            }

            // With nothing chosen, the user must either pick products or check "do not
            // substitute". In the second case the accept button reads "cancelar", so true means
            // cancel. Pressing "OK" returns false and goes on to send an empty list, which removes
            // the original item.
            if (lstMercadorias.Count == 0)
            {
                if (!selecionarItens)
                {
                    await DisplayAlert("Mercado Exemplo", "Você deve selecionar uma ou mais mercadorias listadas acima, ou escolher a opção de não fazer a substituição!", "OK");
                    return;
                }
                else
                {
                    if (await DisplayAlert("Mercado Exemplo", "Você não selecionou nenhum item para substituir a mercadoria original! Ela será removida do seu pedido", "cancelar", "OK") == true)
                    {
                        return;
                    }

                }
                
            }

            

            // The save is started only after the popup is pushed. The completion handler pops that
            // popup, so both must stay paired.
            await PopupNavigation.Instance.PushAsync(pop);
            // Set after the push so that back presses are swallowed for as long as the save is
            // running.
            pop.popAtivado = true;
            inserirSugestoes(lstMercadorias);
        }

        public void inserirSugestoes(List<classMercadorias> lstMercadorias)
        {
            try
            {
                classSugestoes objSugestoes = new classSugestoes();

                // The order id, the order item id and the chosen list, which may be empty, travel
                // together in objSugestoesFinalizada.
                objSugestoes.objSugestoesFinalizada.cd_pedidoComprasApp = _cd_pedidoCompras;
                objSugestoes.objSugestoesFinalizada.cd_pedidoComprasAppMercadoria = _cd_pedidoComprasMercadorias;
                objSugestoes.objSugestoesFinalizada.lstMercadorias = lstMercadorias;

                objSugestoes.onclassSugestoesCompleted += ObjSugestoes_onclassSugestoesCompleted1;

                objSugestoes.inserirSugestoes();
            }
            catch
            {
                // Catches only exceptions raised while setting up or starting the request;
                // failures reported later arrive as e.erro in the completion handler.
                DisplayAlert("Mercado Exemplo", "Erro ao inserir sugestões", "OK");
            }
        }

        private void ObjSugestoes_onclassSugestoesCompleted1(object sender, classSugestoes.classSugestoesEventArgs e)
        {
            try
            {
                // The popup is removed and the flag is cleared before the result is checked, so
                // the back button works again after both success and error. On error the page
                // stays open and the user can confirm again.
                PopupNavigation.Instance.PopAsync();
                pop.popAtivado = false;

                if (!e.erro)
                {
                    Navigation.PopModalAsync();
                }
                else
                {
                    DisplayAlert("Mercado Exemplo", "Ops! Aconteceu um erro!", "OK");
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// The close control declared in XAML leaves the page without saving anything.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();


        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks every back press as handled: while a save runs it does nothing,
            // otherwise the page closes itself.
            if (pop.popAtivado)
            {
                return true;
            }

            Navigation.PopModalAsync();
            return true;
        }
    }
}
