/*
 * Collects a new delivery address in a popup. The user types a CEP and a lookup fills in the
 * district, city and street; when the branch delivers by registered municipality, municipality and
 * district pickers are loaded instead. On save, the page totals the local cart and sends the
 * address through classClientesEnderecoEntregas.inserir. A usable reply replaces the locally
 * stored delivery addresses with the ones returned, closes the popup and raises
 * onpopUpNovoEnderecoCompleted with the highest returned id. Every check of
 * utilizaCadastroMunicipioEntrega reads whatever _objFilial holds at that moment: the listing
 * object until the branch reply arrives, then the branch matching the configured default.
 */
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using classesAPP;
using lorviZo.componentes;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class popUpNovoEnderecoEntrega : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Backing field for popAtivado. It is cleared whenever the popup closes itself, but
        /// nothing in this page sets it to true, so the opener has to.
        /// </summary>
        private bool _lctPopAtivado = false;
        public bool popAtivado { get { return _lctPopAtivado; } set { _lctPopAtivado = value; } }

        /// <summary>
        /// Raised once a save succeeds, after the popup has been popped, with the highest id among
        /// the addresses the insert returned.
        /// </summary>
        public event EventHandler<int> onpopUpNovoEnderecoCompleted;
        /// <summary>
        /// Lets EntryCEP_TextChanged skip exactly one event. After the handler rewrites the text,
        /// the TextChanged raised by that rewrite only flips this back to true and is not filtered
        /// again.
        /// </summary>
        bool evitaLoopCEP;
        /// <summary>
        /// Address from the last successful CEP lookup. Its uf becomes estado on save, and it is
        /// cleared when the form resets.
        /// </summary>
        classEndereco objEndereco;

        /// <summary>
        /// Starts as the object that requests the branch list. It is then replaced by the branch
        /// whose filial equals the configured filialDefault.
        /// </summary>
        classFiliais _objFilial;
        classConfig _objconfig;

        /// <summary>
        /// True from the start of a CEP lookup until its reply arrives, and validar refuses to save
        /// while it is set.
        /// </summary>
        bool carregandoDados;

        public popUpNovoEnderecoEntrega()
        {
            InitializeComponent();

            // The CEP and number entries share the same filter that strips commas and periods.
            entryCEP.TextChanged += EntryCEP_TextChanged;
            entryNumero.TextChanged += EntryCEP_TextChanged;

            evitaLoopCEP = true; // Para evitar que mascara do CEP rode multiplas vezes

            // The request is asynchronous, so _objFilial only becomes the chosen branch when
            // _objFilial_onClassFiliaisCompleted runs.
            ListarFiliais();
        }

        void ListarFiliais()
        {
            _objFilial = new classFiliais();
            _objFilial.onClassFiliaisCompleted += _objFilial_onClassFiliaisCompleted;
            _objFilial.listaFiliaisAPI();
        }

        private void _objFilial_onClassFiliaisCompleted(object sender, classFiliais.classFiliaisEventArgs e)
        {
            if (!e.erro)
            {
                _objconfig = new classConfig();
                // The stored configuration supplies filialDefault, which picks the branch out of
                // the returned list.
                _objconfig.obter();

                List<classFiliais> objlstFiliais = e.lstClassFiliais;

                _objFilial = objlstFiliais.FirstOrDefault(x => x.filial == _objconfig.filialDefault);
            }
        }

        /// <summary>
        /// Only the last character typed is checked. For example, typing "1234," sets the text back
        /// to the old value "1234" with commas and periods removed, and clears the flag. That
        /// assignment raises TextChanged again, which takes the else branch and only restores the
        /// flag.
        /// </summary>
        void EntryCEP_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (evitaLoopCEP) // A mascara vai rodar a primeira vez sem problemas
            {
                if (!string.IsNullOrEmpty(e.NewTextValue)) // ignore null texts
                {
                    var lastChar = e.NewTextValue.Substring(e.NewTextValue.Length - 1, 1);
                    if (lastChar == "," || lastChar == ".") //i.e. invalid characters
                    {
                        var entry = (starEntryColor)sender;
                        // OldTextValue can be null when the first character typed is a comma, so
                        // an empty string is used instead.
                        entry.Text = (e.OldTextValue ?? string.Empty).Replace(",", "").Replace(".", "");
                        evitaLoopCEP = false; // para evitar loop pois fostou a funcao ser chamada de novo, pois trocamos o valor atribuido anteriormente
                    }
                }
            }
            else
            {
                evitaLoopCEP = true; // isso evitara que o THis seja chamado mais de uma vez em sequencia, pois as vezes isso demora, dai apresenta problemas
            }


        }

        /// <summary>
        /// A tap outside the popup resets and closes the form unless the wait frame is showing, so
        /// a save in progress cannot be dismissed. Both paths return false so the library's default
        /// close does not run; the reset path closes the popup itself with PopAsync.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {           
            if (!frameEsperar.IsVisible)
            {
                frameDados.IsVisible = true;
                frameEsperar.IsVisible = false;

                objEndereco = null;

                stckEndereco.IsVisible = false;
                btnSalvar.IsVisible = false;

                entryCEP.Text = null;

                entryBairro.Text = null;
                entryEndereco.Text = null;
                entryMunicipio.Text = null;

                // Cleared before the pop, so popAtivado already reads false while the popup
                // animates out.
                _lctPopAtivado = false;
                PopupNavigation.Instance.PopAsync(true);

                return false;
            }

            return false; // Like opting out of the default behaviour
        }
        #region eventos padrao
        /// <summary>
        /// Starts a CEP lookup from the icon tap, using the same steps as Button_Clicked_1. The
        /// text must be exactly 8 characters: "01310100" passes, while "01310-100" has 9 and gets
        /// the alert.
        /// </summary>
        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(entryCEP.Text))
            {
                if (entryCEP.Text.Length == 8)
                {
                    imgCEP.IsVisible = false;
                    actCEP.IsVisible = true;
                    // The spinner replaces the icon until ObjEndereco_onGetEnderecoCompleted swaps
                    // them back.
                    actCEP.IsRunning = true;

                    string cep = entryCEP.Text;

                    cep = cep.Replace("-", string.Empty);

                    classEndereco objEndereco = new classEndereco();
                    // Each lookup subscribes on a new classEndereco, so only that request's reply
                    // reaches the handler.
                    objEndereco.onGetEnderecoCompleted += ObjEndereco_onGetEnderecoCompleted;
                    objEndereco.getEndereco(cep);

                    // Set once the request has been issued, which blocks Salvar until the reply
                    // clears it.
                    carregandoDados = true;
                }
                else
                {
                    DisplayAlert("Quarito", "Digite um CEP com 8 dígitos", "OK");
                }
            }
            else
            {
                DisplayAlert("Quarito", "Digite um CEP com 8 dígitos", "OK");
            }
        }

        /// <summary>
        /// The icon and the loading flag are restored before checking for an error, so a failed
        /// lookup still allows a new lookup and saving. On error, the address block and the save
        /// button stay hidden. On success, the entries are filled, and then either the municipality
        /// list is requested or the free-text block fades in from opacity 0 over 500 ms.
        /// </summary>
        private void ObjEndereco_onGetEnderecoCompleted(object sender, classEnderecoEventArgs e)
        {
            actCEP.IsVisible = false;
            imgCEP.IsVisible = true;

            carregandoDados = false;
          
            if (e.erro)
            {
                stckEndereco.IsVisible = false;
                btnSalvar.IsVisible = false;

                DisplayAlert("Quarito", e.messageError, "OK");
            }
            else
            {
                objEndereco = e.objclassRetorno;

                entryBairro.Text = objEndereco.bairro;
                entryMunicipio.Text = objEndereco.localidade;
                entryEndereco.Text = objEndereco.logradouro;

                if (_objFilial.utilizaCadastroMunicipioEntrega)
                {
                    classValoresEntregasAPPMunicipios objValoresEntregasAPPMunicipios = new classValoresEntregasAPPMunicipios();

                    objValoresEntregasAPPMunicipios.onLstValoresEntregasAPPMunicipios += ObjValoresEntregasAPPMunicipios_onLstValoresEntregasAPPMunicipios;
                    objValoresEntregasAPPMunicipios.listar(_objFilial.filial);
                }
                else
                {
                    stckEndereco.Opacity = 0;
                    stckEndereco.IsVisible = true;

                    btnSalvar.IsVisible = true;

                    stckEndereco.FadeTo(1, 500);
                }
            }
        }

        /// <summary>
        /// Fills the pickers for municipality mode; on error nothing is shown and Salvar stays
        /// hidden. The municipality picker selection matches only case-insensitively. The district
        /// list comes from the municipality matched while also ignoring accents, so "São Paulo" and
        /// "sao paulo" are treated as equal there.
        /// </summary>
        private void ObjValoresEntregasAPPMunicipios_onLstValoresEntregasAPPMunicipios(object sender, classValoresEntregasAPPMunicipiosEventArgs e)
        {
            if (!e.erro)
            {
                btnSalvar.IsVisible = true;
                grdEnderecoMunicipio.IsVisible = true;               

                pckMunicipio.ItemsSource = e.objlstValoresEntregasAPPMunicipios;
                pckMunicipio.SelectedItem = e.objlstValoresEntregasAPPMunicipios.FirstOrDefault(x => x.Municipio.ToLower() == entryMunicipio.Text.ToLower());
                pckMunicipio.IsEnabled = true;

                classValoresEntregasAPPMunicipios objEntregasAPPMunicipios = e.objlstValoresEntregasAPPMunicipios.FirstOrDefault(x => classModulo.RemoveAcentos(x.Municipio.ToLower()) == classModulo.RemoveAcentos(entryMunicipio.Text.ToLower()));
                pckBairro.ItemsSource = objEntregasAPPMunicipios.Bairros;
                pckBairro.SelectedItem = objEntregasAPPMunicipios.Bairros.FirstOrDefault(x => classModulo.RemoveAcentos(x.Bairro.ToLower()) == classModulo.RemoveAcentos(entryBairro.Text.ToLower()));
                // The looked-up street is copied into the municipality-mode street entry, which is
                // the one read on save in that mode.
                entryEnderecoMunicipio.Text = entryEndereco.Text;
                pckBairro.IsEnabled = true;
            }
        }

        /// <summary>
        /// Saving only proceeds when validar passes. The wait frame replaces the form until
        /// ObjEnderecoEntrega_onclassClientesEnderecoEntregasCompleted restores it or closes the
        /// popup.
        /// </summary>
        private void Button_Clicked(object sender, EventArgs e)
        {        
            if (validar())
            {
                frameDados.IsVisible = false;
                frameEsperar.IsVisible = true;

                classConfig objConfig = new classConfig();
                objConfig.obter();

                classCarrinhoCompras objCarrinho = new classCarrinhoCompras();
                List<classCarrinhoCompras> objlstCarrinho = new List<classCarrinhoCompras>();
                decimal totalCarrinho = 0;

                objCarrinho.listarRegistrosLocal(ref objlstCarrinho);

                foreach (classCarrinhoCompras item in objlstCarrinho)
                {
                    // The cart total is the sum of quantity times value. For example, 2 × 10.50 +
                    // 1 × 4.00 gives 25.00, which is sent with the insert.
                    totalCarrinho += item.quantidade * item.valor;
                }

                classClientesEnderecoEntregas objEnderecoEntrega = new classClientesEnderecoEntregas();

                objEnderecoEntrega.onclassClientesEnderecoEntregasCompleted -= ObjEnderecoEntrega_onclassClientesEnderecoEntregasCompleted;
                objEnderecoEntrega.onclassClientesEnderecoEntregasCompleted += ObjEnderecoEntrega_onclassClientesEnderecoEntregasCompleted;

                // Municipality mode takes the district and municipality from the pickers and the
                // street and number from the municipality grid; otherwise the free-text entries
                // are used. The number is appended after ", " only when present, so "Rua A" with
                // "12" becomes "Rua A, 12", and with no number stays "Rua A".
                if (_objFilial.utilizaCadastroMunicipioEntrega)
                {
                    objEnderecoEntrega.CEP = entryCEP.Text;
                    objEnderecoEntrega.bairro = ((classValoresEntregasAPPBairros)pckBairro.SelectedItem).Bairro;
                    objEnderecoEntrega.municipio = ((classValoresEntregasAPPMunicipios)pckMunicipio.SelectedItem).Municipio;
                    objEnderecoEntrega.endereco = $"{entryEnderecoMunicipio.Text}{(string.IsNullOrEmpty(entryNumeroMunicipio.Text) ? string.Empty : ", " + entryNumeroMunicipio.Text.Trim())}";
                    // The state comes from the looked-up address in both modes, because no field
                    // on the form edits it.
                    objEnderecoEntrega.estado = objEndereco.uf;
                }
                else
                {
                    objEnderecoEntrega.CEP = entryCEP.Text;
                    objEnderecoEntrega.bairro = entryBairro.Text;
                    objEnderecoEntrega.municipio = entryMunicipio.Text;
                    objEnderecoEntrega.endereco = $"{entryEndereco.Text}{(string.IsNullOrEmpty(entryNumero.Text) ? string.Empty : ", " + entryNumero.Text.Trim())}";
                    objEnderecoEntrega.estado = objEndereco.uf;
                }

                // The result arrives through
                // ObjEnderecoEntrega_onclassClientesEnderecoEntregasCompleted.
                objEnderecoEntrega.inserir(objConfig.numeroClienteLogado, objConfig.pedidoComprasFilial, totalCarrinho);
            }
        }

        /// <summary>
        /// Fails silently with no alert. It requires the CEP, district, street and city entries to
        /// be filled, no lookup pending, and, in municipality mode, both pickers to have a
        /// selection. The free-text entries are checked even in municipality mode, where the lookup
        /// fills them.
        /// </summary>
        bool validar()
        {
            if (string.IsNullOrEmpty(entryCEP.Text))
                return false;

            if (string.IsNullOrEmpty(entryBairro.Text))
                return false;

            if (string.IsNullOrEmpty(entryEndereco.Text))
                return false;

            if (string.IsNullOrEmpty(entryMunicipio.Text))
                return false;

            if (carregandoDados) // Evitar que no meio da consulta do CEP, clique em Salvar
                return false;

            if (_objFilial.utilizaCadastroMunicipioEntrega && (pckBairro.SelectedItem == null || pckMunicipio.SelectedItem == null))
                return false;

            return true;
        }

        private async void ObjEnderecoEntrega_onclassClientesEnderecoEntregasCompleted(object sender, classClientesEnderecoEntregas.classClientesEnderecoEntregasEventArgs e)
        {
            // The insert returns the customer's addresses. A single record with ValorEntregaNormal
            // of -1 means no delivery to this address, so the form is shown again.
            if (!e.erro)
            {
                //Verifica se retornou somente um endereco sem entrega (valor -1)
                if (e.objClientesEnderecoEntregas.Count == 1 && e.objClientesEnderecoEntregas.First().ValorEntregaNormal == -1)
                {
                    //caso possua um retorno de um endereco o objClientesEnderecoEntregas.First() irá no primeiro registro da lista e verificar seu valor
                    if (e.objClientesEnderecoEntregas.First().ValorEntregaNormal == -1)
                    {    //valor de entrega retornou invalido	
                        // The form comes back so the user can enter another CEP.
                        frameDados.IsVisible = true;
                        frameEsperar.IsVisible = false;
                        await DisplayAlert("Quarito", "Desculpe, mas não fazemos entregas nesse endereço!", "OK");
                    }
                }
                else
                {


                    //apagar registros e gravar os enderecos retornados
                    classClientesEnderecoEntregas objClientesEnderecoEntregas = new classClientesEnderecoEntregas();
                    // Local addresses are deleted first, so the local store ends up holding
                    // exactly the list the server returned.
                    objClientesEnderecoEntregas.deleteEnderecosEntregas();


                    //verifica o maior id da lista e atribui na variavelPara controlar o primeiro registro a ser editado
                    int maiorID = e.objClientesEnderecoEntregas.First().id;


                    //pega a lista do resultado e ordena por Id
                    foreach (classClientesEnderecoEntregas item in e.objClientesEnderecoEntregas.OrderBy(o => o.id))
                    {
                        maiorID = item.id > maiorID ? item.id : maiorID;

                        //editar os dados com os retorno da lista, substituindo com os dados do endereco
                        objClientesEnderecoEntregas.CEP = item.CEP;
                        // A single object is reused for every record, and each field is
                        // overwritten before inserirRegistroLocal writes it.
                        objClientesEnderecoEntregas.id = item.id;
                        objClientesEnderecoEntregas.endereco = item.endereco;
                        objClientesEnderecoEntregas.municipio = item.municipio;
                        objClientesEnderecoEntregas.bairro = item.bairro;
                        objClientesEnderecoEntregas.estado = item.estado;
                        objClientesEnderecoEntregas.ValorEntregaFinal = item.ValorEntregaFinal;
                        objClientesEnderecoEntregas.ValorEntregaNormal = item.ValorEntregaNormal;
                        objClientesEnderecoEntregas.PercentualDesconto = item.PercentualDesconto;
                        objClientesEnderecoEntregas.inserirRegistroLocal();
                    }

                    // Resets the form the same way a background tap does, so the next opening
                    // starts empty.
                    objEndereco = null;

                    stckEndereco.IsVisible = false;
                    btnSalvar.IsVisible = false;

                    entryCEP.Text = null;

                    entryBairro.Text = null;
                    entryEndereco.Text = null;
                    entryMunicipio.Text = null;

                    frameDados.IsVisible = true;
                    frameEsperar.IsVisible = false;

                    _lctPopAtivado = false;
                    await PopupNavigation.Instance.PopAsync(true);

                    // Fires only after PopAsync has completed.
                    onpopUpNovoEnderecoCompleted(this, maiorID);
                }
            }
            else
            {
                // On an insert error the form comes back and the server's message is shown.
                frameDados.IsVisible = true;
                frameEsperar.IsVisible = false;
                await DisplayAlert("Quarito", e.messageError, "OK");
            }
        }

        /// <summary>
        /// Runs the same 8-character check and lookup as TapGestureRecognizer_Tapped.
        /// </summary>
        private void Button_Clicked_1(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(entryCEP.Text))
            {
                DisplayAlert("Quarito", "Digite um CEP com 8 dígitos", "OK");
            }
            else
            {
                if (entryCEP.Text.Length == 8)
                {
                    imgCEP.IsVisible = false;
                    actCEP.IsVisible = true;
                    actCEP.IsRunning = true;

                    string cep = entryCEP.Text;

                    cep = cep.Replace("-", string.Empty);

                    classEndereco objEndereco = new classEndereco();
                    objEndereco.onGetEnderecoCompleted += ObjEndereco_onGetEnderecoCompleted;
                    objEndereco.getEndereco(cep);

                    carregandoDados = true;
                }
                else
                {
                    DisplayAlert("Quarito", "Digite um CEP com 8 dígitos", "OK");
                }
            }
        }

        /// <summary>
        /// When the municipality changes, its districts are loaded and the first one is selected. A
        /// null selection is ignored.
        /// </summary>
        private void pckMunicipio_SelectedIndexChanged(object sender, EventArgs e)
        {
            classValoresEntregasAPPMunicipios objMunicipio = (classValoresEntregasAPPMunicipios)((Picker)sender).SelectedItem;

            if (objMunicipio == null)
                return;

            pckBairro.ItemsSource = objMunicipio.Bairros;
            pckBairro.SelectedIndex = 0;
        }
        #endregion
    }
}
