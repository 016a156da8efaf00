/*
 * Builds the app's side drawer from a fixed list of menu entries, shows the logged-in customer's
 * name and email, and switches the detail area between app screens. Two routes lead to the same
 * screens: a tap in the drawer list, handled by listViewMenu_ItemSelected, and the int page code
 * raised by menuView's onSelectedPage event, handled by ObjMenu_onSelectedPage. Both compare the
 * code against the Paginas enum. Most codes replace Detail with a new NavigationPage. "Sair" swaps
 * the application's main page to login. "Meus Dados" shows the loading popup and requests the
 * customer by CPF, and ObjCliente_osClassClientesCompleted later closes it and opens the edit
 * screen.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using classesAPP;
using Rg.Plugins.Popup.Services;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class menuPrincipal : MasterDetailPage
    {
        /// <summary>
        /// A single loading popup instance is kept per page. Both "Meus Dados" routes push it, and
        /// the completion handler pops it.
        /// </summary>
        popUpCarregando pop = new popUpCarregando();
        /// <summary>
        /// Filled once in iniciaApp and handed to the shopping list and purchase order screens. It
        /// is not re-read when those screens are opened later.
        /// </summary>
        classConfig _objConfig;
        /// <summary>
        /// These values are the codes compared against classMenuItens.Id and against the int raised
        /// by menuView. A menu entry's Id must equal one of them or tapping it does nothing.
        /// </summary>
        enum Paginas
        {
            fidelidade = 1,
            extrato=2,
            chat=3,
            lista=4,
            consulta=5,
            meusDados=6,
            pedidoCompras=7,
            sair=8,
            minhasCompras=9,
            menu=10
        }
        /// <summary>
        /// Builds the page as if it were not the first entry, by passing false.
        /// </summary>
        public menuPrincipal()
        {
            iniciaApp(false);
        }
        public menuPrincipal(bool primeiraEntrada)
        {
            iniciaApp(primeiraEntrada);
        }

        /// <summary>
        /// InitializeComponent has to run first, because the labels and list used below only exist
        /// after it.
        /// </summary>
        private void iniciaApp(bool primeiraEntrada)
        {
            InitializeComponent();
            lblVersion.Text = classModulo.constversao;
            NavigationPage.SetBackButtonTitle(this, "Voltar");

            // Entries are shown in insertion order, not Id order. For example, "Meus Dados" (Id 6)
            // appears third, right after "Produtos Fidelidade" (Id 1).
            var masterPageItens = new List<classMenuItens>();
            masterPageItens.Add(new classMenuItens
            {
                Id = 10,
                Title = "Menu",
                icone = "secoesIcon.png"
            });
            masterPageItens.Add(new classMenuItens
            {
                Id = 1,
                Title = "Produtos Fidelidade",
                icone = "produtosIcon.png"
            });
            masterPageItens.Add(new classMenuItens
            {
                Id = 6,
                Title = "Meus Dados",
                icone = "meusDados.png"
            });
            masterPageItens.Add(new classMenuItens
            {
                Id = 2,
                Title = "Extrato Fidelidade",
                icone = "starIcon.png"
            });
            masterPageItens.Add(new classMenuItens
            {
                Id = 3,
                Title = "Chat/Ofertas",
                icone = "chatIcon.png"
            });
            masterPageItens.Add(new classMenuItens
            {
                Id = 5,
                Title = "Consulta Mercadoria",
                icone = "scanIcon.png"
            });
            masterPageItens.Add(new classMenuItens
            {
                Id = 4,
                Title = "Lista de Compras",
                icone = "listaComprasIcon.png"
            });
            masterPageItens.Add(new classMenuItens
            {
                Id = 7,
                Title = "Pedidos de Compras",
                icone = "pedidosComprasIcon.png"
            });
            masterPageItens.Add(new classMenuItens
            {
                Id = 9,
                Title = "Minhas Compras",
                icone = "listIcon.png"
            });
            masterPageItens.Add(new classMenuItens
            {
                Id = 8,
                Title = "Sair",
                icone = "logout.png"
            });

           
            listViewMenu.ItemsSource = masterPageItens;


            // The result of obter is not checked here, so the name, email and _objConfig reflect
            // whatever state obter left.
            classConfig objConfig = new classConfig();
            objConfig.obter();
            _objConfig = objConfig;
            lblNome.Text = objConfig.nomeClienteLogado;
            lblEmail.Text = objConfig.emailClienteLogado;



            menuView objMenu = new menuView(primeiraEntrada);
            // Removing before adding keeps the handler attached once per menuView.
            objMenu.onSelectedPage -= ObjMenu_onSelectedPage;
            objMenu.onSelectedPage += ObjMenu_onSelectedPage;

            // The detail area starts on the menu screen, which still receives the first-entry
            // flag.
            Detail = new NavigationPage(objMenu);
        }

        /// <summary>
        /// e is a Paginas code, and since the values are distinct at most one branch runs.
        /// Paginas.menu (10) and any unknown code have no branch, so they leave Detail unchanged.
        /// </summary>
        private void ObjMenu_onSelectedPage(object sender, int e)
        {
            if (e == (int)Paginas.fidelidade)
            {
                Detail = new NavigationPage(new listaProdutosFidelidade());
            }

            if (e == (int)Paginas.extrato)
            {
                Detail = new NavigationPage(new extratoFidelidadeView());
            }
            if (e == (int)Paginas.chat)
            {
                Detail = new NavigationPage(new chatView());
            }
            if (e == (int)Paginas.lista)
            {
                Detail = new NavigationPage(new ListaComprasView(_objConfig));
            }
            if (e == (int)Paginas.consulta)
            {
                Detail = new NavigationPage(new scanView());
            }

            if (e == (int)Paginas.pedidoCompras)
            {
                Detail = new NavigationPage(new pedidosComprasAppView (_objConfig));
            }
            if (e == (int)Paginas.minhasCompras)
            {
                Detail = new NavigationPage(new pedidosComprasAppMinhasComprasView());
            }

            if (e == (int)Paginas.sair)
            {
                // A new classConfig is used just to call deletar before the app's root is replaced
                // with the login screen inside a new NavigationPage.
                classConfig config = new classConfig();
                config.deletar();
                Application.Current.MainPage = new NavigationPage(new loginView());
            }
            // Config is read again here. If obter fails, the alert shows its erro text and the
            // popup is never pushed.
            if (e == (int)Paginas.meusDados)//meus dados
            {
                classClientes objCliente = new classClientes();
                classConfig objConfig = new classConfig();
                if (!objConfig.obter())
                {
                    DisplayAlert("Mercado Exemplo", objConfig.erro, "OK");
                    return;
                }
                pop.popAtivado = true;
                PopupNavigation.Instance.PushAsync(pop);
                // The handler is attached before the request starts, so the completion still
                // reaches it even if it is raised during the call.
                objCliente.osClassClientesCompleted += ObjCliente_osClassClientesCompleted;
                objCliente.obterClientePorCPF(objConfig.CPFcliente,
                    classModulo.gblOneSignalPlayerID);
                objCliente = null;
                objConfig = null;
            }
        }

        /// <summary>
        /// The drawer is closed before routing, so it hides even when the tap leads nowhere.
        /// </summary>
        private void listViewMenu_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = (classMenuItens)e.SelectedItem;
            IsPresented = false;

            // Setting SelectedItem to null at the end raises this event again with no selection.
            // This check stops that second pass from reading item.Id on null.
            if (((ListView)sender).SelectedItem != null)
            {
                if (item.Id == (int)Paginas.fidelidade)
                {
                    Detail = new NavigationPage(new listaProdutosFidelidade());
                }
                if (item.Id == (int)Paginas.meusDados)//meus dados
                {
                    classClientes objCliente = new classClientes();
                    classConfig objConfig = new classConfig();
                    if (!objConfig.obter())
                    {
                        DisplayAlert("Mercado Exemplo", objConfig.erro, "OK");
                        return;
                    }
                    pop.popAtivado = true;
                    PopupNavigation.Instance.PushAsync(pop);
                    objCliente.osClassClientesCompleted += ObjCliente_osClassClientesCompleted;
                    objCliente.obterClientePorCPF(objConfig.CPFcliente,
                        classModulo.gblOneSignalPlayerID);
                    objCliente = null;
                    objConfig = null;
                }

                if (item.Id == (int)Paginas.extrato)
                {
                    Detail = new NavigationPage(new extratoFidelidadeView ());
                }
                if (item.Id == (int)Paginas.chat)
                {
                    Detail = new NavigationPage(new chatView());
                }
                if (item.Id == (int)Paginas.consulta)
                {
                    Detail = new NavigationPage(new scanView());
                }
                if (item.Id == (int)Paginas.lista)
                {
                    Detail = new NavigationPage(new ListaComprasView(_objConfig));
                }

                if (item.Id == (int)Paginas.pedidoCompras)
                {
                    Detail = new NavigationPage(new pedidosComprasAppView(_objConfig));
                }
                // Only the drawer can return to the menu screen. It builds a menuView with the
                // parameterless constructor and rehooks its page event.
                if (item.Id == (int)Paginas.menu)
                {
                    menuView objMenu = new menuView();
                    objMenu.onSelectedPage -= ObjMenu_onSelectedPage;
                    objMenu.onSelectedPage += ObjMenu_onSelectedPage;

                    Detail = new NavigationPage(objMenu);
                }
                if (item.Id == (int)Paginas.minhasCompras)
                {
                    Detail = new NavigationPage(new pedidosComprasAppMinhasComprasView());
                }
                if (item.Id == (int)Paginas.sair)
                {
                    classConfig config = new classConfig();
                    config.deletar();
                    Application.Current.MainPage = new NavigationPage(new loginView());
                }
            }
            ((ListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// This runs after the request started by either "Meus Dados" route. The popup is closed
        /// first, whatever the outcome.
        /// </summary>
        private void ObjCliente_osClassClientesCompleted(object sender, classClientes.classClientesEventArgs e)
        {
            PopupNavigation.Instance.PopAsync();

            // On success, the returned customer object is passed to the edit screen. Otherwise the
            // service's messageError is shown in an alert.
            if (!e.erro)
            {
                Detail = new NavigationPage(new alterarCadastroOtimizado(e.objclassCliente));
            }

            else
                DisplayAlert("Mercado Exemplo", e.messageError, "OK");
        }

    }
}
