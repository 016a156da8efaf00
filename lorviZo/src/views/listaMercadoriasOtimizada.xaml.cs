/*
 * Shows the items of one shopping list as a stack of row controls, using a local table as the copy
 * that the screen is drawn from. Loading follows one path: listar fetches the list's items from
 * the server, the completion handler empties the local table, writes every item into it, and
 * obterMercadoriasLocal redraws the stack from the local rows. Adding, updating, marking as bought
 * and deleting each start a server call on a classListaMercadorias object. Its completion handler
 * then changes the matching local row, usually redraws, and re-enables row clicks that were
 * disabled while the call was pending. A single popup instance and the popAtivado flag are shared
 * with the back-button handler.
 */
using classesAPP;
using lorviZo.componentes;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class listaMercadoriasOtimizada : ContentPage
    {

        /// <summary>
        /// Last item list received from the server; it is written into the local table but the
        /// screen is drawn from the local rows.
        /// </summary>
        private List<classesAPP.classListaMercadorias> _lstMercadorias;
        private classesAPP.classListaCompras _objListaCompras;
        /// <summary>
        /// One popup instance is created with the page and reused on every toolbar click, so its
        /// handlers are subscribed only once in the constructor.
        /// </summary>
        private popUpNovaMercadoria pop = new popUpNovaMercadoria();
        /// <summary>
        /// Gate read by inserirItens: rows are drawn only while it is true, and it is reset to
        /// false after each draw.
        /// </summary>
        bool primeiraCarga;
        public listaMercadoriasOtimizada(classesAPP.classListaCompras objListaCompras)
        {
            InitializeComponent();            

            Title = objListaCompras.titulo;
            _objListaCompras = objListaCompras;
            pop._objListaCompras = _objListaCompras;
            primeiraCarga = true;
            pop.onpopUpNovaMercadoriaCompleted += Pop_onpopUpNovaMercadoriaCompleted; ;
            pop.onpopUpNovaMercadoriaProcurarSupermercado += Pop_onpopUpNovaMercadoriaProcurarSupermercado;
            // Runs after InitializeComponent because obterMercadorias immediately toggles actItens
            // and scrollItens.
            obterMercadorias();
            
        }
        private void inicializarRefresh()
        {
            // Down-swipe on the scroll view with a high threshold, so only a long drag triggers a
            // reload from the server.
            var gest = new SwipeGestureRecognizer();                 
            gest.Direction = SwipeDirection.Down;
            gest.Threshold = 1000;
            gest.Swiped += Gest_Swiped;

            scrollItens.GestureRecognizers.Add(gest);
        }

        private void Gest_Swiped(object sender, SwipedEventArgs e)
        {
            actItens.IsVisible = true;
            classesAPP.classListaMercadorias objlistaMercadorias = new classesAPP.classListaMercadorias();
            // Reuses the initial-load handler, so a swipe also empties and refills the local table
            // before redrawing.
            objlistaMercadorias.onClassListaMercadoriasCompleted += ObjlistaMercadorias_onClassListaMercadoriasCompleted;
            objlistaMercadorias.listar(_objListaCompras.ID);
        }

        private void Pop_onpopUpNovaMercadoriaProcurarSupermercado(object sender, EventArgs e)
        {
            // The search page is limited to the list's filial, and its selection event is handled
            // by ObjprocuraItem_onItemSelecionado.
            procurarItemView procuraItem = new procurarItemView(_objListaCompras.filial);
            procuraItem.onItemSelecionado += ObjprocuraItem_onItemSelecionado;
            Navigation.PushAsync(procuraItem);
        }

        private void ObjprocuraItem_onItemSelecionado(object sender, classesAPP.classMercadorias e)
        {
            actItens.IsVisible = true;
            scrollItens.IsVisible = false;

            NumberFormatInfo formatoBr = new CultureInfo("pt-BR").NumberFormat;
            classesAPP.classListaMercadorias novaMercadoria = new classesAPP.classListaMercadorias();
            novaMercadoria.descricao = e.descricao.Trim();
            novaMercadoria.UC = e.uc;
            novaMercadoria.quantidade = decimal.Parse("0", formatoBr);

            // Price precedence: precoFidelidade wins when non-zero, otherwise precoPromocao when
            // non-zero, otherwise precoNormal. The third check runs last and overrides the others.
            if (e.precoPromocao == decimal.Zero && e.precoFidelidade == decimal.Zero)
            {
                // The decimal is turned into text, "." is replaced by ",", and the text is parsed
                // with pt-BR rules, so text such as "4.99" becomes "4,99" and parses back to 4.99.
                string precoNormal = e.precoNormal.ToString().Replace(".", ",");
                novaMercadoria.valor = decimal.Parse(precoNormal, new CultureInfo("pt-BR").NumberFormat);
            }
            if (e.precoPromocao != decimal.Zero && e.precoFidelidade == decimal.Zero)
            {
                string precoPromocao = e.precoPromocao.ToString().Replace(".", ",");
                novaMercadoria.valor = decimal.Parse(precoPromocao, new CultureInfo("pt-BR").NumberFormat);
            }
            if (e.precoFidelidade != decimal.Zero)
            {
                string precoFidelidade = e.precoFidelidade.ToString().Replace(".", ",");
                novaMercadoria.valor = decimal.Parse(precoFidelidade, new CultureInfo("pt-BR").NumberFormat);
            }

            novaMercadoria.filial = _objListaCompras.filial;
            // The new row starts with ID 0, quantity 0 and an empty observation, tied to this list
            // through cd_listaCompras.
            novaMercadoria.ID = 0;
            novaMercadoria.cd_mercadoria = e.mercadoria;
            novaMercadoria.observacao = string.Empty;
            novaMercadoria.cd_listaCompras = _objListaCompras.ID;
            novaMercadoria.onClassListaMercadoriasCompleted += ObjListaMercadoria_onClassListaMercadoriasCompleted;
            novaMercadoria.inserirAlterar();
        }

        private void ObjListaMercadoria_onClassListaMercadoriasCompleted(object sender, classesAPP.classListaMercadorias.classListaMercadoriasEventArgs e)
        {
            // On failure the spinner is hidden and the list is shown again, because
            // ObjprocuraItem_onItemSelecionado hid the list before the call.
            if (e.erro)
            {
                actItens.IsVisible = false;
                scrollItens.IsVisible = true;
                DisplayAlert("Quarito", e.messageError, "OK");
                return;
            }

            // The first returned element is taken as the saved row. Its photo is dropped before it
            // is copied into the local table, and the page is then redrawn from local data.
            classesAPP.classListaMercadorias mercadoriaInserida = e.lstListaMercadorias.First();
            mercadoriaInserida.foto = null;
            mercadoriaInserida.inserirRegistroLocal();
            obterMercadoriasLocal();
            DisplayAlert("Quarito", "Item adicionado!", "OK");
        }

        void criarTabelaLocal()
        {
            classesAPP.classListaMercadorias objlistaMercadorias = new classesAPP.classListaMercadorias();
            // Local rows are deleted right after the table call, so the later insert leaves only
            // the latest server items in the table.
            objlistaMercadorias.criarTabela();
            objlistaMercadorias.deletarRegistroslocais();            
        }

        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {

            // Set before the push so OnBackButtonPressed closes the popup instead of leaving the
            // page.
            pop.popAtivado = true;                
            PopupNavigation.Instance.PushAsync(pop);
            
        }
        private void Pop_onpopUpNovaMercadoriaCompleted(object sender, bool e)
        {            
            // The popup reports completion without a list, so the page redraws from the local
            // table.
            obterMercadoriasLocal();
        }

        void obterMercadoriasLocal()
        {
            // Reopens the gate in inserirItens; without this line, every redraw after the first
            // would only clear the stack.
            primeiraCarga = true;
            classesAPP.classListaMercadorias objlistaMercadorias = new classesAPP.classListaMercadorias();
            inserirItens(objlistaMercadorias.listarRegistroslocais());
        }
		public void obterMercadorias()
		{
            actItens.IsVisible = true;
            scrollItens.IsVisible = false;
            classesAPP.classListaMercadorias objlistaMercadorias = new classesAPP.classListaMercadorias();

            // Completion is asynchronous; the handler below hides the spinner and fills the local
            // table.
            objlistaMercadorias.onClassListaMercadoriasCompleted += ObjlistaMercadorias_onClassListaMercadoriasCompleted;
            objlistaMercadorias.listar(_objListaCompras.ID);
        }

        void inserirItens(List<classesAPP.classListaMercadorias> _lstListaMercadorias)
        {
            // flag holds the previous item's comprado value and flag2 holds the current one.
            // flagMarginTop is true only for the first item.
            bool flag = false;
            bool flag2 = false;
            bool flagMarginTop = true;
            
            actItens.IsVisible = false;
            scrollItens.IsVisible = true;
            // The stack is always cleared, even when the list is null or the gate is closed, which
            // leaves the page empty in those cases.
            stckItens.Children.Clear();
            if (_lstListaMercadorias != null && primeiraCarga)
            {
                
                // Drawing re-enables clicks that were disabled while a server action was pending.
                permitirInteracao(true);
                foreach (classesAPP.classListaMercadorias item in _lstListaMercadorias)                
                {
                    
                    flag = flag2;
                    flag2 = item.comprado;                    
                    listaMercadorasOtimizadaItens _listaItemNormal = new listaMercadorasOtimizadaItens(item);                 
                    
                    _listaItemNormal.onClassListaMercadoriasCompleted += ObjListaMercadoriaOtimizadaItem_onClassListaMercadoriasCompletedAsync;
                    _listaItemNormal.OnClassListaMercadoriasUpdateCompleted += ObjListaMercadoriaOtimizadaItem_OnClassListaMercadoriasUpdateCompleted;
                    _listaItemNormal.onClassListaMercadoriasSetarCompradoCompleted += ObjListaMercadoriaOtimizadaItem_onClassListaMercadoriasSetarCompradoCompleted;


                    // A separator line and an "Itens Comprados" label go before an item whose
                    // comprado is true when the previous item's comprado is false, never before
                    // the first item. For example, comprado values false, false, true, true put
                    // the header before the third item. For true, true no header is added. The
                    // header comes wherever such a change occurs, so it depends on the local rows'
                    // order.
                    if (_lstListaMercadorias.Count > 1 && !flag && flag2 && !flagMarginTop)
                    {
                        BoxView boxView2 = new BoxView();
                        boxView2.Color = Color.Gray;
                        boxView2.Margin = new Thickness(10.0, 10.0, 10.0, 10.0);
                        boxView2.HeightRequest = 1.0;
                        stckItens.Children.Add(boxView2);
                        Label label3 = new Label();
                        label3.Text = "Itens Comprados";
                        label3.HorizontalTextAlignment = TextAlignment.Center;
                        label3.HorizontalOptions = LayoutOptions.CenterAndExpand;
                        label3.Margin = new Thickness(0.0, 2.0, 0.0, 0.0);
                        stckItens.Children.Add(label3);
                    }

                    stckItens.Children.Add(_listaItemNormal);
                    flagMarginTop = false;
                }
                primeiraCarga = false;
            }
        }

        void organizarLista(ref List<classesAPP.classListaMercadorias> _lstListaMercadorias)
        {
            // A new list ordered by ID, highest first, is assigned back through ref, so the
            // caller's variable now points to that list.
            _lstListaMercadorias = _lstListaMercadorias.OrderByDescending((classesAPP.classListaMercadorias o) => o.ID).ToList();
        }

        void inserirItensLocal(List<classesAPP.classListaMercadorias> lstListaMercadorias)
        {
            if (lstListaMercadorias != null)
            {
                foreach (classesAPP.classListaMercadorias item in lstListaMercadorias)
                {
                    // The photo is cleared before each local insert, as in the other local writes
                    // on this page.
                    item.foto = null;
                    item.inserirRegistroLocal();
                }
            }
        }

        private void ObjListaMercadoriaOtimizadaItem_onClassListaMercadoriasSetarCompradoCompleted(object sender, classesAPP.classListaMercadorias e)
        {
            // The handler is removed before it is added, so repeated taps on the same object leave
            // exactly one subscription and the completion runs once.
            e.onClassListaMercadoriasCompleted -= E_onClassListaMercadoriasCompleted2;
            e.onClassListaMercadoriasCompleted += E_onClassListaMercadoriasCompleted2;
            e.setarComprado();
            // Row clicks stay disabled until the completion handler redraws the rows or re-enables
            // them after an error.
            permitirInteracao(false);
        }

        private void E_onClassListaMercadoriasCompleted2(object sender, classesAPP.classListaMercadorias.classListaMercadoriasEventArgs e)
        {
            if (!e.erro)
            {
                // The success path updates the local row and redraws, and redrawing re-enables
                // clicks. The error path re-enables clicks directly.
                e.objListaMercadoriasProprio.updateRegistroLocal();
                obterMercadoriasLocal();
            }
            else
            {
                DisplayAlert("Quarito", "Erro: " + e.messageError, "OK");
                permitirInteracao(true);
            }
        }

        private void ObjListaMercadoriaOtimizadaItem_OnClassListaMercadoriasUpdateCompleted(object sender, listaMercadorasOtimizadaItens.listaMercadorasOtimizadaItensUpdate e)
        {
            // UpdateValido comes from the row control; only valid edits reach the server.
            if (e.UpdateValido)
            {
                // The handler is removed and added again to keep one subscription per object.
                e.objListaMercadoria.onClassListaMercadoriasCompleted -= E_onClassListaMercadoriasCompleted1;
                e.objListaMercadoria.onClassListaMercadoriasCompleted += E_onClassListaMercadoriasCompleted1;
                e.objListaMercadoria.inserirAlterar();
            }
            else
            {
                DisplayAlert("Quarito", "Erro: " + e.messageError, "OK");
            }
        }

        private void E_onClassListaMercadoriasCompleted1(object sender, classesAPP.classListaMercadorias.classListaMercadoriasEventArgs e)
        {
            if (!e.erro)
            {
                // Only the local row is updated here, with no redraw, so the row control keeps
                // showing what the user edited.
                e.objListaMercadoriasProprio.updateRegistroLocal();

            }
            else
            {
                DisplayAlert("Quarito", "Erro: " + e.messageError, "OK");
            }
        }

        private void ObjlistaMercadorias_onClassListaMercadoriasCompleted(object sender, classesAPP.classListaMercadorias.classListaMercadoriasEventArgs e)
        {
            
            // The spinner is hidden on both success and error.
            actItens.IsVisible = false;
            scrollItens.IsVisible = true;
            if (!e.erro)
            {
                _lstMercadorias = e.lstListaMercadorias;
                // The order matters: the table is emptied, then refilled from the server result,
                // then the page is drawn from it.
                criarTabelaLocal();
                inserirItensLocal(_lstMercadorias);
                obterMercadoriasLocal();
            }
            else
            {
                DisplayAlert("Quarito", "Erro: " + e.messageError, "OK");
            }
        }

        private async void ObjListaMercadoriaOtimizadaItem_onClassListaMercadoriasCompletedAsync(object sender, classesAPP.classListaMercadorias e)
        {
            // sender is cast to listaMercadorasOtimizadaItens, so this handler expects to be
            // raised only by those row controls.
            listaMercadorasOtimizadaItens objListaMercadoriasitem = (listaMercadorasOtimizadaItens)sender;

            // The delete runs only if the user picks "Deletar"; on "Cancelar" nothing changes.
            if (await DisplayAlert("Quarito", "Deseja mesmo deletar o item " + e.descricao.Trim() + " ?", "Deletar", "Cancelar"))
            {
                e.onClassListaMercadoriasCompleted -= E_onClassListaMercadoriasCompleted;
                e.onClassListaMercadoriasCompleted += E_onClassListaMercadoriasCompleted;
                e.excluir();
                permitirInteracao(false);
                
            }
        }

        void permitirInteracao(bool permitir)
        {
            // The stack also holds separator lines and labels, so only item row controls get the
            // flag.
            foreach(Xamarin.Forms.View item in stckItens.Children)
            {
                if (item is listaMercadorasOtimizadaItens)
                {
                    ((listaMercadorasOtimizadaItens)item).permitirClique = permitir;
                }
            }
        }

        private void E_onClassListaMercadoriasCompleted(object sender, classesAPP.classListaMercadorias.classListaMercadoriasEventArgs e)
        {
            actItens.IsVisible = false;
            scrollItens.IsVisible = true;
            
            if (!e.erro)
            {
                ((classesAPP.classListaMercadorias)sender).excluirLocal();
                obterMercadoriasLocal();
            }
            else
            {
                DisplayAlert("Quarito", e.messageError, "OK");
                // On failure clicks are re-enabled here, because no redraw happens to do it.
                permitirInteracao(true);
            }
        }
        /// <summary>
        /// Always returns true, so the platform's default back handling never runs. The page pops
        /// itself, or closes the open popup first. An exception is also swallowed with true.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            try
            {
                if (pop.popAtivado)
                {
                    PopupNavigation.Instance.PopAsync();
                    pop.popAtivado = false;
                    return true;
                }
                else
                {
                    this.Navigation.PopAsync();
                    return true;
                }
               
            }
            catch (Exception)
            {
                return true;
            }
        }
    }
}
