/*
 * Shows the items of one shopping list in two bound collections: items not yet bought and items
 * already bought. Loading starts with listar on a separate item object. Its completion handler
 * resets the local table, stores the returned items there, and rebuilds both collections from the
 * local records. Saves, deletions and status toggles each subscribe to the item's completion
 * event; on success the handler updates the local record, refills the collections and reapplies
 * the text filter. The _duploClick flag makes tap handlers return early while one of them is still
 * running.
 */
using classesAPP;
using lorviZo.componentes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListaComprasMercadoriaView : ContentPage
    {
        /// <summary>
        /// The list whose items are shown; its ID scopes both the remote listing and every
        /// local-record query.
        /// </summary>
        classListaCompras _objListaCompras;
        /// <summary>
        /// Replaced in the constructor, on add, on popup completion and on save completion, so
        /// local-table calls go through whichever instance it holds at that moment.
        /// </summary>
        classListaMercadorias _objListaMercadorias;
        popUpListaComprasMercadoria popUpAddMercadoria;

        /// <summary>
        /// Bound to the list views whenever no filter is active, and cleared and refilled as a
        /// whole by PreencherListaComprasMercadorias instead of being patched item by item.
        /// </summary>
        public ObservableCollection<classListaMercadorias> _listaMercadorias { get; private set; }
        public ObservableCollection<classListaMercadorias> _listaMercadoriasComprados { get; private set; }

        /// <summary>
        /// Set at the start of a tap handler and cleared before it returns or before an async
        /// server call is started.
        /// </summary>
        bool _duploClick;

        public ListaComprasMercadoriaView(classListaCompras classListaCompras)
        {
            InitializeComponent();
            // Binding to the page itself lets the XAML reach the public collection properties.
            this.BindingContext = this;

            _objListaCompras = classListaCompras;

            this.Title = _objListaCompras.titulo;

            _objListaMercadorias = new classListaMercadorias();

            // InserirListaLocal uses this cd_listaCompras to delete the local records of this list
            // before reinserting them.
            _objListaMercadorias.cd_listaCompras = _objListaCompras.ID;

            // The collections must exist before the load completes, because the completion handler
            // binds them to the list views.
            IniciarPropriedades();

            obterMercadorias();
        }

        private void PopUpAddMercadoria_onPopUpListaMercadoriaCompleted(object sender, classListaMercadorias e)
        {
            _objListaMercadorias = e;
            // The handler is attached before inserirAlterar so that the save result is always
            // received.
            _objListaMercadorias.onClassListaMercadoriasCompleted += ObjListaMercadoria_onClassListaMercadoriasCompleted;
            _objListaMercadorias.inserirAlterar();
        }

        private void ObjListaMercadoria_onClassListaMercadoriasCompleted(object sender, classListaMercadorias.classListaMercadoriasEventArgs e)
        {
            if (e.erro)
            {
                DisplayAlert("Quarito", e.messageError, "OK");
                return;
            }

            // The first returned element is treated as the saved item and becomes the new handle
            // for local-table calls.
            _objListaMercadorias = e.lstListaMercadorias[0];

            //INSERIR o item na lista

            if (_objListaMercadorias.ObterPorId(_objListaMercadorias.ID) == null)
            {
                // If no local record has this ID, the item is new and is inserted; otherwise the
                // existing local row is updated.
                _objListaMercadorias.inserirRegistroLocal();
            }
            else
            {
                _objListaMercadorias.updateRegistroLocal();
            }


            PreencherListaComprasMercadorias();

            DisplayAlert("Quarito", "Item Adicionado/Alterado!", "OK");

            // A refill clears the collections, but an active filter keeps showing its old lists,
            // so the filter is rebuilt from the refreshed data.
            FiltrarLista();
        }


        void IniciarPropriedades()
        {
            _listaMercadorias = new ObservableCollection<classListaMercadorias>();
            _listaMercadoriasComprados = new ObservableCollection<classListaMercadorias>();
        }

        public void obterMercadorias()
        {
            // The wait frame is hidden again either by the completion handler or by
            // PreencherListaComprasMercadorias.
            frmAguarde.IsVisible = true;

            classListaMercadorias objlistaMercadorias = new classListaMercadorias();

            objlistaMercadorias.onClassListaMercadoriasCompleted += ObjlistaMercadorias_onClassListaMercadoriasCompleted;

            objlistaMercadorias.listar(_objListaCompras.ID);
        }

        private void ObjlistaMercadorias_onClassListaMercadoriasCompleted(object sender, classListaMercadorias.classListaMercadoriasEventArgs e)
        {
            if (!e.erro)
            {
                // After a reload, the full collections are rebound and the filter text is cleared,
                // so the page starts unfiltered.
                listViewMercadorias.ItemsSource = _listaMercadorias;
                listViewMercadoriasComprados.ItemsSource = _listaMercadoriasComprados;
                edtFiltro.Text = string.Empty;

                List<classListaMercadorias> listaMercadorias = e.lstListaMercadorias;

                // Runs before the null check, so the table reset happens even when no items come
                // back.
                criarTabelaLocal();

                // A null list skips the insert and the refill, and the collections keep their
                // previous contents.
                if (e.lstListaMercadorias != null)
                {
                    InserirListaLocal(listaMercadorias);
                    PreencherListaComprasMercadorias();
                }

                frmAguarde.IsVisible = false;
            }
            else
            {
                frmAguarde.IsVisible = false;
                DisplayAlert("Quarito", "Erro: " + e.messageError, "OK");
            }
        }

        void PreencherListaComprasMercadorias()
        {
            _listaMercadorias.Clear();
            _listaMercadoriasComprados.Clear();

            // Local records of this list, sorted by description, so for example "Arroz" comes
            // before "Feijão" in both collections.
            foreach (var item in _objListaMercadorias.listarRegistroslocaisPorId(_objListaCompras.ID).OrderBy(x => x.descricao))
            {
                // "un" and "UN" both map to "Unidade"; every other unit value maps to "Quilo".
                if (item.UC.ToUpper() == "UN")
                {
                    item.descricaoUC = "Unidade";
                }
                else
                {
                    item.descricaoUC = "Quilo";
                }

                // Decimal.Round uses banker's rounding to two places, so a valor of 0.125 with
                // quantidade 1 gives 0.12, and 3.456 × 2 = 6.912 gives 6.91.
                item.valorTotal =  Decimal.Round(item.valor * item.quantidade,2);

                // comprado chooses both the collection the item goes into and its checkbox icon.
                if (item.comprado)
                {
                    item.UrlImagem = "boxCheck.png";
                    _listaMercadoriasComprados.Add(item);
                }
                else
                {
                    item.UrlImagem = "box.png";
                    _listaMercadorias.Add(item);
                }
            }

            // This also ends the wait shown by the delete and status-change flows.
            frmAguarde.IsVisible = false;
        }

        void criarTabelaLocal()
        {
            _objListaMercadorias.criarTabela();
            _objListaMercadorias.deletarRegistroslocais();
        }

        void InserirListaLocal(List<classListaMercadorias> lstListaMercadorias)
        {
            if (lstListaMercadorias != null)
            {
                // Clearing this list's local rows first keeps a reload from duplicating items.
                _objListaMercadorias.deletarRegistroslocaisPorId(_objListaMercadorias.cd_listaCompras);

                foreach (var item in lstListaMercadorias)
                {
                    // The photo is cleared on each item before the local insert.
                    item.foto = null;
                    item.inserirRegistroLocal();
                }
            }

        }

        private void AdicionarMercadoria_Clicked(object sender, EventArgs e)
        {
            if (_duploClick)
            {
                return;
            }

            // PushAsync is not awaited, so the flag only blocks re-entry while this synchronous
            // method is running, not while the popup is open.
            _duploClick = true;

            // A fresh item carrying the list ID goes to the popup; when the popup completes, the
            // item is saved through PopUpAddMercadoria_onPopUpListaMercadoriaCompleted.
            _objListaMercadorias = new classListaMercadorias();

            _objListaMercadorias.cd_listaCompras = _objListaCompras.ID;

            popUpAddMercadoria = new popUpListaComprasMercadoria(_objListaMercadorias);

            popUpAddMercadoria.onPopUpListaMercadoriaCompleted += PopUpAddMercadoria_onPopUpListaMercadoriaCompleted;

            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popUpAddMercadoria);

            _duploClick = false;
        }

        private async void TapExcluirMercadoria_Tapped(object sender, EventArgs e)
        {
            if (_duploClick)
            {
                return;
            }

            _duploClick = true;

            Image img = (Image)sender;

            // The item comes from the CommandParameter of the image's first gesture recognizer.
            classListaMercadorias _obj = ((TapGestureRecognizer)img.GestureRecognizers[0]).CommandParameter as classListaMercadorias;

            // The flag stays set while the dialog is awaited, so other taps are ignored until the
            // user answers.
            bool resposta = await DisplayAlert("Quarito", "Deseja mesmo deletar o item " + _obj.descricao.Trim() + " ?", "Deletar", "Cancelar");

            if (resposta)
            {
                frmAguarde.IsVisible = true;


                // The flag is cleared before excluir is started, so taps are accepted again while
                // the deletion is pending.
                _duploClick = false;

                _obj.onClassListaMercadoriasCompleted += ObjListaMercadorias_onClassListaMercadoriasCompleted;

                _obj.excluir();

                return;
            }

            _duploClick = false;
        }

        /// <summary>
        /// The sender is the deleted item. On success its local record is removed and the lists are
        /// rebuilt; on error the wait frame is hidden and the message is shown.
        /// </summary>
        private void ObjListaMercadorias_onClassListaMercadoriasCompleted(object sender, classListaMercadorias.classListaMercadoriasEventArgs e)
        {
            if (!e.erro)
            {
                ((classListaMercadorias)sender).excluirLocal();
                PreencherListaComprasMercadorias();
                FiltrarLista();
                return;
            }

            frmAguarde.IsVisible = false;
            DisplayAlert("Quarito", e.messageError, "OK");
        }


        private async void TapGeMudarStatus_Tapped(object sender, EventArgs e)
        {
            if (_duploClick)
            {
                return;
            }

            _duploClick = true;

            Image img = (Image)sender;

            classListaMercadorias _obj = ((TapGestureRecognizer)img.GestureRecognizers[0]).CommandParameter as classListaMercadorias;

            bool resposta = await DisplayAlert("Quarito", "Deseja mudar o status do item " + _obj.descricao.Trim() + " ?", "Mudar", "Cancelar");

            if (resposta)
            {
                frmAguarde.IsVisible = true;


                _duploClick = false;

                // The status is flipped in memory before setarComprado sends it.
                _obj.comprado = !_obj.comprado;

                _obj.onClassListaMercadoriasCompleted += Obj_onClassListaMercadoriasCompleted;

                _obj.setarComprado();

                return;
            }



            _duploClick = false;
        }

        /// <summary>
        /// On success the local row takes the new comprado value, and the refill moves the item to
        /// the other collection.
        /// </summary>
        private void Obj_onClassListaMercadoriasCompleted(object sender, classListaMercadorias.classListaMercadoriasEventArgs e)
        {
            if (!e.erro)
            {
                ((classListaMercadorias)sender).updateRegistroLocal();
                PreencherListaComprasMercadorias();
                FiltrarLista();
                return;
            }

            frmAguarde.IsVisible = false;
            DisplayAlert("Quarito", e.messageError, "OK");
        }

        private void edtFiltro_TextChanged(object sender, TextChangedEventArgs e)
        {
            FiltrarLista();
        }

        void FiltrarLista()
        {
            // The filter is a case-insensitive substring match on descricao in both collections,
            // so "arr" matches "Arroz". Results are bound as plain lists that are not updated
            // until FiltrarLista runs again.
            if (!string.IsNullOrEmpty(edtFiltro.Text))
            {
                List<classListaMercadorias> _lstListaMercadorias = new List<classListaMercadorias>();

                List<classListaMercadorias> _lstListaMercadoriasComprados = new List<classListaMercadorias>();

                _lstListaMercadorias = (from x in _listaMercadorias.Where((x => x.descricao.ToLower().Contains(edtFiltro.Text.ToLower())))
                                        select x).ToList();

                _lstListaMercadoriasComprados = (from x in _listaMercadoriasComprados.Where((x => x.descricao.ToLower().Contains(edtFiltro.Text.ToLower())))
                                                 select x).ToList();

                listViewMercadorias.ItemsSource = _lstListaMercadorias;
                listViewMercadoriasComprados.ItemsSource = _lstListaMercadoriasComprados;
            }
            else
            {
                // Empty or null text rebinds the full collections.
                listViewMercadorias.ItemsSource = _listaMercadorias;
                listViewMercadoriasComprados.ItemsSource = _listaMercadoriasComprados;
            }
        }

        private void listViewMercadorias_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (_duploClick)
            {
                return;
            }

            _duploClick = true;

            // Tapping an item opens it in the same popup used for adding, so the edit is saved
            // through the same completion path as a new item.
            classListaMercadorias obj = e.Item as classListaMercadorias;

            popUpAddMercadoria = new popUpListaComprasMercadoria(obj);

            popUpAddMercadoria.onPopUpListaMercadoriaCompleted += PopUpAddMercadoria_onPopUpListaMercadoriaCompleted;

            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popUpAddMercadoria);

            _duploClick = false;
        }
    }
}
