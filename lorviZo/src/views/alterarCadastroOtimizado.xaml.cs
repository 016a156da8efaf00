/*
 * Lets a client edit their stored registration data. The constructor fills the form from the given
 * classClientes and wires two buttons: one validates the form and sends an updated client through
 * inserirAlterar, the other looks up an address by CEP through classEndereco. Both operations show
 * the shared loading popup and finish in completion event handlers, which close it and report the
 * result. The popAtivado flag on that popup is shared state: it pairs each push with a pop and
 * makes the back button do nothing while the popup is shown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using classesAPP;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class alterarCadastroOtimizado : ContentPage
    {
        /// <summary>
        /// Client being edited; AlterarDados copies NUMERO and cpf from it unchanged, because the
        /// form cannot change them.
        /// </summary>
        private classClientes objCliente;
        /// <summary>
        /// One loading popup is reused by both the save and the CEP lookup, so popAtivado says
        /// whether it is currently on screen.
        /// </summary>
        private popUpCarregando pop = new popUpCarregando();
        public alterarCadastroOtimizado(classClientes objCliente)
        {
            // Must run before iniciarDados, which writes into the cells created here.
            InitializeComponent();
            this.objCliente = objCliente;
            iniciarDados();

            // The commands wrap the async methods so a button tap can start them.
            btnAlterar.Command = new Command(async () => { await AlterarDados(); });
            btnBuscarCep.Command = new Command(async () => { await buscarCEP(); });
        }

        /// <summary>
        /// Always returns true, so the default back navigation never runs. While the popup is up
        /// the press is ignored; otherwise the main page is replaced with menuPrincipal, and an
        /// exception is swallowed the same way.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            try
            {
                if (pop.popAtivado)
                {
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

        #region[função para alterar os dados do cliente]
        /// <summary>
        /// Does nothing beyond the alert raised by validarDados if a field fails. Otherwise it
        /// builds a fresh classClientes from the trimmed cell values and sends it with
        /// inserirAlterar; the result arrives in Obj_osClassClientesCompleted.
        /// </summary>
        async Task AlterarDados()
        {
            if (validarDados() == true)
            {
                classClientes obj = new classClientes();
                // Identity fields come from the original object, not from the form; the CPF cell
                // is disabled anyway.
                obj.NUMERO = objCliente.NUMERO;
                obj.cpf = objCliente.cpf;
                obj.NOME = cellNome.ValueText.Trim();
                obj.email = cellEmail.ValueText.Trim();
                obj.telefone = cellTelefone.ValueText.Trim();
                obj.endereco = cellEndereco.ValueText.Trim();
                obj.bairro = cellBairro.ValueText.Trim();
                obj.municipio = cellMunicipio.ValueText.Trim();
                obj.CEP = cellCEP.ValueText.Trim();
                obj.dataNascimento = cellData2.Date;
                // Takes the first selected UF. validarDados does not check the picker; the
                // selection comes from iniciaPickerEstados or from a CEP lookup.
                obj.estado = pckuf.SelectedItems[0].ToString();
                obj.senha = cellSenha.ValueText.Trim();
                
                // The flag is set before the push, so a back press during the popup animation is
                // already ignored.
                pop.popAtivado = true;
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(pop);
                // The handler is attached before calling the method that raises the completion
                // event.
                obj.osClassClientesCompleted += Obj_osClassClientesCompleted;
                obj.inserirAlterar();
            }
        }
        private async void Obj_osClassClientesCompleted(object sender, classClientes.classClientesEventArgs e)
        {
            if (pop.popAtivado)
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                pop.popAtivado = false;
            }

            // On success the new name and e-mail, read again from the trimmed cells, are also
            // stored through classConfig. The page then returns to the menu and shows the success
            // message. On failure the server's message is shown and the form stays open.
            if (e.erro == false)
            {
                classConfig obj2 = new classConfig();
                obj2.emailClienteLogado = cellEmail.ValueText.Trim();
                obj2.nomeClienteLogado = cellNome.ValueText.Trim();
                obj2.alterarNomeClienteEmail();

                Application.Current.MainPage = new menuPrincipal();
                await DisplayAlert("Quarito", "Dados alterados com sucesso!", "OK");
            }
            else
                await DisplayAlert("Quarito", e.messageError, "OK");
        }
        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, showing only that message.
        /// For example, an empty name with a bad e-mail reports only the name. Returns true only
        /// when every check passes.
        /// </summary>
        private bool validarDados()
        {
            if (string.IsNullOrEmpty(cellNome.ValueText))
            {
                DisplayAlert("Quarito", "O campo nome não pode ser vazio!", "OK");
                return false;
            }
            if (string.IsNullOrEmpty(cellEmail.ValueText))
            {
                DisplayAlert("Quarito", "O campo e-mail não pode ser vazio!", "OK");
                return false;
            }
            if (RegexUtilities.IsValidEmail(cellEmail.ValueText) == false)
            {
                DisplayAlert("Quarito", "Esse e-mail não é válido", "OK");
                return false;
            }
            if (string.IsNullOrEmpty(cellTelefone.ValueText))
            {
                DisplayAlert("Quarito", "O campo telefone não pode ser vazio!", "OK");
                return false;
            }
            if (string.IsNullOrEmpty(cellEndereco.ValueText))
            {
                DisplayAlert("Quarito", "O campo endereço não pode ser vazio!", "OK");
                return false;
            }
            if (string.IsNullOrEmpty(cellMunicipio.ValueText))
            {
                DisplayAlert("Quarito", "O campo município não pode ser vazio!", "OK");
                return false;
            }
            if (string.IsNullOrEmpty(cellBairro.ValueText))
            {
                DisplayAlert("Quarito", "O campo bairro não pode ser vazio!", "OK");
                return false;
            }
            if (string.IsNullOrEmpty(cellCEP.ValueText))
            {
                DisplayAlert("Quarito", "O campo CEP não pode ser vazio!", "OK");
                return false;
            }
            // The CEP must be exactly 8 characters with no '.', ',' or '-'. "12345-67" has length
            // 8 but is rejected for the '-'; "1234567" is rejected for its length. buscarCEP
            // repeats this rule.
            if (cellCEP.ValueText.Length != 8 || cellCEP.ValueText.Contains(".") || cellCEP.ValueText.Contains(",") || cellCEP.ValueText.Contains("-"))
            {
                DisplayAlert("Quarito", "O campo CEP deve conter 8 digitos numéricos!", "OK");
                return false;
            }
            if (string.IsNullOrEmpty(cellSenha.ValueText))
            {
                DisplayAlert("Quarito", "O campo senha não pode ser vazio!", "OK");
                return false;
            }
            if (string.IsNullOrEmpty(cellSenha2.ValueText))
            {
                DisplayAlert("Quarito", "O campo de confirmação de senha não pode ser vazio!", "OK");
                return false;
            }
            // A case-sensitive comparison; any nonzero result means the two passwords differ.
            if (string.Compare(cellSenha.ValueText, cellSenha2.ValueText) != 0)
            {
                DisplayAlert("Quarito", "Os campos de senha devem ser iguais!", "OK");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies the client into the cells, trimming each string. Both password cells get the
        /// stored password, so saving without touching them passes the confirmation check.
        /// </summary>
        private void iniciarDados()
        {
            // CPF is shown but locked; a tap on it runs CellCPF_Tapped.
            cellCPF.IsEnabled = false;

            cellNome.ValueText = objCliente.NOME.Trim();
            cellCPF.ValueText = objCliente.cpf.Trim();
            cellEmail.ValueText = objCliente.email.Trim();
            cellTelefone.ValueText = objCliente.telefone.Trim();
            cellEndereco.ValueText = objCliente.endereco.Trim();
            cellBairro.ValueText = objCliente.bairro.Trim();
            cellMunicipio.ValueText = objCliente.municipio.Trim();
            cellCEP.ValueText = objCliente.CEP.Trim();
            cellSenha.ValueText = cellSenha2.ValueText = objCliente.senha.Trim();
            cellData2.Date = objCliente.dataNascimento;
            // Prevents choosing a birth date in the future.
            cellData2.MaximumDate = DateTime.Now;
            iniciaPickerEstados();
        }

        /// <summary>
        /// Shows the popup first and then applies the same CEP rule as validarDados. On an invalid
        /// CEP the popup is removed before the alert, so nothing stays blocked.
        /// </summary>
        private async Task buscarCEP()
        {
            if (!pop.popAtivado)
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(pop);
                pop.popAtivado = true;
            }

            if (string.IsNullOrEmpty(cellCEP.ValueText) || cellCEP.ValueText.Length != 8 || cellCEP.ValueText.Contains(".") || cellCEP.ValueText.Contains(",") || cellCEP.ValueText.Contains("-"))
            {
                if (pop.popAtivado)
                {
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                    pop.popAtivado = false;
                }
                await DisplayAlert("Quarito", "O campo CEP deve conter 8 digitos numéricos!", "OK");
                return;
            }

            // The lookup result arrives in ObjEndereco_onGetEnderecoCompleted, which also closes
            // the popup.
            classEndereco objEndereco = new classEndereco();
            objEndereco.onGetEnderecoCompleted += ObjEndereco_onGetEnderecoCompleted;
            objEndereco.getEndereco(cellCEP.ValueText.Trim());
        }

        /// <summary>
        /// On error only an alert is shown and the address cells are left as they were. On success
        /// the UF, city, neighbourhood and street are overwritten and enabled for editing.
        /// </summary>
        private void ObjEndereco_onGetEnderecoCompleted(object sender, classEnderecoEventArgs e)
        {
            if (pop.popAtivado)
            {
                Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                pop.popAtivado = false;
            }

            if (e.erro)
            {
                DisplayAlert("Quarito", "Não foi Possivel obter seu endereço, tente novamente", "OK");
            }
            else
            {
                pckuf.IsEnabled = true;
                // Upper-cased and trimmed to match the picker's items, e.g. "sp " becomes "SP".
                pckuf.SelectedItems = new List<string> { e.objclassRetorno.uf.ToUpper().Trim() };

                cellMunicipio.IsEnabled = true;
                cellMunicipio.ValueText = e.objclassRetorno.localidade;

                cellBairro.IsEnabled = true;
                cellBairro.ValueText = e.objclassRetorno.bairro;

                cellEndereco.IsEnabled = true;
                cellEndereco.ValueText = e.objclassRetorno.logradouro;
            }
        }

        /// <summary>
        /// Fills the UF picker with 27 two-letter codes in alphabetical order, then preselects the
        /// client's stored value.
        /// </summary>
        private void iniciaPickerEstados()
        {
            List<string> listaEstados = new List<string>();

            listaEstados.Add("AC");
            listaEstados.Add("AL");
            listaEstados.Add("AM");
            listaEstados.Add("AP");
            listaEstados.Add("BA");
            listaEstados.Add("CE");
            listaEstados.Add("DF");
            listaEstados.Add("ES");
            listaEstados.Add("GO");
            listaEstados.Add("MA");
            listaEstados.Add("MG");
            listaEstados.Add("MS");
            listaEstados.Add("MT");
            listaEstados.Add("PA");
            listaEstados.Add("PB");
            listaEstados.Add("PE");
            listaEstados.Add("PI");
            listaEstados.Add("PR");
            listaEstados.Add("RJ");
            listaEstados.Add("RN");
            listaEstados.Add("RO");
            listaEstados.Add("RR");
            listaEstados.Add("RS");
            listaEstados.Add("SC");
            listaEstados.Add("SE");
            listaEstados.Add("SP");
            listaEstados.Add("TO");
            pckuf.ItemsSource = listaEstados;
            // Normalized the same way as in the CEP lookup, so a stored "rj" still selects "RJ".
            pckuf.SelectedItems = new List<string> { objCliente.estado.ToUpper().Trim()};
        }

        /// <summary>
        /// The tap only explains why the CPF cannot be edited; nothing is changed.
        /// </summary>
        private void CellCPF_Tapped(object sender, EventArgs e)
        {
            DisplayAlert("Quarito", "O campo CPF é bloqueado. Qualquer dúvida, entre em contato conosco!", "OK");
        }
        #endregion
    }
}
