/*
 * A Xamarin.Forms page that either registers a new customer or shows and edits the logged-in
 * customer's data. For a new registration, the user taps the CPF icon first, which looks the CPF
 * up. If no customer has it, the CEP block appears. A completed CEP lookup fills the address and
 * reveals the rest of the form. In edit mode the constructor fills every field read-only, and
 * btoEditar unlocks them. In both modes btoCadastrar validates with validarforms, builds a
 * classClientes, calls inserirAlterar, and handles the result in the completion event.
 * _novoCadastro decides where navigation goes after saving or on back.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using classesAPP;
using lorviZo.componentes;

namespace lorviZo.views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class novoCadastroView : ContentPage
	{
		/// <summary>
		/// Non-null only in edit mode; btoCadastrar_Clicked uses it to choose between NUMERO 0 and
		/// the logged-in customer's number.
		/// </summary>
		classClientes _objCliente;
		/// <summary>
		/// True pops back to the previous page; false replaces MainPage with menuPrincipal, both on
		/// back and after a successful save.
		/// </summary>
		Boolean _novoCadastro;
		classClientes _objClienteNovoCadastro;

		


	
		/// <summary>
		/// Returning true in both branches suppresses the default back handling, so only the
		/// navigation chosen here happens.
		/// </summary>
		protected override bool OnBackButtonPressed()
		{
			if (_novoCadastro)
			{
				Navigation.PopAsync();
				return true;
			}
			else
			{
				Application.Current.MainPage = new menuPrincipal();
				return true;
			}
		}

		/// <summary>
		/// A null objCliente leaves the form in its XAML state for a new registration. Otherwise
		/// every field is filled with the customer's trimmed values and dimmed to 0.8 opacity while
		/// disabled. The Trim calls need each of those strings to be non-null.
		/// </summary>
		public novoCadastroView (classClientes objCliente, Boolean novoCadastro)
		{
			InitializeComponent ();

            page.Title = "Meus Dados";

			starCEP.onEnderecoCompleted += StarCEP_onEnderecoCompleted;
			_novoCadastro = novoCadastro;

			if (objCliente != null)
            {

				this.dthNascimento.mostrarComponente = objCliente.mostrarDataNascimento;
				this.stackData.IsVisible = objCliente.mostrarDataNascimento;

				btoCadastrar.IsVisible = false;

				// The save button stays hidden, labelled "Alterar", until btoEditar_Clicked shows
				// it.
				btoCadastrar.Text = "Alterar";
				btoEditar.IsVisible = true;
				btoEditar.IsEnabled = true;
                _objCliente = objCliente;
				starCEP.desabilitar = true;
				starCEP.Text = objCliente.CEP;
				actCPF.IsVisible = false;
				imgCPF.IsVisible = false;
				// The CPF is read from the stored config instead of from objCliente.
				classConfig objConfig = new classConfig();
				objConfig.obter();
				entryCPF.Text = objConfig.CPFcliente;
				objConfig = null;
				entryCPF.IsVisible = true;
				entryCPF.IsEnabled = false;
				entryCPF.Opacity = 0.8;
				stackCEP.IsVisible = true;
				stackCadastro.IsVisible = true;
				entryMunicipio.IsEnabled = false;
				entryMunicipio.Opacity = 0.8;
				entryMunicipio.Text = objCliente.municipio.Trim();
				pckEstados.IsEnabled = false;
				pckEstados.Opacity = 0.8;
				pckEstados.estado = objCliente.estado.Trim();
				entryEndereco.IsEnabled = false;
				entryEndereco.Opacity = 0.8;
				entryEndereco.Text = objCliente.endereco.Trim();
				entryBairro.IsEnabled = false;
				entryBairro.Opacity = 0.8;
				entryBairro.Text = objCliente.bairro.Trim();
				entryNome.IsEnabled = false;
				entryNome.Opacity = 0.8;
				entryNome.Text = objCliente.NOME.Trim();
				entrySenha.IsEnabled = false;
				entrySenha.Opacity = 0.8;
				entrySenha.Text = objCliente.senha.Trim();
				entryConferirSenha.IsEnabled = false;
				entryConferirSenha.Opacity = 0.8;
				entryConferirSenha.Text = objCliente.senha.Trim();
				entryTelefone.IsEnabled = false;
				entryTelefone.Opacity = 0.8;
				entryTelefone.Text = objCliente.telefone.Trim();
				dthNascimento.IsEnabled = false;
				dthNascimento.opacidade = 0.8;
				dthNascimento.data = objCliente.dataNascimento;
				entryEmail.IsEnabled = false;
				entryEmail.Opacity = 0.8;
				entryEmail.Text = objCliente.email.Trim();

			}

		}



        /// <summary>
        /// Raised by the CEP component when its lookup ends; on error only the message is shown and
        /// the registration block stays hidden.
        /// </summary>
        void StarCEP_onEnderecoCompleted(object sender, classEnderecoEventArgs e)
        {
			if (e.erro)
            {
				DisplayAlert("Loja Exemplo", e.messageError, "OK");
				return;
			}

			this.stackCadastro.IsVisible = true;
			actCadastrar.IsRunning = false;


			// When the lookup returns no bairro, the field stays editable and gets focus so the
			// user can type it; otherwise it is filled and locked.
			if (e.objclassRetorno.bairro!= string.Empty)
            {
				entryBairro.Text = e.objclassRetorno.bairro;
				entryBairro.IsEnabled = false;
			}
			else
            {
				entryBairro.Focus();
            }

			entryMunicipio.Text = e.objclassRetorno.localidade;
			entryMunicipio.IsEnabled = false;
			entryEndereco.Text = e.objclassRetorno.logradouro;
			pckEstados.estado = e.objclassRetorno.uf;
			pckEstados.IsEnabled = false;
		}




		void btoCadastrar_Clicked (object sender, System.EventArgs e)
		{
			

			// On failure validarforms runs twice, which is harmless: the ';' it appends to the
			// email on the first run is already there on the second.
			if(validarforms() != string.Empty)
            {
				DisplayAlert("Loja Exemplo", validarforms(), "OK");
				return;
			}

			actCadastrar.IsRunning = true;
			
			classClientes objCliente = new classClientes();
			classConfig objConfig = new classConfig();
			objConfig.obter();

			// Number 0 marks an insert; an existing customer is saved under the number stored in
			// config.
			if(_objCliente == null)
            {
				objCliente.NUMERO = 0;
			}
			else
            {
				objCliente.NUMERO = objConfig.numeroClienteLogado;
			}

			objCliente.NOME =entryNome.Text.Trim();
			objCliente.dataNascimento = dthNascimento.data;
			// Strips separators, e.g. "11.9999-0000" becomes "1199990000"; the CEP and CPF get the
			// same treatment.
			objCliente.telefone = entryTelefone.Text.Trim().Replace(",", string.Empty).Replace(".", string.Empty).Replace("-", string.Empty);
			objCliente.CEP = starCEP.CEP.Replace(",", string.Empty).Replace(".", string.Empty).Replace("-", string.Empty);
			objCliente.endereco = entryEndereco.Text.Trim();
			objCliente.municipio = entryMunicipio.Text.Trim();
			objCliente.estado = pckEstados.estado.Trim();
			objCliente.bairro = entryBairro.Text.Trim();
			objCliente.email = entryEmail.Text.Trim().TrimEnd(';');
			objCliente.senha = entrySenha.Text.Trim();
			objCliente.cpf = entryCPF.Text.Trim().Replace(",", string.Empty).Replace(".", string.Empty).Replace("-", string.Empty);

			// Subscribing before inserirAlterar ensures the completion event reaches this page.
			objCliente.osClassClientesCompleted += ObjCliente_osClassClientesCompleted1;
			objCliente.inserirAlterar();

			_objClienteNovoCadastro = objCliente;
			objCliente = null;

		}

        /// <summary>
        /// Stops the spinner, then shows the success text matching the mode and navigates as
        /// _novoCadastro dictates, or shows the returned error.
        /// </summary>
        void ObjCliente_osClassClientesCompleted1(object sender, classClientes.classClientesEventArgs e)
		{
			actCadastrar.IsRunning = false;
			if (!e.erro)
			{
				if (this._novoCadastro)
				{
					DisplayAlert("Loja Exemplo", string.Format("Cadastro realizado com sucesso!"), "OK");
					Navigation.PopAsync();
				}
				else
				{
					DisplayAlert("Loja Exemplo", "Alteração realizada com sucesso!", "OK");
					Application.Current.MainPage = new menuPrincipal();
				}
			}
			else
			{
				DisplayAlert("Loja Exemplo", e.messageError, "OK");
			}
		}

		/// <summary>
		/// Returns the message of the first rule that fails, in this order, or string.Empty when
		/// the whole form is valid.
		/// </summary>
		String validarforms()
        {
			if (string.IsNullOrEmpty(entryEndereco.Text))
            {
				return "Preencher endereço";
			}

			if (string.IsNullOrEmpty(entryBairro.Text))
			{
				return "Preencher bairro";
			}

			if (string.IsNullOrWhiteSpace(entryNome.Text))
			{
				return "Preencher nome";

			}


			if (string.IsNullOrWhiteSpace(entryTelefone.Text))
			{
				return "Preencher telefone";

			}


			// Counts trimmed characters including punctuation: "1234567" (7) is rejected, eight
			// characters pass.
			if (entryTelefone.Text.Trim().Length <=7 )
			{
				return "Preencher telefone corretamente";

			}




			if (dthNascimento.mostrarComponente && dthNascimento.data == DateTime.MinValue)
			{
				return "Data Inválida";

			}

			if (string.IsNullOrEmpty(entryTelefone.Text))
			{
				return "Preencher telefone";

			}


			if (string.IsNullOrWhiteSpace(entryEmail.Text))
			{
				return "Preencher email";

			}

			entryEmail.Text += (entryEmail.Text.Trim().Last() != ';' ? ";" : "").Trim();
			string[] emails = entryEmail.Text.Split(';');

			foreach(string email in emails)
            {
				if(!string.IsNullOrEmpty(email) && !RegexUtilities.IsValidEmail(email))
                {
					return "Email invalido: " + email;
                }
            }


			if (string.IsNullOrEmpty(entrySenha.Text))
			{
				return "Preencher senha";

			}

			// An exact comparison, so a difference only in spaces also fails.
			if (entrySenha.Text != entryConferirSenha.Text)
			{
				return "Senhas não conferem";

			}

			return string.Empty;
		}



        /// <summary>
        /// Runs only for a valid CPF; it swaps the icon for a spinner and asks for the customer
        /// registered under that CPF.
        /// </summary>
        public void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
			if(!validarCPF())
            {
				return;
            }


			actCPF.IsRunning = true;
			imgCPF.IsVisible = false;
			actCPF.IsVisible = true;

			classClientes objCliente = new classClientes();
			objCliente.osClassClientesCompleted += ObjCliente_osClassClientesCompleted;
			objCliente.obterClientePorCPF(entryCPF.Text.Trim(), classModulo.gblOneSignalPlayerID);

		}

        /// <summary>
        /// A nonzero RECNUM means the CPF is already registered, so registration stops and the icon
        /// returns. Otherwise the CPF is locked, the CEP block appears and the birth-date field
        /// follows the returned flag.
        /// </summary>
        private void ObjCliente_osClassClientesCompleted(object sender, classClientes.classClientesEventArgs e)
        {

			actCPF.IsRunning = false;
			if (e.erro)
			{
				DisplayAlert("Loja Exemplo", e.messageError, "OK");
				imgCPF.IsVisible = true;
				actCPF.IsVisible = false;
				return;
			}


			if (e.objclassCliente.RECNUM != 0)
			{
				DisplayAlert("Loja Exemplo", "Cliente já cadastrado", "OK");
				imgCPF.IsVisible = true;
				actCPF.IsVisible = false;
				return;
			}

			imgCPF.IsVisible = false;
			entryCPF.IsEnabled = false;
			entryCPF.Opacity = 0.8;
			actCPF.IsVisible = false;
			stackCEP.IsVisible = true;

			this.dthNascimento.mostrarComponente = e.objclassCliente.mostrarDataNascimento;
			this.stackData.IsVisible = e.objclassCliente.mostrarDataNascimento;


		}


		Boolean validarCPF()
        {
			// An empty CPF or one rejected by classModulo.validarCPF shows the alert and returns
			// false.
			if (String.IsNullOrEmpty(entryCPF.Text) || !classModulo.validarCPF(entryCPF.Text))
			{
				DisplayAlert("Loja Exemplo", "CPF inválido", "OK");
				return false;
			}


			return true;
		}


		/// <summary>
		/// Unlocks the editable fields and shows the save button. CPF, CEP, municipality and state
		/// stay locked, and bairro is unlocked only when empty.
		/// </summary>
		void btoEditar_Clicked(object sender, System.EventArgs e)
		{
			btoEditar.IsVisible = false;
			btoEditar.IsEnabled = false;
			btoCadastrar.IsVisible = true;
			entryEndereco.IsEnabled = true;
			entryEndereco.Opacity = 1;
			entryNome.IsEnabled = true;
			entryNome.Opacity = 1;
			entrySenha.IsEnabled = true;
			entrySenha.Opacity = 1;
			entryConferirSenha.IsEnabled = true;
			entryConferirSenha.Opacity = 1;
			entryTelefone.IsEnabled = true;
			entryTelefone.Opacity = 1;
			dthNascimento.IsEnabled = true;
			dthNascimento.opacidade = 1;
			entryEmail.IsEnabled = true;
			entryEmail.Opacity = 1;

			if (string.IsNullOrEmpty(entryBairro.Text.Trim()))
			{
				entryBairro.IsEnabled = true;
				entryBairro.Opacity = 1;
			}

		}



	}

}
