/*
 * Shows the people a shopping list is shared with and lets the user add or remove shares by CPF.
 * The constructor keeps the list and loads its shares. Adding and removing each subscribe a
 * completion handler on a classListaCompartilhamentos object and then call inserir or excluir.
 * Both completion handlers report errors and call listarCompartilhamentos again. That reload's
 * handler hides the activity indicator, shows the list and re-enables the share button.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace lorviZo.views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class listaCompartilhamentosView : ContentPage
	{
		/// <summary>
		/// The list whose shares are shown; its ID, clienteCriador and titulo feed the list and
		/// insert calls.
		/// </summary>
		classesAPP.classListaCompras _objListaCompras;
		public listaCompartilhamentosView(classesAPP.classListaCompras objListaCompras)
		{
			InitializeComponent();

			_objListaCompras = objListaCompras;

			tituloLista.Text = string.Format("Lista: {0}", objListaCompras.titulo);

			listarCompartilhamentos();
		}

		public void listarCompartilhamentos()
		{

			classesAPP.classListaCompartilhamentos obj = new classesAPP.classListaCompartilhamentos();
			// The handler is attached before listar is called so its completion event is received.
			obj.onClassListaCompartilhamentosCompleted += ObjListaCompartilhamentos_onClassListaCompartilhamentosCompleted;
			obj.listar(_objListaCompras.ID);
		}


		void ObjListaCompartilhamentos_onClassListaCompartilhamentosCompleted(object sender, classesAPP.classListaCompartilhamentos.classListaCompartilhamentosEventArgs e)
		{
			// The busy state is undone on both success and error; on error ItemsSource is left as
			// it was.
			actCompartilhamentos.IsVisible = false;
			listListaCompartilhamentos.IsVisible = true;

			btnCompartilhar.IsEnabled = true;

			if (!e.erro)
			{
				listListaCompartilhamentos.ItemsSource = e.lstListaCompartilhamentos;
			}
			else
			{
				DisplayAlert("Quarito", "star erro: " + e.messageError, "OK");
			}
		}

		void ObjListaCompartilhamento_onClassListaCompartilhamentosCompletedDelete(object sender, classesAPP.classListaCompartilhamentos.classListaCompartilhamentosEventArgs e)
		{
			if (e.erro)
				DisplayAlert("Quarito", e.messageError, "OK");
			else
				edtCPF.Text = string.Empty;

			// Reloads after every delete, whatever the outcome, to restore the busy state and show
			// current data.
			listarCompartilhamentos();
		}

		void Compartilhar_Clicked(object sender, EventArgs e)
		{
			if(!validar())
			{
				return;
			}

			actCompartilhamentos.IsVisible = true;
			listListaCompartilhamentos.IsVisible = false;

			btnCompartilhar.IsEnabled = false;

			classesAPP.classListaCompartilhamentos obj = new classesAPP.classListaCompartilhamentos();
			obj.onClassListaCompartilhamentosCompleted += ObjListaCompartilhamentos_onClassListaCompartilhamentosCompletedInsert;
			// Strips commas, dots and hyphens, so 123.456.789-09 is sent as 12345678909.
			obj.CPF = edtCPF.Text.Trim().Replace(",", string.Empty).Replace(".", string.Empty).Replace("-", string.Empty);
			obj.cd_listaCompras = _objListaCompras.ID;
			
			obj.inserir(_objListaCompras.clienteCriador, _objListaCompras.titulo);
		}

		void ObjListaCompartilhamentos_onClassListaCompartilhamentosCompletedInsert(object sender, classesAPP.classListaCompartilhamentos.classListaCompartilhamentosEventArgs e)
		{
			if (e.erro)
				DisplayAlert("Quarito", e.messageError, "OK");
			else
				edtCPF.Text = string.Empty;

			listarCompartilhamentos();
		}

		bool validar()
		{
			// The empty check runs first, so validarCPF never receives null or an empty string.
			if (string.IsNullOrEmpty(edtCPF.Text) || !classesAPP.classModulo.validarCPF(edtCPF.Text))
			{
				DisplayAlert("Quarito", "CPF inválido", "OK");
				return false;
			}

			classesAPP.classConfig confg = new classesAPP.classConfig();
			// Loads the stored user CPF, which is compared with the typed CPF after removing the
			// same punctuation.
			confg.obter();

			//teste de compartilhamento com o mesmo cpf que houve o compartilhamento
			if(confg.CPFcliente == edtCPF.Text.Replace("-", string.Empty).Replace(".", string.Empty).Replace(",",string.Empty))
			{
				DisplayAlert("Quarito", "Você não pode compartilhar a lista com você mesmo!", "OK");
				return false;
			}

			return true;
		}

		protected override bool OnBackButtonPressed()
		{
			// Returning true stops the default back handling, so the page is popped only once,
			// here.
			Navigation.PopAsync();

			return true;
		}

		private void listListaCompartilhamentos_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			if (e.SelectedItem != null)
			{
				// Clearing the selection stops rows staying highlighted after a tap.
				this.listListaCompartilhamentos.SelectedItem = null;
			}
		}

		async private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
			Image img = (Image)sender;

			// The share to delete travels as the CommandParameter of the image's first gesture
			// recognizer.
			classesAPP.classListaCompartilhamentos _objListaCompartilhamentos = ((TapGestureRecognizer)img.GestureRecognizers[0]).CommandParameter as classesAPP.classListaCompartilhamentos;

			bool resp = await DisplayAlert("Quarito", "Deseja retirar o usuário com CPF: " + _objListaCompartilhamentos.CPF.Trim() + " desta lista de compras?", "Sim", "Cancelar");
			if(!resp)
			{
				return;
			}

			actCompartilhamentos.IsVisible = true;
			listListaCompartilhamentos.IsVisible = false;

			btnCompartilhar.IsEnabled = false;

			_objListaCompartilhamentos.onClassListaCompartilhamentosCompleted += ObjListaCompartilhamento_onClassListaCompartilhamentosCompletedDelete;
			_objListaCompartilhamentos.excluir();
		}
	}
}
