/*
 * Shows the logged-in client's shopping lists in a pull-to-refresh ListView, using a local table
 * as the copy that gets bound to the screen. Each load empties the local table and asks
 * classListaCompras.listar for the client's lists. On the completion event, every returned item is
 * written into the table, and the table is then read back into the ListView. Deleting a list
 * reuses that same completion handler. One popUpNovaListaCompras instance is used for creating
 * lists: its completion event triggers a reload, and its popAtivado flag tells the back button
 * whether to close it.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using classesAPP;
using Rg.Plugins.Popup.Services;

namespace lorviZo.views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class listaComprasOtimizadaView : ContentPage
	{
        /// <summary>
        /// One popup instance lives as long as the page, so the handler attached in the constructor
        /// stays subscribed and popAtivado carries over between openings.
        /// </summary>
        popUpNovaListaCompras pop = new popUpNovaListaCompras();
        /// <summary>
        /// Holds the last list read back from the local table, which is shown again when a load
        /// reports an error.
        /// </summary>
        List<classListaCompras> _lstListaCompras = new List<classListaCompras>();

        public listaComprasOtimizadaView ()
		{
			InitializeComponent ();

            pop.onPopUpNovaListaCompleted += Pop_onPopUpNovaListaCompleted;

            NavigationPage.SetBackButtonTitle(this, "Voltar");
            
		}

        protected override void OnAppearing()
        {
            // Turns on the spinner and clears the rows before the table is reset, so stale rows
            // are not shown while the new data arrives.
            recarregandoItens(true);

            criarTabela();

            obterListaCompras();
        }

        /// <summary>
        /// Makes sure the local table exists and empties it, so each insert round starts from no
        /// rows. A failure here only shows an alert, and callers carry on.
        /// </summary>
        private void criarTabela()
        {
            classListaCompras objListaCompras = new classListaCompras();
            if (objListaCompras.criarTabela())
            {
                if (!objListaCompras.deletarRegistroslocais())
                {
                    DisplayAlert("Quarito", "Erro deletar resgistros da tabela local", "OK");
                }
            }
            else
                DisplayAlert("Quarito", "Erro ao criar tabela local", "OK");
        }

        private void obterListaCompras()
        {
            recarregandoItens(true);

            classListaCompras objListaCompras = new classListaCompras();
            classConfig objetoConfig = new classConfig();
            objetoConfig.obter();

            // A new classListaCompras is created for each request, so each subscription belongs to
            // one call and handlers do not pile up on a shared object.
            objListaCompras.onClassListaComprasCompleted += ObjListaCompras_onClassListaComprasCompleted;
            objListaCompras.listar(objetoConfig.numeroClienteLogado);
        }

        private void ObjListaCompras_onClassListaComprasCompleted(object sender, classListaCompras.classListaComprasEventArgs e)
        {
            if (!e.erro)
            {
                // Emptying the table again right before inserting keeps rows from an earlier load
                // from mixing with the new ones.
                criarTabela();

                inserirRegistrosLocal(e.lstListaCompras);
            }
            else
            {
                recarregandoItens(false);
                // On error, shows the lists from the last successful load instead of an empty
                // screen.
                listListaCompras.ItemsSource = _lstListaCompras;
                DisplayAlert("Quarito", e.messageError, "OK");
            }
        }

        private void inserirRegistrosLocal(List<classListaCompras> lstListaCompras)
        {
            if (lstListaCompras != null)
            {
                foreach (classListaCompras objItem in lstListaCompras)
                {
                    try
                    {
                        // A failing item only raises an alert and the loop moves on to the rest,
                        // so the screen can end up with part of the list.
                        objItem.inserirLocal();

                    }
                    catch
                    {
                        DisplayAlert("Quarito", "Erro ao inserir registros na tabela local", "OK");
                    }
                }

                obterListaComprasLocal();
            }
            else
            {
                // A null list leaves the ListView empty and stops the spinner without reading the
                // local table.
                listListaCompras.ItemsSource = null;
                recarregandoItens(false);
            }
        }

        private void obterListaComprasLocal()
        {
            classListaCompras objListaCompras = new classListaCompras();

            List<classListaCompras> lstListaCompras = new List<classListaCompras>();

            // listarLocal fills the list through ref and reports success by its return value.
            if (objListaCompras.listarLocal(ref lstListaCompras))
            {
                listListaCompras.ItemsSource = lstListaCompras;

                recarregandoItens(false);

                _lstListaCompras = lstListaCompras;
            }
            else
            {
                DisplayAlert("Quarito", "Erro ao listar Registros da tabela local", "OK");
            }
        }

        protected override bool OnBackButtonPressed()
        {
            try
            {
                // While the popup is open, back closes it. Otherwise MainPage is replaced with
                // menuPrincipal rather than popping the navigation stack. Every path, including
                // the catch, returns true to cancel the default back handling.
                if (pop.popAtivado == true)
                {
                    PopupNavigation.Instance.PopAsync();
                    pop.popAtivado = false;
                    return true;
                }
                else
                {
                    Application.Current.MainPage = new menuPrincipal();

                    return true;
                }
            }
            catch (Exception)
            {

                return true;
            }
        }

        /// <summary>
        /// true turns on the refreshing indicator and clears the items. false only turns the
        /// indicator off and keeps the current ItemsSource.
        /// </summary>
        public void recarregandoItens(bool a)
        {
            listListaCompras.IsRefreshing = a;

            if (a)
            {
                listListaCompras.ItemsSource = null;
            }
        }

        /// <summary>
        /// Reloads after the popup reports completion so the new list appears.
        /// </summary>
        private void Pop_onPopUpNovaListaCompleted(object sender, EventArgs e)
        {
            criarTabela();

            obterListaCompras();
        }

        private void ListListaCompras_Refreshing(object sender, EventArgs e)
        {
            criarTabela();

            recarregandoItens(true);

            obterListaCompras();
        }

        async private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Image image = (Image)sender;
            // The tapped image carries its row's list object as the CommandParameter of its first
            // gesture recognizer.
            classListaCompras obj = ((TapGestureRecognizer)image.GestureRecognizers[0]).CommandParameter as classListaCompras;

            var answer = await DisplayAlert("Quarito", "Deseja mesmo deletar a lista: " + obj.titulo + " ?", "Deletar", "Cancelar");

            if (!answer)
            {
                return;
            }
            else
            {
                classConfig objetoConfig = new classConfig();
                objetoConfig.obter();

                // Only a list whose cd_cliente matches the logged-in client number may be deleted.
                if(objetoConfig.numeroClienteLogado != obj.cd_cliente)
                {
                    await DisplayAlert("Quarito", "Você não pode deletar uma lista que não foi criada por você!", "OK");
                    return;
                }

                int ID = obj.ID;
                int idCliente = obj.cd_cliente;

                classListaCompras objListaCompras = new classListaCompras();

                recarregandoItens(true);

                // excluir reports through the same completion handler as listar, so the list it
                // returns refills the local table and the screen.
                objListaCompras.onClassListaComprasCompleted += ObjListaCompras_onClassListaComprasCompleted;
                objListaCompras.excluir(idCliente, ID);
            }
        }

        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            Image image = (Image)sender;
            classListaCompras obj = ((TapGestureRecognizer)image.GestureRecognizers[0]).CommandParameter as classListaCompras;

            classConfig objetoConfig = new classConfig();

            objetoConfig.obter();

            // Sharing uses the same ownership check as deletion.
            if (objetoConfig.numeroClienteLogado != obj.cd_cliente)
            {
                DisplayAlert("Quarito", "Você não pode compartilhar uma lista que não foi criada por você!", "OK");
                return;
            }

            Navigation.PushAsync(new listaCompartilhamentosView(obj));
        }

        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            // Marks the popup as open before pushing it, so the back button knows to close it.
            pop.popAtivado = true;
            PopupNavigation.Instance.PushAsync(pop);
        }

        protected override void OnDisappearing()
        {
            // Leaving the page creates and empties the local table, so rows stored by this page
            // are not kept afterwards.
            criarTabela();
        }

        private void ListListaCompras_ItemSelected_1(object sender, SelectedItemChangedEventArgs e)
        {
            // After navigating, SelectedItem is reset so the same row can be tapped again. This
            // null check skips the ItemSelected event that the reset itself raises.
            if (((ListView)sender).SelectedItem != null)
            {
                classListaCompras obj = (classListaCompras)e.SelectedItem;

                Navigation.PushAsync(new listaMercadoriasOtimizada(obj));

                ((ListView)sender).SelectedItem = null;
            }
        }
    }
}
