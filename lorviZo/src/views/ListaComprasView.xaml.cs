/*
 * Shows the logged-in customer's shopping lists and lets them add, delete, share or open a list.
 * Loading is a chain: the page turns on the refresh spinner, resets the local table, and asks
 * classListaCompras.listar for the remote lists. The completion event then copies each returned
 * record into the local table, reads the table back and binds it to the ListView. Deleting a list
 * feeds the same completion handler, so the view is rebuilt from whatever list that call returns.
 * _lstListaCompras keeps the last list read locally.
 */
using classesAPP;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Services;
using lorviZo.componentes;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListaComprasView : ContentPage
    {
        /// <summary>
        /// Starts empty and is replaced each time the local table is read successfully; it is
        /// rebound when a remote call reports an error, so the page does not stay blank.
        /// </summary>
        List<classListaCompras> _lstListaCompras = new List<classListaCompras>();
        /// <summary>
        /// Passed in by the caller; only the new-list path reads the customer number from it, while
        /// the other handlers load a fresh classConfig through obter().
        /// </summary>
        classConfig _objConfig;

        /// <summary>
        /// Checked by the back button: while popAtivado is set, back closes the popup instead of
        /// leaving the page.
        /// </summary>
        popUpView pop = new popUpView();

        public ListaComprasView(classConfig classConfig)
        {
            InitializeComponent();
            _objConfig = classConfig;

            NavigationPage.SetBackButtonTitle(this, "Voltar");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Shows the spinner and clears ItemsSource first, so the old list is not visible while
            // the local table is reset and refilled.
            recarregandoItens(true);
            criarTabela();
            obterListaCompras();
        }

        /// <summary>
        /// Works as a reset: it makes sure the local table exists, then deletes its local records
        /// so the next insert pass does not add to old rows. Either failure shows an alert and
        /// stops.
        /// </summary>
        private void criarTabela()
        {
            classListaCompras objListacompras = new classListaCompras();

            if (!objListacompras.criarTabela())
            {
                DisplayAlert("Quarito", "Erro ao criar tabela local", "OK");
                return;
            }
            else
            {
                if (!objListacompras.deletarRegistroslocais())
                {
                    DisplayAlert("Quarito", "Erro deletar resgistros da tabela local", "OK");
                    return;
                }
            }
        }

        private void obterListaCompras()
        {
            recarregandoItens(true);

            classListaCompras objListacompras = new classListaCompras();
            // Loads a fresh config here instead of using _objConfig, so the customer number is the
            // one currently stored.
            classConfig _objconfig = new classConfig();
            _objconfig.obter();

            // A new instance is created and subscribed on each call, so each request has its own
            // single handler.
            objListacompras.onClassListaComprasCompleted += ObjListaCompras_onClassListaComprasCompleted;
            objListacompras.listar(_objconfig.numeroClienteLogado);
        }

        private void ObjListaCompras_onClassListaComprasCompleted(object sender, classListaCompras.classListaComprasEventArgs e)
        {
            if (!e.erro)
            {
                // The table is reset again right before inserting, so the local table holds only
                // this result.
                criarTabela();
                inserirRegistrosLocal(e.lstListaCompras);
            }
            else
            {
                recarregandoItens(false);

                // On error, the last list read locally is shown again instead of the null left by
                // recarregandoItens(true).
                listListaCompras.ItemsSource = _lstListaCompras;
                DisplayAlert("Quarito", e.messageError, "OK");
            }
        }

        /// <summary>
        /// Passing true turns the spinner on and clears ItemsSource; passing false only stops the
        /// spinner and leaves ItemsSource to the caller.
        /// </summary>
        public void recarregandoItens(bool boo)
        {
            listListaCompras.IsRefreshing = boo;
            if (boo == true)
            {
                listListaCompras.ItemsSource = null;
            }
        }

        private void ListListaCompras_Refreshing(object sender, EventArgs e)
        {
            criarTabela();

            recarregandoItens(true);
            obterListaCompras();
        }

        private void inserirRegistrosLocal(List<classListaCompras> lstListaCompras)
        {
            if (lstListaCompras != null)
            {
                foreach (classListaCompras registro in lstListaCompras)
                {
                    try
                    {
                        // A failed insert only raises an alert and the loop goes on, so one bad
                        // record does not stop the rest; several failures give one alert each.
                        registro.inserirLocal();
                    }
                    catch (Exception)
                    {
                        DisplayAlert("Quarito", "Erro ao inserir registros na tabela local", "OK");
                    }
                }

                // The list is bound from what is read back out of the local table, not directly
                // from the remote result.
                obterListaComprasLocal();
            }
            else
            {
                // A null result ends the load with an empty list and the spinner off.
                listListaCompras.ItemsSource = null;
                recarregandoItens(false);
            }
        }

        private void obterListaComprasLocal()
        {
            classListaCompras objListacompra = new classListaCompras();

            List<classListaCompras> lstListaCompras = new List<classListaCompras>();
            if (objListacompra.listarLocal(ref lstListaCompras))
            {
                listListaCompras.ItemsSource = lstListaCompras;
                recarregandoItens(false);
                _lstListaCompras = lstListaCompras;
            }
            else
            {
                // On this path the spinner is not turned off.
                DisplayAlert("Quarito", "Erro ao listar Registros da tabela local", "OK");
            }
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var img = (Image)sender;
            // The tapped image carries its list item as the CommandParameter of its first gesture
            // recognizer.
            TapGestureRecognizer tgr = (TapGestureRecognizer)img.GestureRecognizers[0];
            classListaCompras objListaCompras = tgr.CommandParameter as classListaCompras;

            bool result = await DisplayAlert("Quarito", "Deseja mesmo deletar a lista: " + objListaCompras.titulo + " ?", "Sim", "Cancelar");
            if (result)
            {
                classConfig _objConfig = new classConfig();
                _objConfig.obter();

                // Only the list's creator may delete it: the stored customer number must equal the
                // list's cd_cliente.
                if (_objConfig.numeroClienteLogado != objListaCompras.cd_cliente)
                {
                    await DisplayAlert("Quarito", "Você não pode deletar uma lista que não foi criada por você!", "OK");
                    return;
                }

                int idListaCompras = objListaCompras.ID;
                int cd_cliente = objListaCompras.cd_cliente;

                classListaCompras objListacompras = new classListaCompras();
                recarregandoItens(true);

                // Completion goes to the load handler, which resets the local table and rebuilds
                // the view from the event's lstListaCompras.
                objListacompras.onClassListaComprasCompleted += ObjListaCompras_onClassListaComprasCompleted;
                objListacompras.excluir(cd_cliente, idListaCompras);
            }
        }

        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            var img = (Image)sender;
            TapGestureRecognizer tgr = (TapGestureRecognizer)img.GestureRecognizers[0];
            classListaCompras objListaCompras = tgr.CommandParameter as classListaCompras;

            classConfig _objConfig = new classConfig();
            _objConfig.obter();

            // Applies the same owner check as delete before opening the sharing page.
            if (_objConfig.numeroClienteLogado != objListaCompras.cd_cliente)
            {
                DisplayAlert("Quarito", "Você não pode compartilhar uma lista que não foi criada por você!", "OK");
                return;
            }

            Navigation.PushAsync(new listaCompartilhamentosView(objListaCompras));
        }

        private void ListListaCompras_ItemSelected_1(object sender, SelectedItemChangedEventArgs e)
        {
            // The selection is cleared after navigating so the same row can be tapped again; this
            // null check skips the event that the clearing raises.
            if (((ListView)sender).SelectedItem != null)
            {
                classListaCompras objListaCompras = (classListaCompras)e.SelectedItem;

                Navigation.PushAsync(new ListaComprasMercadoriaView(objListaCompras));
                ((ListView)sender).SelectedItem = null;
            }
        }

        private void BtnNovaListaCompra_Clicked(object sender, EventArgs e)
        {
            // An empty title does nothing; text made only of spaces passes this check and is
            // trimmed to an empty title.
            if (string.IsNullOrEmpty(edtTitulo.Text))
                return;

            // The inputs stay disabled until the save's completion event re-enables them, which
            // blocks a second submission.
            btnNovaLista.IsEnabled = false;
            edtTitulo.IsEnabled = false;

            classListaCompras objListacompras = new classListaCompras
            {
                titulo = edtTitulo.Text.Trim(),
                observacao = string.Empty,
                ID = 0,
                cd_cliente = _objConfig.numeroClienteLogado,
                filial = classModulo.filialDefault
            };

            objListacompras.onClassListaComprasCompleted += ObjListacompras_onClassListaComprasCompleted;
            objListacompras.inserirAlterar();
        }

        /// <summary>
        /// Handles only the new-list save. The lowercase c in its name separates it from the load
        /// handler ObjListaCompras_onClassListaComprasCompleted.
        /// </summary>
        private void ObjListacompras_onClassListaComprasCompleted(object sender, classListaCompras.classListaComprasEventArgs e)
        {
            btnNovaLista.IsEnabled = true;
            edtTitulo.IsEnabled = true;

            if (e.erro)
            {
                DisplayAlert("Quarito", e.messageError, "OK");
            }
            else
            {
                // On success the title box is cleared, and the lists are reset and reloaded to
                // show the new entry.
                edtTitulo.Text = null;
                criarTabela();
                obterListaCompras();
            }
        }

        /// <summary>
        /// Always returns true, which consumes the back press. It either closes the open popup or
        /// replaces MainPage with the main menu instead of popping this page. Exceptions are
        /// swallowed and also consume the press.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            try
            {
                if (pop.popAtivado)
                {
                    PopupNavigation.Instance.PopAsync(true);
                    pop.popAtivado = false;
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
    }
}
