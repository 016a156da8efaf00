/*
 * Runs a customer sign-up wizard as a carousel of pages at indexes 0 to 7: CPF and terms, name,
 * address, e-mail, phone, birth date, password, and a success page. Each step's TextChanged
 * handler clears the matching field on the shared objCliente and shows or hides that step's
 * button. The button handler validates, stores cleaned text in objCliente and moves CurrentPage
 * forward. OnCurrentPageChanged reads those same fields as "step confirmed" flags and sends a
 * swipe back when the previous step is empty. The CPF lookup, address lookup and final save run
 * through completion events while the pop popup is shown, and each handler closes it when
 * pop.popAtivado is set.
 */
using System;
using System.Globalization;
using System.Threading;
using classesAPP;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class novoCadastroOtimizado : CarouselPage
    {
        // vai evitar que o usuario clique duas vezes nos itens que tem onClick
        bool evitaDoubleClick = false;

        /// <summary>
        /// Set only after a successful save. From then on, OnCurrentPageChanged redirects any move
        /// to indexes 0 to 6 back to the success page at index 7.
        /// </summary>
        bool finalizado = false;
        // objeto que sera passado para a classe de clientes
        classClientes objCliente = new classClientes();

        // pop up que irá aparecer quando estiver mexendo no servidor
        popUpCarregando pop = new popUpCarregando();


        /// <summary>
        /// Terms acceptance for the CPF page. TapGestureRecognizer_Tapped_7 toggles it, and
        /// EntryCPF_TextChanged resets it to naoLi whenever the CPF text stops being a full
        /// 14-character value.
        /// </summary>
        termos liTermos = termos.naoLi;
        public novoCadastroOtimizado()
        {
            InitializeComponent();
            // objCliente builds up one confirmed step at a time, and a null or empty field means
            // that step must be done again. The pop instance is shared by every lookup and by the
            // save, so pop.popAtivado tracks whether it is currently pushed.
            objCliente = new classClientes();
            pop = new popUpCarregando();
            // On iOS this keeps the carousel content inside the safe area, clear of the status bar
            // and rounded corners.
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
        }

        // toda vez que trocar de carrossel faz uma validação
        protected override void OnCurrentPageChanged()
        {
            // pega a posição do carrossel
            int i = Children.IndexOf(CurrentPage);

            // caso não tenha CPF digitado é obrigatorio o cpf antes de prosseguir
            if (i == 1)
            {
                // Page 1 is reachable only when the CPF was stored by Btncpf_Clicked_1, the terms
                // are accepted and the entry still has text. Each failed check alerts and snaps
                // back to page 0. DisplayAlert is not awaited, so the page switch happens while
                // the alert is showing. Setting CurrentPage here raises this method again with the
                // new index.
                if (string.IsNullOrEmpty(objCliente.cpf))
                {
                    DisplayAlert("Quarito", "Primeiro você deve fornecer seu CPF. Depois clique em avançar!", "OK");
                    CurrentPage = Children[0];
                }
                else if (liTermos == termos.naoLi)
                {
                    DisplayAlert("Quarito", "Você deve aceitar os termos e condições de uso do App. Depois clique em avançar!", "OK");
                    CurrentPage = Children[0];
                }
                else if (string.IsNullOrEmpty(entryCPF.Text))
                {
                    DisplayAlert("Quarito", "Primeiro você deve fornecer seu CPF. Depois clique em avançar!", "OK");
                    CurrentPage = Children[0];
                }
            }
            // caso não tenha Nome digitado é obrigatorio o Nome antes de prosseguir
            if (i == 2)
            {
                // Page 2 requires the name stored by Button_Clicked. StarEntryColor_TextChanged
                // nulls it on every keystroke, so any edit after confirming blocks the swipe.
                if (string.IsNullOrEmpty(objCliente.NOME))
                {
                    DisplayAlert("Quarito", "Primeiro você deve fornecer seu Nome. Depois clique em avançar!", "OK");
                    CurrentPage = Children[1];
                }
                else if (string.IsNullOrEmpty(entryNome.Text))
                {
                    DisplayAlert("Quarito", "Primeiro você deve fornecer seu Nome. Depois clique em avançar!", "OK");
                    CurrentPage = Children[0];
                }
            }
            // caso não tenha Enderação digitado é obrigatorio o Endereco antes de prosseguir
            if (i == 3)
            {
                // CEP stands for the whole address step. BtnEndereco_Clicked stores it, while
                // EntryCEP_TextChanged and EntryBairro_TextChanged null it.
                if (string.IsNullOrEmpty(objCliente.CEP))
                {
                    DisplayAlert("Quarito", "Primeiro você deve fornecer seu endereço completo. Depois clique em avançar!", "OK");
                    CurrentPage = Children[2];
                }
            }
            // caso não tenha E-mail digitado é obrigatorio o E-mail antes de prosseguir
            if (i == 4)
            {
                if (string.IsNullOrEmpty(objCliente.email))
                {
                    DisplayAlert("Quarito", "Primeiro você deve fornecer seu e-mail. Depois clique em avançar!", "OK");
                    CurrentPage = Children[3];
                }
            }
            // caso não tenha Telefone digitado é obrigatorio o Telefone antes de prosseguir
            if (i == 5)
            {
                if (string.IsNullOrEmpty(objCliente.telefone))
                {
                    DisplayAlert("Quarito", "Primeiro você deve fornecer seu telefone. Depois clique em avançar!", "OK");
                    CurrentPage = Children[4];
                }
            }
            // caso não tenha Data digitado é obrigatorio a Data antes de prosseguir
            if (i == 6)
            {
                // Year 1 matches DateTime.MinValue, which EntryData_TextChanged writes on every
                // edit, so an unconfirmed date fails this check.
                if (objCliente.dataNascimento.Year == 1)
                {
                    DisplayAlert("Quarito", "Primeiro você deve fornecer sua data de nascimento. Depois clique em avançar!", "OK");
                    CurrentPage = Children[5];
                }
            }
            // caso não tenha senha digitado é obrigatorio a senha antes de prosseguir
            if (i == 7)
            {
                if (string.IsNullOrEmpty(objCliente.senha))
                {
                    DisplayAlert("Quarito", "Primeiro você deve fornecer sua senha e confirmá-la. Depois clique em avançar!", "OK");
                    CurrentPage = Children[6];
                }
            }

            // caso o usuario voltou e queira na ultima pagina de ok finalizado.
            if (
                i == 6 || i == 4 || i == 0 || i == 5 || i == 3 || i == 5 || i == 2 || i == 1
                )
            {
                // After a successful save, every index from 0 to 6 jumps to page 7. Re-entering
                // this method with index 7 checks senha, which BtnSenha_Clicked stored before the
                // save, so the user stays on page 7.
                if (finalizado)
                {
                    CurrentPage = Children[7];
                }
            }
        }

        /// <summary>
        /// Always returns true, so the platform never handles the back press itself. An open popup
        /// is closed first. Otherwise index 0 replaces MainPage with a fresh login page, indexes 1
        /// to 6 step back one page, and index 7 stays where it is. Any exception is swallowed and
        /// still returns true.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            try
            {
                // caso o pop estiver ativo fecha o pop
                if (pop.popAtivado)
                {
                    // Not awaited. The flag is cleared at once so a second back press moves the
                    // carousel instead of popping again.
                    PopupNavigation.Instance.PopAsync();
                    pop.popAtivado = false;
                    return true;
                }

                // pega a posição do carrossel atual e faz um switch case para fazer o carrossel andar para tras
                int atual = Children.IndexOf(CurrentPage);

                if (atual == 0)
                {
                    Application.Current.MainPage = new NavigationPage(new loginView());
                }
                if (atual == 1)
                {
                    CurrentPage = Children[0];
                }
                if (atual == 2)
                {
                    CurrentPage = Children[1];
                }
                if (atual == 3)
                {
                    CurrentPage = Children[2];
                }
                if (atual == 4)
                {
                    CurrentPage = Children[3];
                }
                if (atual == 5)
                {
                    CurrentPage = Children[4];
                }
                if (atual == 6)
                {
                    CurrentPage = Children[5];
                }

                return true;
            }
            catch (Exception)
            {
                return true;
            }
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            // btnNome is only visible when validarNome passed, so the entry holds more than three
            // characters here. Leading and trailing spaces are dropped before storing.
            objCliente.NOME = entryNome.Text.Trim();
            CurrentPage = Children[2];
        }

        private void StarEntryColor_TextChanged(object sender, TextChangedEventArgs e)
        {
            // diz que toda vez que entryNome (evento TextChanged)
            // ele atualiza o label do nome com o outro do lado concatenando !
            lblNome.Text = string.IsNullOrEmpty(entryNome.Text) ? String.Empty : entryNome.Text + " !";
            // atualiza a variavel do objCliente para dizer que o nome foi alterado, e não é o mesmo que ele pegou do servidor antes.
            // com isso ele vai atualizar o oq foi digitado e não o nome q veio do banco.
            objCliente.NOME = null;

            // The button follows validarNome on every keystroke, so it hides again as soon as the
            // text gets too short.
            if (validarNome())
            {
                btnNome.IsVisible = true;
            }
            else
            {
                btnNome.IsVisible = false;
            }
        }

        private bool validarNome()
        {
            // Counts raw characters, including spaces. "Ana" (3) fails and "Anas" (4) passes.
            if (string.IsNullOrEmpty(entryNome.Text) == false && entryNome.Text.Length > 3)
            {
                return true;
            }
            return false;
        }

        private void NomePage_Appearing(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// Returns to the CPF page at index 0.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // volta para a pagina do cpf
            CurrentPage = Children[0];
        }

        /* marca ou desmarca o aceite dos termos de uso */
        private async void TapGestureRecognizer_Tapped_7(object sender, EventArgs e)
        {
            // imagem q será clicada
            Image img = sender as Image;

            // animação
            await img.ScaleTo(1.2, 100, null);
            await img.ScaleTo(1, 100, null);

            // Switches between the two termos states. The checkbox image and btnCpfAvancar
            // visibility follow liTermos, so the advance button appears only while the terms are
            // accepted.
            if (liTermos == termos.naoLi)
            {
                imgTermos.Source = "boxCheck.png";
                liTermos = termos.li;
                btnCpfAvancar.IsVisible = true;
            }
            else
            {
                if (liTermos == termos.li)
                {
                    imgTermos.Source = "box.png";
                    liTermos = termos.naoLi;
                    btnCpfAvancar.IsVisible = false;
                }
            }
        }

        private void Btncpf_Clicked_1(object sender, EventArgs e)
        {
            // Stores only the digits of the masked CPF: "123.456.789-00" becomes "12345678900".
            // This value is what unlocks page 1 in OnCurrentPageChanged.
            objCliente.cpf = entryCPF.Text.Trim().Replace("-", String.Empty).Replace(".", "");
            CurrentPage = Children[1];
        }

        private async void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            // retorna para o login

            // imagem q será clicada
            Image img = sender as Image;

            // animação
            await img.ScaleTo(1.2, 100, null);
            await img.ScaleTo(1, 100, null);

            // Replaces the whole navigation stack with a new login page, discarding everything
            // entered so far.
            Application.Current.MainPage = new NavigationPage(new loginView());
        }

        private void EntryCPF_TextChanged(object sender, TextChangedEventArgs e)
        {
            // verifica se o texto possui 14 posições para validar se um cpf esta errado
            if (e.NewTextValue.Length == 14)
            {
                btncpf.IsVisible = true;
            }
            else
            {
                // caso em algum momento o usuario apagar 
                // esconde o botão para q ele clique novamente e chegue no metodo de avançar.
                btncpf.IsVisible = false;

                // Any other length undoes the CPF step. It hides the terms box, unticks it,
                // forgets the stored CPF and hides the advance button, so the lookup has to run
                // again before page 1 opens.
                imgTermos.Source = "box.png";
                btnCpfAvancar.IsVisible = false;
                stckTermos.IsVisible = false;
                liTermos = termos.naoLi;
                objCliente.cpf = null;
            }
        }

        private void Btncpf_Clicked(object sender, EventArgs e)
        {
            // vai validar o cpf
            if (classModulo.validarCPF(entryCPF.Text))
            {
                // abrir  pop - up avisando para o usuario que estamos consultando o cpf do cliente
                pop.popAtivado = true;
                // Not awaited. The lookup below starts while the popup is still animating in.
                PopupNavigation.Instance.PushAsync(pop);
                // instanciar a classe de cliente para poder consultar se o cliente já possui cadastro.
                var objConsultaCliente = new classClientes();
                objConsultaCliente.osClassClientesCompleted += ObjCliente_osClassClientesCompleted;
                objConsultaCliente.obterClientePorCPF(entryCPF.Text.Trim().Replace("-", String.Empty).Replace(".", ""), classModulo.gblOneSignalPlayerID);
            }
            else
            {
                DisplayAlert("Quarito", "Parece que o CPF digitado é inválido, tente  novamente", "OK");
            }
        }
        /// <summary>
        /// Closes the popup first, then handles three cases. On an error it shows the message. A
        /// RECNUM other than 0 means the CPF already has a record, so the user can't continue.
        /// Otherwise it reveals the terms box and hides the lookup button. The CPF itself is stored
        /// later, by Btncpf_Clicked_1.
        /// </summary>
        private void ObjCliente_osClassClientesCompleted(object sender, classClientes.classClientesEventArgs e)
        {
            // fechar o pop - up da consulta de clientes
            if (pop.popAtivado)
            {
                PopupNavigation.Instance.PopAsync();
                pop.popAtivado = false;
            }

            if (e.erro)
            {
                DisplayAlert("Quarito", e.messageError, "OK");
            }
            else
                if (e.objclassCliente.RECNUM != 0)
            {
                DisplayAlert("Quarito", "Esse CPF já está cadastrado!", "OK");
            }
            else
            {
                stckTermos.IsVisible = true;
                btncpf.IsVisible = false;
            }
        }

        private async void CPFpage_Appearing(object sender, EventArgs e)
        {
            // Blocks the calling thread for one second, then fades the page to full opacity over
            // 500 ms.
            Thread.Sleep(1000);
            await CPFpage.FadeTo(1, 500, Easing.BounceIn);
        }

        private async void TapGestureRecognizer_Tapped_8(object sender, EventArgs e)
        {
            // retorno o evitarDoubleClick caso esteja ativado
            // vou para a pagina de termos e condições de uso.
            if (evitaDoubleClick)
            { return; }
            evitaDoubleClick = true;

            // label termos de condição de uso
            Label lblTermos = sender as Label;

            // animação
            await lblTermos.ScaleTo(1.2, 100, null);
            await lblTermos.ScaleTo(1, 100, null);

            await Navigation.PushModalAsync(new termosView());

            evitaDoubleClick = false;
        }

        private void BtnCep_Clicked(object sender, EventArgs e)
        {
            // The popup is shown before the lookup starts. The result, or an error, closes it in
            // ObjEndereco_onGetEnderecoCompleted.
            PopupNavigation.Instance.PushAsync(pop);
            pop.popAtivado = true;

            var objConsultaEndereco = new classEndereco();
            objConsultaEndereco.onGetEnderecoCompleted += ObjEndereco_onGetEnderecoCompleted;
            // Keeps only the digits of the masked CEP: "12.345-678" becomes "12345678".
            var cep = entryCEP.Text.Replace(",", String.Empty).Replace("-", String.Empty).Replace(".",string.Empty);

            objConsultaEndereco.getEndereco(cep);

            // Clears the old street, district and city so values from an earlier lookup don't
            // remain. Clearing entryBairro can raise EntryBairro_TextChanged, which nulls
            // objCliente.CEP.
            entryBairro.Text = null;
            entryMunicipio.Text = null;
            entryEndereco.Text = null;
        }

        private void TapGestureRecognizer_Tapped_2(object sender, EventArgs e)
        {
            // Back to the name page at index 1.
            CurrentPage = Children[1];
        }

        /// <summary>
        /// On success it fills and shows the street, district, city and number fields and swaps
        /// btnCep for btnEndereco. The state (uf) goes straight into objCliente.estado, while the
        /// other fields wait for BtnEndereco_Clicked. Filling entryBairro also nulls objCliente.CEP
        /// through its TextChanged handler.
        /// </summary>
        private void ObjEndereco_onGetEnderecoCompleted(object sender, classEnderecoEventArgs e)
        {
            if (pop.popAtivado)
            {
                PopupNavigation.Instance.PopAsync();
                pop.popAtivado = false;
            }

            if (e.erro)
            {
                DisplayAlert("Quarito", "Não foi Possivel obter seu endereço, tente novamente", "OK");
            }
            else
            {
                entryNumero.IsVisible = true;
                objCliente.estado = e.objclassRetorno.uf;
                entryBairro.IsVisible = true;
                entryBairro.Text = e.objclassRetorno.bairro;
                entryMunicipio.IsVisible = true;
                entryMunicipio.Text = e.objclassRetorno.localidade;
                entryEndereco.Text = e.objclassRetorno.logradouro;
                entryEndereco.IsVisible = true;
                btnCep.IsVisible = false;
                btnEndereco.IsVisible = true;
            }
        }

        private void EntryCEP_TextChanged(object sender, TextChangedEventArgs e)
        {
            // 10 is the length of a masked CEP such as "12.345-678". Any other length hides every
            // address field and both buttons and clears the stored address, so page 3 stays
            // blocked until a new lookup is confirmed.
            if (string.IsNullOrEmpty(e.NewTextValue) == false && e.NewTextValue.Length == 10)
            {
                btnCep.IsVisible = true;
            }
            else
            {
                btnEndereco.IsVisible = false;
                btnCep.IsVisible = false;
                entryBairro.IsVisible = false;
                entryMunicipio.IsVisible = false;
                entryEndereco.IsVisible = false;
                entryNumero.IsVisible = false;
                objCliente.endereco = null;
                objCliente.bairro = null;
                objCliente.CEP = null;
                objCliente.municipio = null;
            }
        }

        private void BtnEndereco_Clicked(object sender, EventArgs e)
        {
            // validarEndereco already alerts on failure, so nothing else happens here when a field
            // is empty.
            if (validarEndereco())
            {
                // Street and number are joined with a comma: "Rua A" and "12" give "Rua A, 12".
                // CEP is stored as digits only, and its being set is what unlocks page 3.
                objCliente.endereco = entryEndereco.Text.Trim() + ", " + entryNumero.Text.Trim();
                objCliente.bairro = entryBairro.Text.Trim();
                objCliente.CEP = entryCEP.Text.Trim().Replace(",", String.Empty).Replace("-", String.Empty).Replace(".", string.Empty);
                objCliente.municipio = entryMunicipio.Text.Trim();
                CurrentPage = Children[3];
            }
        }

        private bool validarEndereco()
        {
            // All four visible address fields must be non-empty. Whitespace-only text passes this
            // check.
            if (string.IsNullOrEmpty(entryEndereco.Text)
                || string.IsNullOrEmpty(entryMunicipio.Text)
                || string.IsNullOrEmpty(entryBairro.Text)
                || string.IsNullOrEmpty(entryNumero.Text))
            {
                DisplayAlert("Quarito", "Você deve preenchar todos os campos do endereço!", "OK");
                return false;
            }
            return true;
        }

        private async void NomeEndereco_Appearing(object sender, EventArgs e)
        {
            await enderecoPage.FadeTo(1, 1000, Easing.BounceIn);
        }

        /// <summary>
        /// Any district edit, whether typed or set by the lookup, unconfirms the address step by
        /// nulling CEP.
        /// </summary>
        private void EntryBairro_TextChanged(object sender, TextChangedEventArgs e)
        {
            objCliente.CEP = null;
        }

        private void TapGestureRecognizer_Tapped_3(object sender, EventArgs e)
        {
            // Back to the address page at index 2.
            CurrentPage = Children[2];
        }

        private void EntryEmail_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Every edit forgets the confirmed e-mail, so page 4 stays blocked until
            // BtnEmail_Clicked runs again.
            objCliente.email = null;
            if (string.IsNullOrEmpty(entryEmail.Text) == false && string.IsNullOrEmpty(entryEmail.Text) == false)
            {
                btnEmail.IsVisible = true;
            }
            else
            {
                btnEmail.IsVisible = false;
            }
        }

        private void BtnEmail_Clicked(object sender, EventArgs e)
        {
            // The trimmed e-mail is stored only when both fields match and the format check
            // passes.
            if (validarEmail())
            {
                objCliente.email = entryEmail.Text.Trim();
                CurrentPage = Children[4];
            }
        }

        private bool validarEmail()
        {
            if (string.Compare(entryEmail.Text, entryEmail2.Text) != 0)
            {
                DisplayAlert("Quarito", "Os e-mails digitados não são iguais! Digite o mesmo e-mail!", "OK");
                return false;
            }
            else
            if (RegexUtilities.IsValidEmail(entryEmail.Text) == false)
            {
                DisplayAlert("Quarito", "Esse e-mail não é válido. Tente novamente!", "OK");
                return false;
            }
            return true;
        }

        private async void EmailPage_Appearing(object sender, EventArgs e)
        {
            await emailPage.FadeTo(1, 1000, Easing.BounceIn);
        }

        private void TapGestureRecognizer_Tapped_4(object sender, EventArgs e)
        {
            // Jumps to the birth-date page at index 5.
            CurrentPage = Children[5];
        }


        private void EntrySenha_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void EntrySenha2_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Needs both password fields non-empty. EntrySenha_TextChanged is empty, so this
            // updates only when the confirmation field changes.
            if (string.IsNullOrEmpty(e.NewTextValue) == false && string.IsNullOrEmpty(entrySenha.Text) == false)
            {
                btnSenha.IsVisible = true;
            }
            else
            {
                btnSenha.IsVisible = false;
            }
        }

        private void BtnSenha_Clicked(object sender, EventArgs e)
        {
            if (validarSenha())
            {
                // The trimmed password is stored before the save, and that also satisfies the page
                // 7 check in OnCurrentPageChanged.
                objCliente.senha = entrySenha.Text.Trim();
                pop.popAtivado = true;
                PopupNavigation.Instance.PushAsync(pop);
                // The handler is removed before being added, so each press leaves it attached once.
                objCliente.osClassClientesCompleted -= ObjCliente_osClassClientesCompleted1;
                objCliente.osClassClientesCompleted += ObjCliente_osClassClientesCompleted1;
                // Saves the accumulated objCliente itself. The result comes back through
                // ObjCliente_osClassClientesCompleted1.
                objCliente.inserirAlterar();
            }
        }

        private bool validarSenha()
        {
            // Compares the raw text, spaces included, even though the stored password is trimmed.
            if (entrySenha2.Text != entrySenha.Text)
            {
                DisplayAlert("Quarito", "As senhas não são iguais! Digite a mesma senha nos dois campos!", "OK");
                return false;
            }
            return true;
        }

        private void TapGestureRecognizer_Tapped_5(object sender, EventArgs e)
        {
            // Jumps to the phone page at index 4.
            CurrentPage = Children[4];
        }

        private void EntryData_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Resets the date to MinValue (year 1) on every edit, which is the "missing" value
            // that page 6 checks for.
            objCliente.dataNascimento = DateTime.MinValue;

            if (string.IsNullOrEmpty(e.NewTextValue) == false && string.IsNullOrEmpty(entryData.Text) == false)
            {
                btnData.IsVisible = true;
            }
            else
            {
                btnData.IsVisible = false;
            }
        }

        /* evento que verifica a data que o usuario digitou no textbox */
        private void BtnData_Clicked(object sender, EventArgs e)
        {
            // Filled through ref by validarData, and assigned to objCliente only when parsing
            // succeeds.
            DateTime temp = new DateTime();
            if (validarData(ref temp))
            {
                objCliente.dataNascimento = temp;
                CurrentPage = Children[6];
            }
        }

        /* método que valida o textbox da data */
        private bool validarData(ref DateTime temp)
        {
            // Requires exactly two-digit day and month and a four-digit year in the pt-BR
            // calendar. "07/03/1990" parses, while "7/3/1990" and "31/02/1990" fail.
            if (!DateTime.TryParseExact(entryData.Text, "dd/MM/yyyy", new CultureInfo("pt-BR"), DateTimeStyles.None, out temp))
            {
                DisplayAlert("Quarito", "Essa data é inválida, tente novamente", "OK");
                return false;
            }
            return true;
        }

        private void TapGestureRecognizer_Tapped_6(object sender, EventArgs e)
        {
            // Jumps to the e-mail page at index 3.
            CurrentPage = Children[3];
        }

        private void BtnTelefone_Clicked(object sender, EventArgs e)
        {
            // Removes the brackets and hyphen: "(11)91234-5678" becomes "11912345678". Spaces
            // inside the text are not removed by these calls.
            objCliente.telefone = entryTelefone.Text.Trim().Replace("(",string.Empty).Replace(")",string.Empty).Replace("-",string.Empty);
            CurrentPage = Children[5];
        }

        private void EntryTelefone_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Any edit clears the saved phone until the button confirms it again.
            objCliente.telefone = null;

            // The button appears only at exactly 14 characters, the masked length checked above.
            if (string.IsNullOrEmpty(e.NewTextValue) == false && e.NewTextValue.Length == 14)
            {
                btnTelefone.IsVisible = true;
            }
            else
            {
                btnTelefone.IsVisible = false;
            }
        }

        private void BtnSucesso_Clicked(object sender, EventArgs e)
        {
            // Runs a new CPF lookup for the stored CPF. It uses a separate handler from the
            // initial check, and the popup is pushed after the request starts.
            var objConsultaCliente = new classClientes();
            objConsultaCliente.osClassClientesCompleted += ObjCliente_osClassClientesCompleted2;
            objConsultaCliente.obterClientePorCPF(objCliente.cpf, classModulo.gblOneSignalPlayerID);
            pop.popAtivado = true;
            PopupNavigation.Instance.PushAsync(pop);
        }

        private void removerPaginas()
        {
            // RemoveAt(0) runs six times, and the list shifts after each removal, so the first six
            // pages go. Eight pages leave only the former indexes 6 and 7.
            for (int i = 0; i < 6; i++)
            {
                Children.RemoveAt(0);
            }
        }

        /// <summary>
        /// Waits for the popup to close before acting. On success it moves to page 7 before setting
        /// finalizado, and the page change passes because senha is already stored. It then shows
        /// the success panel with the uppercased name ("maria" becomes "MARIA!") and plays a
        /// 1.9-second scale from 1.5 to 0.8 to 1. On failure it shows the server's message and
        /// stays on the password page.
        /// </summary>
        private async void ObjCliente_osClassClientesCompleted1(object sender, classClientes.classClientesEventArgs e)
        {
            if (pop.popAtivado)
            {
                await PopupNavigation.Instance.PopAsync();
                pop.popAtivado = false;
            }
            if (!e.erro)
            {
                CurrentPage = Children[7];

                finalizado = true;
                // torna visivel a stacklayout de sucesso
                stckSucesso.IsVisible = true;
                // seta o nome do cliente na label do sucesso
                lblSucessoCliente.Text = objCliente.NOME.ToUpper() + "!";

                // passa a imagem por cima da outra
                await imgSucesso.ScaleTo(1.5, 700, Easing.CubicIn);
                await imgSucesso.ScaleTo(.8, 700, Easing.CubicIn);
                await imgSucesso.ScaleTo(1, 500, Easing.CubicIn);
            }
            else
            {
                await DisplayAlert("Quarito", e.messageError, "OK");
            }
        }
    }
}
