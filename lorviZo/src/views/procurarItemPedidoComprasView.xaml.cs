/*
 * Searches merchandise for one purchase order by typed keyword or scanned barcode, shows each hit
 * as an editable row, and saves the rows the user changed. Before each new search, and when the
 * page disappears or back is pressed, inserirMercadorias gathers rows flagged as altered and sends
 * them in one insert request. The insert's completion handler raises OnInsertCompleted and, if
 * back was pressed, pops the page. Searching runs through an event: consultaCodigoBarra disables
 * the controls and shows a spinner, and ObjMercadoria_onClassMercadoriasCompleted restores them
 * and fills the list. _backButtonPressed carries the back request across the insert so leaving
 * waits for the save.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using lorviZo.componentes;
using classesAPP;

namespace lorviZo.views {
	 [XamlCompilation(XamlCompilationOptions.Compile)]
	 public partial class procurarItemPedidoComprasView : ContentPage
	{

		/// <summary>
		/// Raised with null event args after each insert completes, whether it succeeded or failed.
		/// </summary>
		public event EventHandler OnInsertCompleted;
		private int _codigoFilial;
		/// <summary>
		/// Set only by the back button, so the page is popped after pending edits are saved rather
		/// than immediately.
		/// </summary>
		private bool _backButtonPressed = false;
		private classPedidosComprasApp _objPedidosComprasApp = null;

		public procurarItemPedidoComprasView(classPedidosComprasApp objPedidosComprasApp)
		{
			InitializeComponent();

			_objPedidosComprasApp = objPedidosComprasApp;
			// The branch number passed to every merchandise search.
			_codigoFilial = objPedidosComprasApp.filial;

		}
		void btnProcurar_Clicked(object sender, EventArgs e)
		{
			if (string.IsNullOrEmpty(entryProcurar.Text))
				return;

			consultaCodigoBarra(entryProcurar.Text.Trim());
		}

		void consultaCodigoBarra(string _DescricaoBarra)
		{
			// Edited rows must be saved first, because clearing the stack below discards the row
			// components that hold the unsaved quantities.
			inserirMercadorias();

			stackMercadorias.Children.Clear();
			actprocura.IsVisible = true;
			btnProcurar.IsEnabled = false;
			frameProcurar.IsEnabled = false;

			try
			{
				classMercadorias objMercadoria = new classMercadorias();
				objMercadoria.onClassMercadoriasCompleted += new EventHandler<classMercadorias.classMercadoriasEventArgs>(ObjMercadoria_onClassMercadoriasCompleted);
				objMercadoria.listar(_codigoFilial, _DescricaoBarra, _objPedidosComprasApp.ID);

			}
			catch (Exception)
			{
			}
		}

		async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
			try
			{
				// The camera permission is requested only when the check finds it not granted, and
				// the request's answer replaces the status.
				var status = await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Camera);

				if (status != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
				{
					var results = await Plugin.Permissions.CrossPermissions.Current.RequestPermissionsAsync(Plugin.Permissions.Abstractions.Permission.Camera);
					status = results[Plugin.Permissions.Abstractions.Permission.Camera];
				}

				if (status == Plugin.Permissions.Abstractions.PermissionStatus.Granted)
				{
					var ZXingScannerView = new ZXing.Mobile.MobileBarcodeScanner();
					ZXingScannerView.BottomText = "Aguarde, o código será escaneado automaticamente";
					ZXingScannerView.TopText = "Posicione o celular aproximadamente 15cm do código ";


					var result = await ZXingScannerView.Scan();

					// A null result, as from a cancelled scan, leaves the field unchanged and
					// starts no search.
					if (result != null)
					{
						entryProcurar.Text = result.ToString().Trim();
						consultaCodigoBarra(entryProcurar.Text.Trim());
					}


				}
				else
				{
					await DisplayAlert("Quarito", "Vá em configurações > aplicativos, selecione este app e habilite todas as permissões", "OK");
				}
			}
			catch (Exception ex)
			{
				await DisplayAlert("Quarito", ex.Message, "OK");
			}



		}
		void ObjMercadoria_onClassMercadoriasCompleted(object sender, classMercadorias.classMercadoriasEventArgs e)
		{
			// Controls are restored before the error check, so a failed search also re-enables
			// searching, showing no message.
			actprocura.IsVisible = false;
			btnProcurar.IsEnabled = true;
			frameProcurar.IsEnabled = true;

			if (!e.erro)
			{
				if (e.lstClassMercadoria.Count > 0)
				{
					stackMercadorias.Children.Clear();

					foreach (var mercadoria in e.lstClassMercadoria)
					{
						var objMercadoria = new pedidosComprasMercadoriasProcurar(mercadoria, _objPedidosComprasApp);
						stackMercadorias.Children.Add(objMercadoria);

						// Each hit adds a row followed by a separator, so the stack alternates
						// component types; inserirMercadorias relies on a type check to skip
						// separators.
						stackMercadorias.Children.Add(new starBoxView());
					}
				}
				else {
					DisplayAlert("Quarito", "Nenhum Produto encontrado para a palavra chave: " + entryProcurar.Text.Trim(), "OK");
				}
			}


		}
		/// <summary>
		/// Builds one batch from rows whose alteracao flag is set, clearing each flag so a later
		/// call (for example OnDisappearing after back) does not send the same edit twice. New
		/// records use ID 0. classModulo.gblWaiting stays true until the insert completes.
		/// </summary>
		void inserirMercadorias()
		{
			bool alteracao = false;

			List<classPedidosComprasAppMercadorias> lstClassPedidosComprasAppMercadorias = new List<classPedidosComprasAppMercadorias>();

			foreach (var children in stackMercadorias.Children)
			{
				// Exact type comparison, so separators and any subclass of the row component are
				// skipped.
				if (children.GetType() == typeof(pedidosComprasMercadoriasProcurar))
				{
					var objComponente = (pedidosComprasMercadoriasProcurar)children;



					if (objComponente.alteracao)
					{
						classModulo.gblWaiting = true;
						alteracao = true;
						objComponente.alteracao = false;
						classPedidosComprasAppMercadorias objPedidosComprasAppMercadorias = new classPedidosComprasAppMercadorias();
						objPedidosComprasAppMercadorias.ID = 0;
						objPedidosComprasAppMercadorias.quantidade = objComponente.quantidade;
						objPedidosComprasAppMercadorias.descricao = objComponente._objMercadoria.descricao;
						objPedidosComprasAppMercadorias.cd_PedidosComprasApp = objComponente._objPedidosComprasApp.ID;
						objPedidosComprasAppMercadorias.UC = objComponente._objMercadoria.uc;
						objPedidosComprasAppMercadorias.valor = objComponente._preco;
						objPedidosComprasAppMercadorias.cd_mercadoria = objComponente._objMercadoria.mercadoria;


						lstClassPedidosComprasAppMercadorias.Add(objPedidosComprasAppMercadorias);
					}


				}
			}


			if (alteracao)
			{
				classPedidosComprasAppMercadorias objPedidosComprasAppMercadorias = new classPedidosComprasAppMercadorias();
				objPedidosComprasAppMercadorias.onClassPedidosComprasAppMercadoriasCompleted += new EventHandler<classPedidosComprasAppMercadorias.classPedidosComprasAppMercadoriasEventArgs>(ObjPedidosComprasAppMercadorias_onClassPedidosComprasAppMercadoriasCompleted);
				objPedidosComprasAppMercadorias.inserir(lstClassPedidosComprasAppMercadorias);
			}
			else
			{
				// With nothing to save there is no completion event to wait for, so a pending back
				// request is honoured here.
				if (_backButtonPressed)
				{
					_backButtonPressed = false;
					Navigation.PopAsync();
				}
			}
		}

		void ObjPedidosComprasAppMercadorias_onClassPedidosComprasAppMercadoriasCompleted(object sender, classPedidosComprasAppMercadorias.classPedidosComprasAppMercadoriasEventArgs e)
		{
			classModulo.gblWaiting = false;
			OnInsertCompleted(this, null);
			if (e.erro)
			{
				DisplayAlert("Quarito", e.messageError, "OK");
			}
			else
			{

				if (_backButtonPressed)
				{
					_backButtonPressed = false;
					Navigation.PopAsync();
				}
			}



		}

		protected override void OnDisappearing()
		{
			inserirMercadorias();
		}

		/// <summary>
		/// Returning true cancels the default navigation; the page is popped later by
		/// inserirMercadorias or by the insert completion handler.
		/// </summary>
		protected override bool OnBackButtonPressed()
		{
			_backButtonPressed = true;
			inserirMercadorias();

			return true;
		}
	}
}
