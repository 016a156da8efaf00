/*
 * A popup that lists delivery or pickup time slots, depending on the method given to the
 * constructor. Setting iniciaHorarios to true fills the list through
 * classHorariosEntregas.listaLocal. Picking a slot closes the popup, raises onClicked with that
 * slot and clears the selection. Background taps do nothing until a slot has been picked once.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using classesAPP;
using System.Collections.Generic;

namespace lorviZo.views {
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class popUpHorariosEntregas : PopupPage {
		private bool _lctPopAtivado;
		public bool popAtivado {
			get {
				return _lctPopAtivado;
			}
			set {
				_lctPopAtivado = value;
			}
		}

		public event System.EventHandler<classHorariosEntregas> onClicked;

		private classHorariosEntregas.metodo _metodoHorarios;

		/// <summary>
		/// Write-only trigger: each assignment of true reloads the list, and false is ignored.
		/// </summary>
		public bool iniciaHorarios {
			set {
				if (value == true) {
					iniciaHorariosLocal ();
				}
			}
		}

		void iniciaHorariosLocal() {
			classHorariosEntregas hora = new classHorariosEntregas ();

			List<classHorariosEntregas> lista = new List<classHorariosEntregas> ();

			hora.listaLocal (ref lista, _metodoHorarios);

			lsthorarios.ItemsSource = lista;
		}
		/// <summary>
		/// Stays true until the first slot is picked, which keeps OnBackgroundClicked from closing
		/// the popup.
		/// </summary>
		private bool _primeiraEntrada = true;
		public popUpHorariosEntregas (classHorariosEntregas.metodo metodoHorarios) {
			InitializeComponent ();

			_metodoHorarios = metodoHorarios;

			// Any other method value leaves the label unchanged.
			switch (metodoHorarios) {
				case classHorariosEntregas.metodo.entrega:
					lblMetodo.Text = "para receber seu pedido em domicílio";
					break;
				case classHorariosEntregas.metodo.retirada:
					lblMetodo.Text = "para retirar seu pedido na filial";
					break;
			}

		}

		protected override bool OnBackgroundClicked () {
			if (_primeiraEntrada == true) {
				return false;
			}
			_lctPopAtivado = false;
			Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync ();
			return false;
		}


		private void Lsthorarios_ItemSelected (System.Object sender, SelectedItemChangedEventArgs e) {
			if (lsthorarios.SelectedItem != null) {
				_primeiraEntrada = false;
				Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync ();
				_lctPopAtivado = false;
				onClicked.Invoke (this, (classHorariosEntregas)e.SelectedItem);
				// Resetting the selection lets the same slot be picked again, and the null check
				// above skips the event this reset raises.
				lsthorarios.SelectedItem = null;
			}
		}
	}
}
