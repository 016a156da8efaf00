/*
 * Runs a Xamarin.Forms shopping page that fetches products for the selected branch, stores them in
 * a local table and shows them two per row under a sort and filter header. A listing (all
 * products, a section, promotions, favorites, a text search or a barcode scan) clears the view,
 * blocks input and calls a classMercadorias query. Its completion event passes the result to
 * inserirLocal, which rewrites the local table; obterRegistroslocal then reads it back in a chosen
 * order and preencherView builds the rows. The sort and filter popups re-read that local table
 * without a new query. Changing branch saves it in classConfig and, when the cart has items,
 * revalidates them against the new branch before listing again. The shared state is the selected
 * branch, the current sort value, the interaction flag and the popAtivado flags of the reused
 * popups, which the back button handler checks in a fixed order.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using classesAPP;
using Xamarin.Forms;
using lorviZo.componentes;
using Xamarin.Forms.Xaml;
using ZXing;
using Plugin.Permissions.Abstractions;
using Plugin.Permissions;


namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pedidosComprasAppView : ContentPage
    {
        /// <summary>
        /// Filled by listarFiliais through a ref call and searched there for the default branch.
        /// </summary>
        List<classFiliais> _lstFiliais = new List<classFiliais> { };
        /// <summary>
        /// Starts as an empty instance until listarFiliais finds a matching branch or the branch
        /// popup supplies one; its filial is passed to each product query on this page.
        /// </summary>
        classFiliais objFilialSelecionada = new classFiliais { };
        /// <summary>
        /// Both header controls are recreated each time iniciarOrdenacaoFiltros runs, so Tap_Tapped
        /// animates the label of the most recently built header.
        /// </summary>
        private Image imgOrder;
        private Label lblOrdenacao;
        /// <summary>
        /// Opened in the constructor and used three ways: to download the internal structures, as
        /// the row buffer when writing them to the local table, and to check that local rows exist
        /// before the sections popup opens.
        /// </summary>
        private classesAPP.classEstruturasMercadorias objEstIntConexaoBanco;
        private classesAPP.classConfig _objConfig;
        private List<classesAPP.classMercadorias> _lstMercadorias = new List<classesAPP.classMercadorias> { };
        /// <summary>
        /// The popups are created once per page and reused; each popAtivado flag records whether
        /// that popup is on screen, which OnBackButtonPressed and carregando rely on.
        /// </summary>
        popUpAlterarFilial popAlterar = new popUpAlterarFilial { };
        popUpPedidosComprasSecoesView popSecoes = new popUpPedidosComprasSecoesView { };
        popUpOtimizadaView popImagem = new popUpOtimizadaView { };
        popUpPedidosComprasFiltrosView popFiltro = new popUpPedidosComprasFiltrosView();
        popUpCarregando popCaregando = new popUpCarregando();
        popUpOrdenarMercadorias popOrdenar = new popUpOrdenarMercadorias { };
        /// <summary>
        /// Width of the product stack, captured before rows are built; each product in a row gets
        /// half of it.
        /// </summary>
        double _width = 0;
        /// <summary>
        /// The code here writes 0 or -1; the header hides its filter button only when this equals
        /// 3.
        /// </summary>
        int evitaLoopSecoes;
      
        /// <summary>
        /// Handlers are attached before listarEstruturasInternas starts the first download, so its
        /// completion reaches this page. Both tap guards start true so the first tap is accepted.
        /// </summary>
        public pedidosComprasAppView(classesAPP.classConfig classConfig)
        {
            try
            {
                InitializeComponent();
                this.BindingContext = this;
                _objConfig = classConfig;
                NavigationPage.SetBackButtonTitle(this, "Voltar");
                objEstIntConexaoBanco = new classesAPP.classEstruturasMercadorias();
                // The connection is opened before this object touches the local structures table
                // in the completion handler.
                objEstIntConexaoBanco.iniciarConexao();
                evitaLoopSecoes = 0;
                popAlterar.onFilialSeleted += PopAlterar_onFilialSeleted;
                popSecoes.onBackGroundClicked += PopSecoes_onBackGroundClicked; ;
                popSecoes.onSelectedItem += PopSecoes_onSelectedItem;
                popOrdenar.OnSelectedItem += PopOrdenar_OnSelectedItem;
                popFiltro.onBackCompleted += PopFiltro_onBackCompleted;
                scrlMercadorias.Scrolled += ScrlMercadorias_Scrolled;
                evitaloopOrdenacao = true;
                evitaDoubleClickToolBar = true;
                


                iniciarCliqueCarrinhoCompras();

                // The completion of this download chains into liselraVan, so the first product
                // listing runs after the structures have been stored.
                listarEstruturasInternas();
                // The keyboard return key goes through returnButtonClicked into the same search
                // path as the search button.
                entryProcurar.ReturnCommand = new Command(() => returnButtonClicked());

            }
            catch (Exception error)
            {
                DisplayAlert("Quarito", "Erro ao Iniciar página"+ error.Message, "OK");

            }

        }
        bool _habilitarInteracoes;
        /// <summary>
        /// Only stores the flag. BtnProcurar_Clicked, TratarCliqueSecao and ImageButton_Clicked
        /// check it and ignore input while a listing is loading; the completion handlers and
        /// preencherView set it back to true.
        /// </summary>
        public void habilitarInteracoes(bool habilitar)
        {
            _habilitarInteracoes = habilitar;
        }
        bool evitaDoubleClick;
        /// <summary>
        /// popAtivado makes opening and closing idempotent: opening while shown or closing while
        /// hidden does nothing. On open the flag is set before the push is awaited, so a second
        /// open that arrives during the push animation is ignored. The method is async void, so
        /// callers continue without waiting.
        /// </summary>
        private async void carregando(Boolean abrir)
        {
            if (!abrir)
            {
                if (popCaregando.popAtivado)
                {
                    await PopupNavigation.Instance.PopAsync(true);
                    popCaregando.popAtivado = false;
                }
            }
            else
            {
                if (!popCaregando.popAtivado)
                {
                    popCaregando.popAtivado = true;
                    await PopupNavigation.Instance.PushAsync(popCaregando, true);
                }
            }
        }
       
        private void iniciarCliqueCarrinhoCompras()
        {


                                                 
                toolBarItem.Clicked +=ToolbarItem_Clicked;
            


        }

        /// <summary>
        /// After the filter popup closes, the view is rebuilt from the local table without a server
        /// query. The overload without arguments resets the sort to ofertas, and preencherView
        /// turns input back on.
        /// </summary>
        private void PopFiltro_onBackCompleted(object sender, EventArgs e)
        {
            stckMercadorias.Children.Clear();
            habilitarInteracoes(false);
            obterRegistroslocal();
           
            
        }

        /// <summary>
        /// Empty text is ignored; consultaCodigoBarra then enforces the minimum length on the
        /// trimmed text.
        /// </summary>
        void returnButtonClicked()
        {
            if (string.IsNullOrEmpty(entryProcurar.Text))
                return;
            consultaCodigoBarra(entryProcurar.Text.Trim());
        }


        /// <summary>
        /// The sort popup reports an int that is cast to the ordenacao enum. It is stored in
        /// valorOrdenacao before rendering so the rebuilt header shows the new choice.
        /// </summary>
        private void PopOrdenar_OnSelectedItem(object sender, int e)
        {
            stckMercadorias.Children.Clear();
            valorOrdenacao= (classesAPP.classMercadorias.ordenacao)e;
            obterRegistroslocal(valorOrdenacao);
        }
        /// <summary>
        /// Runs each time the page is shown, including after the cart modal closes, so the cart
        /// total and the branch labels are reloaded from local storage.
        /// </summary>
        protected override void OnAppearing()
        {
            calculaValorTotalCarrinho();
            listarFiliais();       
        }
        /// <summary>
        /// Lists only the products of the structure chosen in the sections popup. The result
        /// reaches ObjMercadoria_onClassMercadoriasCompleted, which closes the loading popup and
        /// turns input back on.
        /// </summary>
        private void PopSecoes_onSelectedItem(object sender, classEstruturasMercadorias e)
        {
            stckMercadorias.Children.Clear();
       
            evitaLoopSecoes = -1;
            habilitarInteracoes(false);
            carregando(true);
            try
            {
                classesAPP.classMercadorias objMercadoria = new classesAPP.classMercadorias();
                objMercadoria.onClassMercadoriasCompleted -= ObjMercadoria_onClassMercadoriasCompleted;
                objMercadoria.onClassMercadoriasCompleted += ObjMercadoria_onClassMercadoriasCompleted;
                objMercadoria.listarGeral(objFilialSelecionada.filial,e.estrutura,0, string.Empty,false, false);
            }
            catch (Exception)
            {
            }

        }

        private void PopSecoes_onBackGroundClicked(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Starts the structure download. The loading popup and blocked input stay in place through
        /// the chained product listing and end in its completion handler, or in the error branch
        /// below.
        /// </summary>
        void listarEstruturasInternas()
        {
            stckMercadorias.Children.Clear();
            habilitarInteracoes(false);
            carregando(true);
            objEstIntConexaoBanco.onClassEstIntCompleted += ObjEstInt_onClassEstIntCompleted;
            objEstIntConexaoBanco.listarEstruturasInternas();
        }

        private void ObjEstInt_onClassEstIntCompleted(object sender, classesAPP.classEstruturasMercadorias.classEstruturasMercadoriasEventArgs e)
        {

            // On success the update date is recorded and the local table is cleared and refilled,
            // so it holds exactly the downloaded list.
            if (!e.erro)
            {
                classConfig config = new classesAPP.classConfig ();
                config.alterarDataUltimaAtualizacaoEstruturaMercadorias();
                objEstIntConexaoBanco.deletarRegistrosLocal();
                foreach (classesAPP.classEstruturasMercadorias item in e.lstClassEstInt)
                {
                    // The same object serves as the row buffer, so afterwards its estrutura and
                    // descricao hold the last inserted item.
                    objEstIntConexaoBanco.estrutura = item.estrutura;
                    objEstIntConexaoBanco.descricao = item.descricao;
                    objEstIntConexaoBanco.inserirRegistroLocal();
                }
                // Loading and blocked input carry over into liselraVan, whose completion handler
                // releases them.
                liselraVan();
            }
            else
            {
                habilitarInteracoes(true);
                carregando(false);
                DisplayAlert("Quarito", e.messageError, "OK");            
            }

        }
       
        //evita erro scrolL.y acima do limite
        double ultimoYscroll = 0;
        /// <summary>
        /// Collapses the branch, options and search bars when the list scrolls down and restores
        /// them when it scrolls up. The list is translated with them so it stays directly below.
        /// </summary>
        private async void ScrlMercadorias_Scrolled(object sender, ScrolledEventArgs e)
        {
            double scroll = e.ScrollY;
            //evita processamento dobrado
            if(scroll==ultimoYscroll)
            {
                return;
            }
            // ultimoYscroll changes only when an event is processed, so small moves add up. From
            // 100, an event at 105 is ignored, while 112 differs by 12 and is handled.
            if(Math.Abs(scroll-ultimoYscroll)<10)
            {
              
                return;
            }
                
                double heightAdd = this.GridProcurar.Height;
            
            // The header height to hide. For example, GridOpcoes at 60 and GridFilial at 80 give
            // 140, and each bar moves up by 140.
            double limiteAcima = GridOpcoes.Height + GridFilial.Height;
            // With the numbers above and GridProcurar at 50, the list is laid out at Y = 140 + 50
            // + 20 = 210, with a height of stckPrincipal.Height - 50.
            Rectangle detailsRect = new Rectangle(scrlMercadorias.TranslationX, limiteAcima + heightAdd + 20, scrlMercadorias.Width, stckPrincipal.Height - heightAdd );
             
            
            // Equal positions already returned above, so this branch means the position increased.
            if (scroll >= ultimoYscroll)
            {
                await GridFilial.TranslateTo(0, -limiteAcima, 200);
                await GridOpcoes.TranslateTo(0, -limiteAcima, 200);
                await GridProcurar.TranslateTo(0, -limiteAcima, 200);
                await scrlMercadorias.TranslateTo(0, -limiteAcima, 200);
                await scrlMercadorias.LayoutTo(detailsRect,250);
            }
            else
            if (scroll <= ultimoYscroll)
            {
                await GridFilial.TranslateTo(0, 0, 200);
                await GridOpcoes.TranslateTo(0, 0, 200);
                await GridProcurar.TranslateTo(0, 0, 200);
                await scrlMercadorias.TranslateTo(0, 0, 200);
              
            }
            // Set only after the awaited animations finish, so events that arrive during the
            // animation are compared against the previous position.
            ultimoYscroll = scroll;
        }
        /// <summary>
        /// Full product listing for the selected branch. It passes no structure or text, and the
        /// result goes through ObjMercadoria_onClassMercadoriasCompleted1 into the local table.
        /// </summary>
        private void liselraVan()
        {
            stckMercadorias.Children.Clear();
          
            habilitarInteracoes(false);
            carregando(true);
            classesAPP.classMercadorias objMercadoria = new classesAPP.classMercadorias();
            objMercadoria.onClassMercadoriasCompleted -= ObjMercadoria_onClassMercadoriasCompleted1;
            objMercadoria.onClassMercadoriasCompleted += ObjMercadoria_onClassMercadoriasCompleted1;
            // The two trailing flags are true, false here; listarPromocoes passes false, true with
            // the same other arguments.
            objMercadoria.listarGeral(objFilialSelecionada.filial,string.Empty,0, string.Empty, true, false);
        }

        /// <summary>
        /// Same steps as ObjMercadoria_onClassMercadoriasCompleted. With no products the view stays
        /// empty, with no header, because it was cleared before the query. Both outcomes re-enable
        /// input and close the loading popup.
        /// </summary>
        private void ObjMercadoria_onClassMercadoriasCompleted1(object sender, classesAPP.classMercadorias.classMercadoriasEventArgs e)
        {
            if (!e.erro)
            {
                if (e.lstClassMercadoria.Count > 0)
                {

                    inserirLocal(e.lstClassMercadoria);
                }
                else
                {
                    DisplayAlert("Quarito", "Nenhum Produto encontrado!", "OK");


                }
            }
            else
            {

                DisplayAlert("Quarito", e.messageError, "OK");


            }
            habilitarInteracoes(true);
            carregando(false);
        }
       
        /// <summary>
        /// Compares the chosen branch with the saved pedidoComprasFilial. When they match, only
        /// objFilialSelecionada changes and nothing is listed again.
        /// </summary>
        private async void PopAlterar_onFilialSeleted(object sender, classesAPP.classFiliais e)
        {
            objFilialSelecionada = e;
            classesAPP.classConfig obj = new classesAPP.classConfig();
            obj.obter();

                //se usario trocar de filial 
                if(obj.pedidoComprasFilial !=objFilialSelecionada.filial)
                {
                lblFantasia.Text = e.fantasia.Trim();
                lblEndereco.Text = e.endereco.ToLower() + ", " + e.cidade.ToLower() + ", " + e.bairro.ToLower() + ", " + e.UF.ToUpper() ;

                //reseta pesquisa
                entryProcurar.Text = null;
                evitaLoopSecoes = 0;
                // The new branch is saved as the order branch, with or without a cart, so the next
                // change is compared against the branch on screen and a cart is revalidated
                // against it.
                obj.pedidoComprasFilial = objFilialSelecionada.filial;
                obj.inserirPedidoComprasFilial();
                // Re-read after saving so that obj.pedidoComprasFilial below is the stored value
                // passed to the cart query.
                obj.obter();
                //verifica produtos carrinho
                classesAPP.classCarrinhoCompras obj2 = new classesAPP.classCarrinhoCompras();
                if (obj2.existeRegistros())
                {
                    await DisplayAlert("Quarito", "Como já existem itens no carrinho e você alterou a filial, teremos que verificar todos os seus itens.", "OK");
                    stckMercadorias.Children.Clear();
                    habilitarInteracoes(false);
                    classesAPP.classCarrinhoCompras objCarrinho = new classesAPP.classCarrinhoCompras();
                    List<classesAPP.classCarrinhoCompras> lstCarrinho = new List<classesAPP.classCarrinhoCompras>();

                    // Built as a comma-prefixed list: a cart holding products 12 and 34 gives
                    // ",12,34".
                    string codigosProdutos = string.Empty;

                    objCarrinho.listarRegistrosLocal(ref lstCarrinho);
                    foreach (classesAPP.classCarrinhoCompras item in lstCarrinho)
                    {
                        codigosProdutos += "," + item.cd_mercadoria.ToString();
                    }

                    classesAPP.classMercadorias objMercadoria = new classesAPP.classMercadorias();
                    objMercadoria.onClassMercadoriasCompleted += ObjMercadoria_onClassMercadoriasCompleted2;
                    // This path does not open the loading popup; the result is handled by
                    // ObjMercadoria_onClassMercadoriasCompleted2.
                    objMercadoria.listarGeralCarrinho(obj.pedidoComprasFilial, codigosProdutos);
                }
                else
                    liselraVan();
                }
        }

        /// <summary>
        /// Rebuilds the cart from the products the new branch returned. Cart items that the branch
        /// did not return are dropped. Quantities are carried over from the old cart by product
        /// code, and prices are recomputed for the new branch.
        /// </summary>
        private async void ObjMercadoria_onClassMercadoriasCompleted2(object sender, classesAPP.classMercadorias.classMercadoriasEventArgs e)
        {

            classesAPP.classCarrinhoCompras objCarrinho = new classesAPP.classCarrinhoCompras();
            List<classesAPP.classCarrinhoCompras> lstInsert = new List<classesAPP.classCarrinhoCompras>();
            // The old cart is read before it is deleted below, because its quantities are looked
            // up for each returned product.
            objCarrinho.listarRegistrosLocal(ref lstInsert);
            if(!e.erro)
            {
                // The local cart is emptied only once the request succeeded, so a failed request
                // keeps the cart.
                objCarrinho.deleteCarrinhoLocal();
                if(e.lstClassMercadoria.Count>0)
                {
                    foreach (classesAPP.classMercadorias item in e.lstClassMercadoria)
                    {
                        objCarrinho.descricao = item.descricao;                    
                        objCarrinho.cd_mercadoria = item.mercadoria;
                        // Matches the returned product to the old cart line by cd_mercadoria to
                        // carry its quantity over.
                        objCarrinho.quantidade = lstInsert.Find(o => o.cd_mercadoria == item.mercadoria).quantidade;                      
						objCarrinho.imagem = item.foto ;
                        // The line value comes from classModulo.precoFinalMercadoria, given the
                        // returned product and the carried quantity.
                        objCarrinho.valor = classesAPP.classModulo.precoFinalMercadoria(item, objCarrinho.quantidade);
						objCarrinho.UC = item.uc;
                      
                        objCarrinho.cd_regraPrecos = item.cd_regraPrecos;
                        objCarrinho.descricaoRegraPreco = item.descricaoRegraPreco;
                        objCarrinho.quantidadeRegraPreco = item.quantidadeRegraPreco;
                        objCarrinho.precoRegraPreco = item.precoRegraPreco;
                        objCarrinho.quantidade2RegraPreco = item.quantidade2RegraPreco;
                        objCarrinho.preco2RegraPreco = item.preco2RegraPreco;
                        objCarrinho.quantidade3RegraPreco = item.quantidade3RegraPreco;
                        objCarrinho.preco3RegraPreco = item.preco3RegraPreco;
                        objCarrinho.dataInicialRegraPreco = item.dataInicialRegraPreco;
                        objCarrinho.dataFinalRegraPreco = item.dataFinalRegraPreco;
                        objCarrinho.valorRegraPreco = item.valorRegraPreco;
                        objCarrinho.codigoProdutoRegraPreco = item.codigoProdutoRegraPreco;
                        objCarrinho.precoNormal = item.precoNormal;
                        objCarrinho.precoPromocao = item.precoPromocao;
                        objCarrinho.observacao = item.observacaoPedidosCompras;
                        objCarrinho.inserirRegistroLocal();

                    }
                }
                else
                {
                    
                    await DisplayAlert("Quarito", "A mudança da filial fez com que seu carrinho de compras fosse esvaziado. Existem diferenças de produtos entre as filiais!", "OK");
                }  
                
            }
            else
            {
                // On error the loading popup is closed only if it is showing.
                carregando(false);
                await DisplayAlert("Quarito", e.messageError, "OK");
               
            }
            
            // After either outcome the total is recalculated from the local cart and the full
            // listing for the new branch starts.
            calculaValorTotalCarrinho();
            liselraVan();
        }

        /// <summary>
        /// The saved order branch takes priority over classModulo.filialDefault: with a default of
        /// 1 and a saved branch of 3, branch 3 is selected. If no listed branch matches, the
        /// current selection and labels stay as they were.
        /// </summary>
        private void listarFiliais()
        {
            try
            {
                
                
                int filialDefault = classModulo.filialDefault;
                classesAPP.classConfig obj = new classesAPP.classConfig();
               
                if (obj.obter())
                {
                    //se já tiver alterado a filial
                    if (obj.pedidoComprasFilial!=0)
                        filialDefault = obj.pedidoComprasFilial;

                    classesAPP.classFiliais objFilial = new classesAPP.classFiliais();
                    if (!objFilial.listaFiliais(ref _lstFiliais))
                    {
                        DisplayAlert("Quarito", "Erro ao iniciar lista de Filiais: " + objFilial.erro, "OK");
                    }
                    else
                    {
                        
                        foreach (classesAPP.classFiliais item in _lstFiliais)
                        {
                            if (item.filial == filialDefault)
                            {
                                objFilialSelecionada = item;
                                lblFantasia.Text = item.fantasia.Trim();
                                lblEndereco.Text = item.endereco + ", " + item.cidade.ToLower() + ", " + item.bairro.ToLower() + ", " + item.UF.ToUpper();
                            }
                        
                        }
                    }
                   
                   
                }
                else
                {
                    DisplayAlert("Quarito", "Erro ao obter configurações", "OK");
                    
                }

            }
            catch (Exception error)
            {
                DisplayAlert("Quarito", "Erro ao listar Itens!", "OK");
            }
        }

        /// <summary>
        /// Favorites are read locally for the logged-in customer. Their codes are sent in the same
        /// comma-prefixed form as the cart, and the result goes through
        /// ObjMercadoria_onClassMercadoriasCompleted1.
        /// </summary>
        private void listarFavoritos()
        {
            try
            {
             
                stckMercadorias.Children.Clear();
                habilitarInteracoes(false);
                classesAPP.classFavoritos obj = new classesAPP.classFavoritos();
                List<classesAPP.classFavoritos> lstFavoritos = new List<classesAPP.classFavoritos>();
                classesAPP.classConfig objConfig = new classesAPP.classConfig();
                objConfig.obter();
                obj.numeroClienteLogado = objConfig.numeroClienteLogado;
                obj.listarLocal(ref lstFavoritos);
                // With no favorites the method returns before the loading popup opens and releases
                // input itself, since no completion handler will run.
                if (lstFavoritos.Count == 0)
                {
                    DisplayAlert("Quarito", "Você não possui nenhum item marcado como favorito!", "OK");
                    evitaLoopSecoes = -1;
                    habilitarInteracoes(true);
                    return;
                }
                carregando(true);
                string codigosProdutosFavoritos = string.Empty;
               
                foreach (classesAPP.classFavoritos item in lstFavoritos)
                {
                    codigosProdutosFavoritos += "," + item.mercadoria.ToString();
                }
                classesAPP.classMercadorias objMercadoria = new classesAPP.classMercadorias();
                objMercadoria.onClassMercadoriasCompleted -= ObjMercadoria_onClassMercadoriasCompleted1;
                objMercadoria.onClassMercadoriasCompleted += ObjMercadoria_onClassMercadoriasCompleted1;
                objMercadoria.listarGeralCarrinho(objFilialSelecionada.filial, codigosProdutosFavoritos);



               
             }
            catch (Exception error)
            {
                DisplayAlert("Quarito", "Erro ao listar Itens!", "OK");
            }
        }

        /// <summary>
        /// Same query as liselraVan except for the trailing flags; the result goes through the same
        /// completion handler.
        /// </summary>
        private void listarPromocoes()
        {
            try
            {

                stckMercadorias.Children.Clear();
                habilitarInteracoes(false);
               
              
               

                carregando(true);
                classesAPP.classMercadorias objMercadoria = new classesAPP.classMercadorias();
                objMercadoria.onClassMercadoriasCompleted -= ObjMercadoria_onClassMercadoriasCompleted1;
                objMercadoria.onClassMercadoriasCompleted += ObjMercadoria_onClassMercadoriasCompleted1;
                objMercadoria.listarGeral(objFilialSelecionada.filial,string.Empty,0, string.Empty, false,true);




            }
            catch (Exception error)
            {
                DisplayAlert("Quarito", "Erro ao listar Itens!", "OK");
            }
        }
        /// <summary>
        /// existeRegistrosLocais returns whether the check itself worked and sets result through
        /// ref to whether rows exist. The popup opens only when both are true, and the push is not
        /// awaited.
        /// </summary>
        private void mostrarSecoesSupermercado()
        {
            try
            {
                Boolean result = false;
                 
                if (objEstIntConexaoBanco.existeRegistrosLocais(ref result))
                {
                    if (result)
                    {
                        popSecoes.popAtivado = true;
                        popSecoes.iniciarSecoes = true;
                        PopupNavigation.Instance.PushAsync(popSecoes, true);
                    }
                    else
                    {
                        DisplayAlert("Quarito", "Não Existe nenhum registro de estruturas internas", "OK");
                    }
                }
                else
                {
                        DisplayAlert("Quarito", "Erro ao listar estruturas internas da tabela local " , "OK");
                    }

               
            }
            catch (Exception error)
            {
                DisplayAlert("Quarito", "Erro ao listar Itens!", "OK");
            }
        }


        /// <summary>
        /// Checks in priority order: the loading popup blocks back, then the topmost known popup is
        /// closed. With none open, MainPage is replaced by menuPrincipal instead of popping
        /// navigation. Every path returns true, so the default back handling never runs.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {

            try
            {
                if(popCaregando.popAtivado)
                {
                    return true;
                }
                if(popImagem.popAtivado)
                {
                    // The image popup is closed through its own EncerraPopUp rather than PopAsync.
                    popImagem.EncerraPopUp();
                    popImagem.popAtivado = false;
                    return true;
                }
                if (popOrdenar.popAtivado)
                {
                    PopupNavigation.Instance.PopAsync(true);
                    popOrdenar.popAtivado = false;
                    return true;
                }
                if (popFiltro.popAtivado)
                {
                    PopupNavigation.Instance.PopAsync(true);
                    popFiltro.popAtivado = false;
                    return true;
                }
                if (popAlterar.popAtivado)
                {
                    PopupNavigation.Instance.PopAsync(true);
                    popAlterar.popAtivado = false;
                    return true;
                }
               
                if (popSecoes.popAtivado)
                {
                    PopupNavigation.Instance.PopAsync(true);
                    popSecoes.popAtivado = false;
                    // The cart total is recalculated when the sections popup closes.
                    calculaValorTotalCarrinho();
                    return true;
                }

                Application.Current.MainPage = new menuPrincipal(); 

                return true;
            }
            catch (Exception)
            {
                return true;
            }

        }
        /// <summary>
        /// Shared by the branch tap and the cart toolbar button, so while either is running, taps
        /// on both are ignored.
        /// </summary>
        bool evitaDoubleClickToolBar;
        /// <summary>
        /// Opens the branch popup; the choice arrives in PopAlterar_onFilialSeleted.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (!evitaDoubleClickToolBar)
                return;
            evitaDoubleClickToolBar = false;
            try
            {
                popAlterar.popAtivado = true;
                await PopupNavigation.Instance.PushAsync(popAlterar, true);

            }
            catch (Exception error)
            {
                throw new Exception(error.Message);
            }
            evitaDoubleClickToolBar = true;
        }


        /// <summary>
        /// Ignored while a listing is loading or when the search box is empty.
        /// </summary>
        private void BtnProcurar_Clicked(object sender, EventArgs e)
        {
            if (!_habilitarInteracoes)
                return;

            if (string.IsNullOrEmpty(entryProcurar.Text))
                return;
            consultaCodigoBarra(entryProcurar.Text.Trim());
        }
        /// <summary>
        /// Takes either a description or a scanned code. Trimmed text shorter than 3 characters is
        /// rejected: "ab " trims to length 2, shows the alert and clears the box.
        /// </summary>
        void consultaCodigoBarra(string _DescricaoBarra)
        {
            if(_DescricaoBarra.Trim().Length <3)
            {
                DisplayAlert("Quarito", "Digite uma descrição mais detalhada!", "OK");
                entryProcurar.Text = null ;
                return;
            }
            stckMercadorias.Children.Clear();
           
            evitaLoopSecoes = -1;
            // Reset to ofertas so the header matches the order that inserirLocal renders with.
            valorOrdenacao = classesAPP.classMercadorias.ordenacao.ofertas;
            habilitarInteracoes(false);
            carregando(true);
            try
            {
                classesAPP.classMercadorias objMercadoria = new classesAPP.classMercadorias();
                objMercadoria.onClassMercadoriasCompleted -= ObjMercadoria_onClassMercadoriasCompleted;
                objMercadoria.onClassMercadoriasCompleted += ObjMercadoria_onClassMercadoriasCompleted;
                objMercadoria.listarGeral(objFilialSelecionada.filial, string.Empty, 0, _DescricaoBarra, false, false);
            }
            catch (Exception error)
            {
                DisplayAlert("Quarito", "Erro ao listar Itens!", "OK");
                habilitarInteracoes(true);
            }
        }

        /// <summary>
        /// Result handler for searches and section listings. It re-enables input and closes the
        /// loading popup in both the success and error branches.
        /// </summary>
        private void ObjMercadoria_onClassMercadoriasCompleted(object sender, classesAPP.classMercadorias.classMercadoriasEventArgs e)
        {
            if (!e.erro)
            {
                if (e.lstClassMercadoria.Count > 0)
                {

                    inserirLocal(e.lstClassMercadoria);
                }
                else
                {
                    DisplayAlert("Quarito", "Nenhum Produto encontrado!", "OK");


                }
            }
            else
            {
               
                DisplayAlert("Quarito", e.messageError, "OK");


            }
            habilitarInteracoes(true);
            carregando(false);

        }

        /// <summary>
        /// Replaces the local products table with the query result and renders it. It stops at the
        /// first failed insert, renders nothing and restores the search buttons. An empty list only
        /// clears the table.
        /// </summary>
        private void inserirLocal(List<classesAPP.classMercadorias> list)
        {
            try
            {



                classesAPP.classMercadorias obj = new classesAPP.classMercadorias();

                //primeiro delelta tabela local se existir
                if (!obj.deleteRegistrosLocal())
                {
                    DisplayAlert("Quarito", "Erro ao deletar itens da tabela mercadorias", "OK");
                    actMercadorias.IsVisible = false;
                    btnProcurar.IsEnabled = true;
                    btnProcurarScan.IsEnabled = true;
                    return;
                }
                if (list.Count > 0)
                {
                    foreach (classesAPP.classMercadorias item in list)
                    {
                        
                        if (!item.inserirRegistroLocal())
                        {
                            DisplayAlert("Quarito", "Erro ao inserir itens na tabela mercadorias", "OK");
                            actMercadorias.IsVisible = false;
                            btnProcurar.IsEnabled = true;
                            btnProcurarScan.IsEnabled = true;
                            return;
                        }
                    }
                    // The overload without arguments renders sorted by ofertas.
                    obterRegistroslocal();

                }


            }
            catch (Exception error)
            {
                DisplayAlert("Quarito", "Erro ao listar Itens!", "OK");
            }
        }
        /// <summary>
        /// Read by iniciarOrdenacaoFiltros to label the sort control; the listing paths set it to
        /// ofertas before they render.
        /// </summary>
        classesAPP.classMercadorias.ordenacao valorOrdenacao= classesAPP.classMercadorias.ordenacao.secoes;
      
        private void obterRegistroslocal()
        {
            valorOrdenacao = classesAPP.classMercadorias.ordenacao.ofertas;
            obterRegistroslocal(classesAPP.classMercadorias.ordenacao.ofertas);
        }
        /// <summary>
        /// Reads the local table in the given order and hands the list to preencherView. On a read
        /// failure it restores the search buttons and renders nothing.
        /// </summary>
        private void obterRegistroslocal(classesAPP.classMercadorias.ordenacao ordem)
        {
            try
            {



                classesAPP.classMercadorias obj = new classesAPP.classMercadorias();
                List<classesAPP.classMercadorias> lstClassMercadoria = new List<classesAPP.classMercadorias>();
                if (!obj.listarLocal(ref lstClassMercadoria, ordem))
                {
                    DisplayAlert("Quarito", "Erro ao listar tabela de mercadorias", "OK");
                    actMercadorias.IsVisible = false;
                    btnProcurar.IsEnabled = true;
                    btnProcurarScan.IsEnabled = true;
                    return;
                }

                preencherView(lstClassMercadoria);
               


            }
            catch (Exception error)
            {
                DisplayAlert("Quarito", "Erro ao listar Itens!", "OK");
            }
        }


        /// <summary>
        /// Consumes the list from the front, two products per row, so the caller's list is emptied.
        /// With 5 products it builds the header, row, divider, row, divider, then a final row with
        /// a single product.
        /// </summary>
        private async void preencherView(List<classesAPP.classMercadorias> lstClassMercadoria)
        {
          
            // Captured before rows are added, so each row of this render uses the same half width.
            _width = stckMercadorias.Width;
            // The header is added first, so it is child 0 of the stack.
            iniciarOrdenacaoFiltros();
            while (lstClassMercadoria.Count >= 2)
            {
                classesAPP.classMercadorias obj1 = lstClassMercadoria.First();
                lstClassMercadoria.RemoveAt(0);
                classesAPP.classMercadorias obj2 = lstClassMercadoria.First();
                lstClassMercadoria.RemoveAt(0);

                //cria item
                componentes.pedidosComprasItensCombo obj = new componentes.pedidosComprasItensCombo(obj1, obj2, _width / 2);

                obj.onInitShop += ObjCombo_onInitShop; ;
                obj.onCarrinhoChanged += ObjCombo_onCarrinhoChanged;
                obj.onImgSelected += ObjCombo_onImgSelected;

                //add no stack geral
                stckMercadorias.Children.Add(obj);
                //cria divisor
                Xamarin.Forms.BoxView bv = new Xamarin.Forms.BoxView();
                bv.Color = Color.Gray;
                bv.HeightRequest = 1;
                bv.HorizontalOptions = LayoutOptions.FillAndExpand;
                stckMercadorias.Children.Add(bv);

            }
            // An odd count leaves one product, shown alone in a row with a null partner and no
            // divider after it. When the count is even, the last child is a divider and is removed
            // here. When the count is zero, the only child is the sort and filter header added by
            // iniciarOrdenacaoFiltros, and it stays.
            if (lstClassMercadoria.Count == 1)
            {
                componentes.pedidosComprasItensCombo obj = new componentes.pedidosComprasItensCombo(lstClassMercadoria.First(), null, _width / 2);
                obj.onInitShop += ObjCombo_onInitShop; ;
                obj.onCarrinhoChanged += ObjCombo_onCarrinhoChanged;
                obj.onImgSelected += ObjCombo_onImgSelected;
                //add no stack geral
                stckMercadorias.Children.Add(obj);

            }
            else if (stckMercadorias.Children.Count > 1)
            {
                //remove divisor do final
                stckMercadorias.Children.RemoveAt(stckMercadorias.Children.Count - 1);
            }
         
            // The sort popup is closed here, once the re-sorted rows exist, rather than in the
            // selection handler.
            if (popOrdenar.popAtivado)
            {
                await PopupNavigation.Instance.PopAsync(true);
                popOrdenar.popAtivado = false;
            
            }

            habilitarInteracoes(true);

        }
        /// <summary>
        /// listar filtros aplicados
        /// </summary>
        void iniciarOrdenacaoFiltros()
        {
            try
            {
                
                classesAPP.classFiltrosAPP objFiltro = new classesAPP.classFiltrosAPP();
                // Populates lstTiposFiltrosAPP, whose count decides below whether the filter
                // button is shown.
                objFiltro.listarTiposFiltros();
               
                StackLayout stckOrdenacao = new StackLayout();
                stckOrdenacao.Orientation = StackOrientation.Horizontal;
                stckOrdenacao.HorizontalOptions = LayoutOptions.FillAndExpand;
                stckOrdenacao.Spacing = 10.0;
                StackLayout stckFiltros = new StackLayout();

                stckFiltros.Orientation = StackOrientation.Horizontal;
                stckFiltros.HorizontalOptions = LayoutOptions.FillAndExpand;
               
            
             
                TapGestureRecognizer tap = new TapGestureRecognizer();
                tap.Tapped += Tap_Tapped;
                stckOrdenacao.GestureRecognizers.Add(tap);
                stckOrdenacao.Margin = new Thickness() { Top = 0, Left = 0, Bottom = 0 };


                imgOrder = new Image();
                imgOrder.Source = "orderby.png";
                imgOrder.HeightRequest = 30;
                imgOrder.WidthRequest = 30;
                imgOrder.HorizontalOptions = LayoutOptions.Start;
                lblOrdenacao = new Label();
                lblOrdenacao.TextColor = Color.FromHex("#000");
                lblOrdenacao.FontAttributes = FontAttributes.Bold;
                lblOrdenacao.FontSize = 16;
                //Inicia ordenacaoLabel Valor
                if (valorOrdenacao == classesAPP.classMercadorias.ordenacao.descricao)
                {
                    lblOrdenacao.Text = "A - Z";
                }
                else
                    if (valorOrdenacao == classesAPP.classMercadorias.ordenacao.menorPreco)
                {
                    lblOrdenacao.Text = "Menor Preço";
                }
                else
                    if (valorOrdenacao == classesAPP.classMercadorias.ordenacao.maiorPreco)
                {
                    lblOrdenacao.Text = "Maior  Preço";
                }
                else if (valorOrdenacao == classesAPP.classMercadorias.ordenacao.ofertas)
                {
                    lblOrdenacao.Text = "Ofertas especiais";
                }
                else if (valorOrdenacao == classesAPP.classMercadorias.ordenacao.secoes)
                {
                    lblOrdenacao.Text = "Seções";
                }

                lblOrdenacao.FontSize = 15;
                lblOrdenacao.VerticalOptions = LayoutOptions.Center;
                lblOrdenacao.HorizontalOptions = LayoutOptions.StartAndExpand ;

                stckOrdenacao.Children.Add(imgOrder);
                stckOrdenacao.Children.Add(lblOrdenacao);
                stckFiltros.Children.Add(stckOrdenacao);
                // The filter button appears only when at least one filter type exists and
                // evitaLoopSecoes is not 3.
                if (objFiltro.lstTiposFiltrosAPP.Count != 0 && evitaLoopSecoes!=3)
                {

                    StackLayout stackLayoutButton = new StackLayout();
                    stackLayoutButton.Orientation = StackOrientation.Horizontal;
                    stackLayoutButton.HorizontalOptions = LayoutOptions.FillAndExpand;
                    stackLayoutButton.Spacing = 10.0;
                    TapGestureRecognizer tap2 = new TapGestureRecognizer();
                    tap2.Tapped += Tap2_Tapped;
                    stackLayoutButton.GestureRecognizers.Add(tap2);
                    stackLayoutButton.Margin = new Thickness() { Top = 0, Left = 0, Bottom = 0 };


                    Image imgAdicionarFiltro = new Image();
                    imgAdicionarFiltro.Source = "filtro.png";
                    imgAdicionarFiltro.HeightRequest = 20;
                    imgAdicionarFiltro.WidthRequest = 20;
                    imgAdicionarFiltro.HorizontalOptions = LayoutOptions.EndAndExpand;
                    Label lblNomeFiltro = new Label();
                    lblNomeFiltro.Text = "Filtros";
                    lblNomeFiltro.FontSize = 15;
                    lblNomeFiltro.VerticalOptions = LayoutOptions.Center;
                    
                    lblNomeFiltro.HorizontalOptions = LayoutOptions.End;

                    // The image is added before the label because Tap2_Tapped reads the label as
                    // Children[1].
                    stackLayoutButton.Children.Add(imgAdicionarFiltro);
                    stackLayoutButton.Children.Add(lblNomeFiltro);
                    stckFiltros.Children.Add(stackLayoutButton);
                }

                //inicializacaoFiltros
                stckMercadorias.Children.Add(stckFiltros);


            }
            catch (Exception error)
            {
                DisplayAlert("Quarito", "Erro ao listar Itens!", "OK");
            }
        }

        /// <summary>
        /// Animates the Filtros label of the tapped button and opens the filter popup; closing it
        /// triggers PopFiltro_onBackCompleted.
        /// </summary>
        private async void Tap2_Tapped(object sender, EventArgs e)
        {
            StackLayout obj = (StackLayout)sender;
            Label lblNomeFiltro = (Label)obj.Children[1];
            await lblNomeFiltro.ScaleTo(1.1, 200);
            popFiltro.popAtivado = true;
            await PopupNavigation.Instance.PushAsync(popFiltro, true);
            await lblNomeFiltro.ScaleTo(1, 100);
        }

        /// <summary>
        /// evitaloopOrdenacao blocks repeat taps until the popup push completes. The chosen order
        /// arrives in PopOrdenar_OnSelectedItem.
        /// </summary>
        private async void Tap_Tapped(object sender, EventArgs e)
        {
            if (!evitaloopOrdenacao)
                return;
            evitaloopOrdenacao = false;
            await this.lblOrdenacao.ScaleTo(1.1, 200);
            await this.lblOrdenacao.ScaleTo(1, 100);
            popOrdenar.popAtivado = true;
            await PopupNavigation.Instance.PushAsync(popOrdenar, true);
            evitaloopOrdenacao = true;
        }

        /// <summary>
        /// Hands the product to the image popup and copies its order note back. The push is not
        /// awaited, so the copy runs as soon as the push starts.
        /// </summary>
        private void ObjCombo_onImgSelected(object sender, classesAPP.classMercadorias e)
        {
            popImagem.objMercadoria = e;
          

            PopupNavigation.Instance.PushAsync(popImagem, true);
          
            e.observacaoPedidosCompras = popImagem.objMercadoria.observacaoPedidosCompras;
        }

        private void ObjCombo_onCarrinhoChanged(object sender, EventArgs e)
        {
            calculaValorTotalCarrinho();

        }

        /// <summary>
        /// Sums quantity times value over the local cart and formats it with pt-BR rules. Items of
        /// 2 × 3.50 and 1 × 10 give "Carrinho - R$ 17,00", and 1234.5 shows as "1.234,50".
        /// </summary>
        private void calculaValorTotalCarrinho()
        {
            try
            {
                
                List<classesAPP.classCarrinhoCompras> lst = new List<classesAPP.classCarrinhoCompras>();
                classesAPP.classCarrinhoCompras obj = new classesAPP.classCarrinhoCompras();
                obj.listarRegistrosLocal(ref lst);
               
                decimal tot = 0;
                foreach (classesAPP.classCarrinhoCompras item in lst)
                {
                    tot = tot + (item.quantidade * item.valor);
                }
                lblValorCarrinho.Text = "Carrinho - R$ " + tot.ToString("N2", CultureInfo.CreateSpecificCulture("pt-BR").NumberFormat);
                
                this.toolBarItem.IconImageSource = "pedidosComprasIconToolBar.png";

            }
            catch (Exception error)
            {
                DisplayAlert("Quarito", "Erro ao listar Itens!", "OK");
            }

        }

        /// <summary>
        /// Pins the branch for the order only when none is saved (0), so a later branch change is
        /// compared against it.
        /// </summary>
        private void ObjCombo_onInitShop(object sender, EventArgs e)
        {
            //salva filial usada para iniciar pedido de compras
            classesAPP.classConfig objConfig = new classesAPP.classConfig();
            objConfig.obter();
            if (objConfig.pedidoComprasFilial == 0)
            {
                objConfig.pedidoComprasFilial = objFilialSelecionada.filial;
                objConfig.inserirPedidoComprasFilial();
            }
        }
        bool evitaloopOrdenacao;
        /// <summary>
        /// Opens the cart modal only when the local cart has rows. The search box is cleared after
        /// the modal push completes.
        /// </summary>
        private async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            if (!evitaDoubleClickToolBar)
                return;
            evitaDoubleClickToolBar = false;
            classesAPP.classCarrinhoCompras obj = new classesAPP.classCarrinhoCompras();
            _width = stckMercadorias.Width;
            if (obj.existeRegistros())
            {

                popAlterar.popAtivado = true;

                pedidosComprasAppCarrinhoView objCarrinhoView = new pedidosComprasAppCarrinhoView();
                objCarrinhoView.onBackToPageCompleted += ObjCarrinhoView_onBackToPageCompleted;
                objCarrinhoView.onCheckOutCompleted += ObjCarrinhoView_onCheckOutCompleted;
                await Navigation.PushModalAsync(objCarrinhoView);
                entryProcurar.Text = null;
                evitaLoopSecoes = 0;
                  
            }
            else
            { 
                await DisplayAlert("Quarito", "Não existem itens no carrinho!", "OK");
            }
            evitaDoubleClickToolBar = true;
        }

        /// <summary>
        /// Returning from the cart resets the search and lists the full branch catalogue again.
        /// </summary>
        private void ObjCarrinhoView_onBackToPageCompleted(object sender, EventArgs e)
        {
            evitaLoopSecoes = 0;
            liselraVan();
            entryProcurar.Text = null;
        }

        /// <summary>
        /// Neither call is awaited, so the cart modal pop and the checkout push are issued back to
        /// back.
        /// </summary>
        private void ObjCarrinhoView_onCheckOutCompleted(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
            pedidosComprasAppCheckOutView objCheckOut = new pedidosComprasAppCheckOutView();
            Navigation.PushModalAsync(objCheckOut);
        }

        /// <summary>
        /// Highlights the tapped section frame and dims the others, then dispatches on the tap
        /// parameter: a parameter of "3" becomes 3 and lists promotions.
        /// </summary>
        private async void TapMudarSecao(object sender, EventArgs e)
        {
            
            Frame frame = (Frame) sender;
            
            await frame.ScaleTo(1.2, 100);
            await frame.ScaleTo(1, 100);
            int tipo = Convert.ToInt32(((TappedEventArgs)e).Parameter);
            frame.Opacity = 1;
         
            frame.BackgroundColor = Color.FromHex("#22653E");
            // Each child of GridSecoes is cast to Frame. Frames that share the tapped frame's
            // ClassId keep their current colors.
            foreach (var item in GridSecoes.Children)
            {
                Frame frmAll = (Frame)item;
                if(frame.ClassId!=frmAll.ClassId)
                { 
                    frmAll.BackgroundColor = Color.FromHex("#87B891");
                    frmAll.Opacity = 1;
                }

            }
            TratarCliqueSecao(tipo);
        }

        /// <summary>
        /// Ignored while a listing is loading. Otherwise it clears the search, resets the sort and
        /// unmarks filters, then runs 1 = full listing, 2 = sections popup, 3 = promotions, 4 =
        /// favorites. Other values only do the reset.
        /// </summary>
        void TratarCliqueSecao(int tipo)
        {
            if (!_habilitarInteracoes)
                return;
            entryProcurar.Text = null;
            valorOrdenacao = classesAPP.classMercadorias.ordenacao.ofertas;
            classesAPP.classFiltrosAPP objFiltros = new classesAPP.classFiltrosAPP();
            objFiltros.desmarcarMercadoriasFiltros();
            if (tipo == 1)
            {
                liselraVan();
            }
        
            if (tipo == 2)
            {
            
                mostrarSecoesSupermercado();
            }
            if (tipo == 3)
            {
             
                listarPromocoes();
            }
            if (tipo == 4)
            {
             
                listarFavoritos();
            }

        }

        /// <summary>
        /// Checks camera permission, asks for it if it is missing, then scans and runs the scanned
        /// code through the same search as typed text.
        /// </summary>
        private async void ImageButton_Clicked(object sender, EventArgs e)
        {
            if (!_habilitarInteracoes)
                return;
                try
            {
                var status = await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
                if (status != PermissionStatus.Granted)
                {
                    var result = await Plugin.Permissions.CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Camera });
                    // The request returns a status per permission; only the camera entry decides
                    // whether to scan.
                    status = result[Permission.Camera];
                }
                if (status == PermissionStatus.Granted)
                {
                    ZXing.Mobile.MobileBarcodeScanner scanner = new ZXing.Mobile.MobileBarcodeScanner();
                    scanner.BottomText = "Aguarde, o código será escaneado automaticamente";
                    scanner.TopText = "Posicione o celular aproximadamente 15cm do código de barras";
                    var result = await scanner.Scan();

                    // A null result means no code was read, and nothing happens.
                    if (result != null)
                    {
                        entryProcurar.Text = result.ToString().Trim();
                        consultaCodigoBarra(entryProcurar.Text.Trim());
                    }

                }
                else
                {


                    await DisplayAlert("Quarito", "Permissão de Uso de mídia Negada. Vá em configurações > aplicativos, selecione este app e habilite todas as permissões", "OK");


                }
               
            }
            catch (Exception error)
            {
                await DisplayAlert("Quarito", error.Message, "OK");
            }

        }
    }
}
