/*
 * Login page: it checks the CPF and password fields and asks classClientes to look up the client
 * by CPF. The completion handler compares the typed password with the returned record. On a match
 * it saves the client's name, number, stripped CPF and email through classConfig.inserir, then
 * makes menuPrincipal the app's root page. A tappable label requests password recovery for the
 * typed CPF, and the toolbar item and another label open novoCadastroOtimizado. actLogin spins
 * from each request until its completion handler runs.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Windows.Input;
using lorviZo.componentes;
using classesAPP;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class loginView : ContentPage
	{
		public loginView ()
		{
			// If InitializeComponent fails, the error is shown as an alert instead of being
			// thrown, and the back-button title is still set.
			try
			{
				InitializeComponent();
                entryCPF.Keyboard = Keyboard.Numeric;
                entryCPF.Focus();
            }
            catch (Exception ex)
			{
				DisplayAlert("Quarito", ex.Message, "OK");
			}
            NavigationPage.SetBackButtonTitle(this, "voltar");
        }

		private void btoLogin_Clicked(object sender, EventArgs e)
		{
			if (!validar())
			{
				return;
			}
			actLogin.IsRunning = true;
			var ObjCliente = new classClientes();
			// The handler is attached before the lookup starts so the completion event is not
			// missed. Each click uses a new classClientes, so handlers never pile up on one
			// instance.
			ObjCliente.osClassClientesCompleted += ObjCliente_osClassClientesCompleted;
			ObjCliente.obterClientePorCPF(entryCPF.Text.Trim(), classModulo.gblOneSignalPlayerID);
		}
		private void ObjCliente_osClassClientesCompleted(object sender, classClientes.classClientesEventArgs e)
		{
			actLogin.IsRunning = false;

			if (e.erro)
			{
				DisplayAlert("Quarito", e.messageError, "OK");
				return;
			}
			// A record whose RECNUM is 0 means no client exists for that CPF.
			if (e.objclassCliente.RECNUM == 0)
			{
				DisplayAlert("Quarito", "CPF não encontrado.", "OK");
				return;
			}
			if (entrySenha.Text.Trim() != e.objclassCliente.senha)
			{
				DisplayAlert("Quarito", "Senha inválida", "OK");
				return;
			}
			// The CPF is stored without dots, dashes or commas, so "123.456.789-09" becomes
			// "12345678909".
			classConfig novoObjClassConfig = new classConfig()
			{
				nomeClienteLogado = e.objclassCliente.NOME,
				numeroClienteLogado = e.objclassCliente.NUMERO,
				CPFcliente = entryCPF.Text.Trim().Replace("-",string.Empty).Replace(".",string.Empty).Replace(",",string.Empty),
                emailClienteLogado = e.objclassCliente.email.Trim()
			};



            novoObjClassConfig.inserir();
            // Replacing MainPage instead of pushing a page leaves the login page off the
            // navigation stack.
            Application.Current.MainPage = new menuPrincipal(true);

        }
		/// <summary>
		/// The CPF is checked before the password, so only the first failing field raises an alert.
		/// </summary>
		private bool validar()
		{
            if (string.IsNullOrEmpty(entryCPF.Text) || !(classModulo.validarCPF(entryCPF.Text)))
            {
                DisplayAlert("Quarito", "CPF inválido", "OK");
				return false;
            }
            if (string.IsNullOrEmpty(entrySenha.Text))
            {
                DisplayAlert("Quarito", "Senha inválida", "OK");
                return false;
            }
            return true;
		}

		private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
            var objSender = sender as Label;
            await objSender.ScaleTo(1.2, 100);
            await objSender.ScaleTo(1, 100);
			// The spinner starts only after the tap animation finishes. For an invalid CPF it
			// stops once the alert is dismissed.
			actLogin.IsRunning = true;

			if (string.IsNullOrEmpty(entryCPF.Text) || !(classModulo.validarCPF(entryCPF.Text)))
			{
				await DisplayAlert("Quarito", "Digite um CPF válido", "OK");
				actLogin.IsRunning = false;

			}
			else
			{
				var ObjCliente = new classClientes();
				ObjCliente.osClassClientesCompleted += ObjCliente_osClassClientesCompleted1;
				ObjCliente.recuperarSenha(entryCPF.Text.Trim());
			}
		}

		private void ObjCliente_osClassClientesCompleted1(object sender, classClientes.classClientesEventArgs e)
		{
			actLogin.IsRunning = false;
			if (e.erro)
			{
				DisplayAlert("Quarito", "Erro ao recuperar senha: " + e.messageError, "OK");
			}
			else
			{
				DisplayAlert("Quarito", "Senha enviada para o seu email :" + e.objclassCliente.email, "OK");
            }
		}

		private void ToolbarItem_Clicked(object sender, EventArgs e)
		{
            Application.Current.MainPage = new novoCadastroOtimizado();
        }

		private async void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
		{
            var objSender = sender as Label;
            await objSender.ScaleTo(1.2, 100);
            await objSender.ScaleTo(1, 100);
            Application.Current.MainPage = new novoCadastroOtimizado();
        }
	}
}
