/*
 * Finishes a login: closes any open popup, then, if the lookup found the client and the typed
 * password matches, saves the session and opens the main menu; otherwise it shows an alert.
 */
using classesAPP;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lorviZo.views
{
	public partial class novoCadastroOtimizado : CarouselPage
	{
		private void ObjCliente_osClassClientesCompleted2(object sender, classesAPP.classClientes.classClientesEventArgs e)
        {
			// The flag is reset after closing so later replies skip the pop.
			if (pop.popAtivado)
			{
                PopupNavigation.Instance.PopAsync(true);
                pop.popAtivado = false;
            }
			if (e.erro == false)
			{
				// A RECNUM of zero means no client matched the CPF.
				if (e.objclassCliente.RECNUM != 0)
				{
					if (this.entrySenha.Text.Trim() == e.objclassCliente.senha)
					{
						classConfig classConfig = new classConfig();
						classConfig.nomeClienteLogado = e.objclassCliente.NOME;
						classConfig.numeroClienteLogado = e.objclassCliente.NUMERO;
						// Separators are stripped, so 123.456.789-01 is stored as 12345678901.
						classConfig.CPFcliente = this.entryCPF.Text.Trim().Replace("-", string.Empty).Replace(".", string.Empty).Replace(",", string.Empty);
						classConfig.emailClienteLogado = e.objclassCliente.email.Trim();
						// The session is saved before the main page is replaced.
						classConfig.inserir();
						Application.Current.MainPage = new menuPrincipal(true);
					}
					else
					{
						base.DisplayAlert("Quarito", "Senha inválida", "OK");
					}
				}
				else
				{
					base.DisplayAlert("Quarito", "CPF não encontrado.", "OK");
				}
			}
			else
			{
                base.DisplayAlert("Quarito", e.messageError, "OK");
            }
		}
	}
}
