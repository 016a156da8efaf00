/*
 * Shows a popup list that lets the user drill down through up to four levels of merchandise
 * structures and reports the chosen one. Picking a row in LstSecoes_ItemSelected stores its
 * estrutura code for the current level and advances nivelAtual. mudarNivel then loads the next
 * level from local records, filtered by the codes picked so far. When a deeper level has no
 * entries, or a fourth-level row is picked, fecharPop closes the popup and onSelectedItem reports
 * the last code. The back tap steps up one level, and setting iniciarSecoes to true restarts at
 * level one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using classesAPP;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace lorviZo.views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class popUpPedidosComprasSecoesView : Rg.Plugins.Popup.Pages.PopupPage {
        /// <summary>
        /// Backing field for popAtivado; fecharPop writes it directly, so closing the popup does
        /// not run the setter's reset of the chosen codes.
        /// </summary>
        private bool _lctPopAtivado;

        /// <summary>
        /// Setting false also clears the first three chosen codes so a later drill-down starts
        /// without stale filters; setting true only stores the flag.
        /// </summary>
        public bool popAtivado
        {
            get { return _lctPopAtivado; }
            set
            {
                _lctPopAtivado = value;
                if (!value) {
                    this.estruturaPrimeiro = String.Empty;
                    this.estruturaSegundo = String.Empty;
                    this.estruturaTerceiro = String.Empty;
                }
            }
        }

        /// <summary>
        /// Both events are invoked without a null check, so callers must subscribe to them before
        /// the popup is used. onBackGroundClicked is raised on every close, including closes that
        /// follow a selection.
        /// </summary>
        public event EventHandler onBackGroundClicked;
        /// <summary>
        /// Receives the final structure: either the picked fourth-level row, or a new object
        /// carrying only the parent code when the next level is empty.
        /// </summary>
        public event EventHandler<classEstruturasMercadorias> onSelectedItem;


        /// <summary>
        /// Variavel do enum núvel atual
        /// </summary>
        private niveisEstruturaPrincipal nivelAtual;

        /// <summary>
        /// Variavel do enum núvel atual
        /// </summary>
        private enum niveisEstruturaPrincipal
        {
            primeiro,
            segundo,
            terceiro,
            quarto
        }

        /// <summary>
        /// Codes picked at each level; each deeper level's query is filtered by all the codes above
        /// it, and going back clears the code of the level being left.
        /// </summary>
        private string estruturaPrimeiro = string.Empty;

        private string estruturaSegundo = string.Empty;

        private string estruturaTerceiro = string.Empty;

        private string estruturaQuarto = string.Empty;





        public popUpPedidosComprasSecoesView() {
            InitializeComponent();
        }

        /// <summary>
        /// Acciona apenas na primeira vez e inicia os niveis quando a tela das secções for iniciada
        /// </summary>
        public bool iniciarSecoes
        {
            // Only true has an effect; false is ignored, so the list is rebuilt each time a caller
            // sets it to true.
            set
            {
                if (value) {
                    iniciarListSecoes();
                }
            }
        }
        
        /// <summary>
        /// Método de iniciar secções
        /// </summary>
        private void iniciarListSecoes() {
            // Clearing the codes before returning to level one keeps later level queries from
            // using filters left over from an earlier session.
            this.estruturaPrimeiro = String.Empty;
            this.estruturaSegundo = String.Empty;
            this.estruturaTerceiro = String.Empty;

            this.nivelAtual = niveisEstruturaPrincipal.primeiro;

            mudarNivel(this.nivelAtual);
        }

        /// <summary>
        /// Método que muda o synivel apresentando as secções etc
        /// </summary>
        /// <param name="enumNivel"></param>
        private async void mudarNivel(niveisEstruturaPrincipal enumNivel) {
            /*Vê o núvel atual para ser a primeira listagem */
            if (enumNivel == niveisEstruturaPrincipal.primeiro) {
                // Each level creates a fresh connection object and fills the list through a ref
                // parameter. Results are shown sorted by estrutura, and the back control is hidden
                // because level one has no parent.
                classesAPP.classEstruturasMercadorias objEstruturas = new classEstruturasMercadorias();
                objEstruturas.iniciarConexao();

                List<classesAPP.classEstruturasMercadorias> lstEstruturas =
                    new List<classEstruturasMercadorias>();
                objEstruturas.listarRegistrosLocaisNivelUm(ref lstEstruturas);

                this.lstSecoes.ItemsSource = lstEstruturas.OrderBy(o => o.estrutura);

                stckVoltar.IsVisible = false;
            }

            /*Segundo nivel */
            if (enumNivel == niveisEstruturaPrincipal.segundo) {
                classesAPP.classEstruturasMercadorias objEstruturas = new classEstruturasMercadorias();
                objEstruturas.iniciarConexao();

                List<classesAPP.classEstruturasMercadorias> lstEstruturas =
                    new List<classEstruturasMercadorias>();
                objEstruturas.listarRegistrosLocaisNivelDois(ref lstEstruturas, this.estruturaPrimeiro);
                // An empty second level means the first-level code is itself the final choice:
                // picking "A" with nothing below it closes the popup and raises onSelectedItem
                // with estrutura "A". The close is awaited first, so subscribers get
                // onBackGroundClicked before onSelectedItem.
                if (lstEstruturas.Count == 0) {
                    await this.fecharPop();
                    onSelectedItem.Invoke(this, new classEstruturasMercadorias
                    {
                        estrutura = this.estruturaPrimeiro
                    });
                } else {
                    this.lstSecoes.ItemsSource = lstEstruturas.OrderBy(o => o.estrutura);

                    stckVoltar.IsVisible = true;
                }
            }

            if (enumNivel == niveisEstruturaPrincipal.terceiro) {
                classesAPP.classEstruturasMercadorias objEstruturas = new classEstruturasMercadorias();
                objEstruturas.iniciarConexao();

                List<classesAPP.classEstruturasMercadorias> lstEstruturas =
                    new List<classEstruturasMercadorias>();
                // Filtered by the first two codes; if nothing comes back, the second-level code is
                // reported as the result.
                objEstruturas.listarRegistrosLocaisNiveltres(
                    ref lstEstruturas, this.estruturaPrimeiro, this.estruturaSegundo);

                if (lstEstruturas.Count == 0) {
                    await this.fecharPop();
                    onSelectedItem.Invoke(this, new classEstruturasMercadorias
                    {
                        estrutura = this.estruturaSegundo
                    });
                } else {
                    this.lstSecoes.ItemsSource = lstEstruturas.OrderBy(o => o.estrutura);

                    stckVoltar.IsVisible = true;
                }
            }


            if (enumNivel == niveisEstruturaPrincipal.quarto) {
                classesAPP.classEstruturasMercadorias objEstruturas = new classEstruturasMercadorias();
                objEstruturas.iniciarConexao();

                List<classesAPP.classEstruturasMercadorias> lstEstruturas =
                    new List<classEstruturasMercadorias>();
                // Filtered by all three codes; an empty result reports the third-level code.
                objEstruturas.listarRegistrosLocaisNivelQuatro(
                    ref lstEstruturas, this.estruturaPrimeiro, this.estruturaSegundo, this.estruturaTerceiro);

                if (lstEstruturas.Count == 0) {
                    await this.fecharPop();
                    onSelectedItem.Invoke(this, new classEstruturasMercadorias
                    {
                        estrutura = this.estruturaTerceiro
                    });
                } else {
                    this.lstSecoes.ItemsSource = lstEstruturas.OrderBy(o => o.estrutura);

                    stckVoltar.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// Método de fechar o popup page
        /// </summary>
        protected override bool OnBackgroundClicked() {
            // The close task is not awaited here. Returning false keeps the popup library from
            // removing the page itself, so the page is popped only through fecharPop.
            this.fecharPop();

            return false;
        }

        /// <summary>
        /// Método de sair popup
        /// </summary>
        private async System.Threading.Tasks.Task fecharPop() {
            // The flag is cleared and onBackGroundClicked is raised with null arguments before the
            // page is popped. The back control is hidden so a later opening starts without it.
            _lctPopAtivado = false;
            this.onBackGroundClicked.Invoke(this, null);
            stckVoltar.IsVisible = false;
            await PopupNavigation.Instance.PopAsync(animate: true);
        }

        /// <summary>
        /// Ação ao selecionar uma das listas
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void LstSecoes_ItemSelected(object sender, SelectedItemChangedEventArgs e) {
            var lst = (ListView) sender;

            // Clearing SelectedItem at the end raises ItemSelected again with no selection; this
            // check ignores that second call.
            if (lst.SelectedItem != null) {
                if (this.nivelAtual == niveisEstruturaPrincipal.primeiro) {
                    // For example, picking "10" at level one stores "10" as estruturaPrimeiro and
                    // moves to level two, so mudarNivel lists the children of "10".
                    this.estruturaPrimeiro = ((classesAPP.classEstruturasMercadorias) e.SelectedItem).estrutura;
                    this.nivelAtual = niveisEstruturaPrincipal.segundo;
                } else if (this.nivelAtual == niveisEstruturaPrincipal.segundo) {
                    this.estruturaSegundo = ((classesAPP.classEstruturasMercadorias) e.SelectedItem).estrutura;
                    this.nivelAtual = niveisEstruturaPrincipal.terceiro;
                }else if(this.nivelAtual == niveisEstruturaPrincipal.terceiro) {
                    this.estruturaTerceiro = ((classesAPP.classEstruturasMercadorias) e.SelectedItem).estrutura;
                    this.nivelAtual = niveisEstruturaPrincipal.quarto;
                } else if (this.nivelAtual == niveisEstruturaPrincipal.quarto) {
                    // At level four the pick is final: the popup is closed first, and then the
                    // picked row itself is passed to onSelectedItem.
                    await this.fecharPop();

                    this.estruturaQuarto = ((classesAPP.classEstruturasMercadorias) e.SelectedItem).estrutura;

                    onSelectedItem.Invoke(this,
                        ((classesAPP.classEstruturasMercadorias) e.SelectedItem));
                }

                mudarNivel(this.nivelAtual);
            }
            
            // Deselecting lets the user tap the same row again, both on the next level and after
            // going back.
            lst.SelectedItem = null;
        }

        /// <summary>
        /// Back tap: the checks run from the lowest level up, so once one matches the later ones
        /// can no longer match, and the level drops by exactly one. At level one nothing changes.
        /// The code of the level being left is cleared before the list reloads.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e) {
            if (this.nivelAtual == niveisEstruturaPrincipal.segundo) {
                this.estruturaPrimeiro = String.Empty;
                this.nivelAtual = niveisEstruturaPrincipal.primeiro;
            }

            if (this.nivelAtual == niveisEstruturaPrincipal.terceiro) {
                this.estruturaSegundo = String.Empty;
                this.nivelAtual = niveisEstruturaPrincipal.segundo;
            }

            if (this.nivelAtual == niveisEstruturaPrincipal.quarto) {
                this.estruturaTerceiro = String.Empty;
                this.nivelAtual = niveisEstruturaPrincipal.terceiro;
            }


            mudarNivel(this.nivelAtual);
        }
    }
}
