/*
 * Shows one menu item's trimmed title and icon, dimmed to 0.4 opacity at start. Writing a selected
 * id to itemClicado highlights this view or dims it again, and a tap raises onItemClicked with the
 * item.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using classesAPP;

namespace lorviZo.componentes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pedidosComprasSecoes : ContentView
	{

		private classMenuItens objitem = new classMenuItens();
		public event EventHandler<classMenuItens> onItemClicked;
		private double opacidade = 0.4;

		/// <summary>
		/// Write-only; each view compares the id to its own item, so the same id can be sent to
		/// every section.
		/// </summary>
		public int itemClicado
		{
			set
			{
				if (objitem.Id == value) {
					lblTitulo.Opacity = 1;
					imgIcone.Opacity = 1;
					// The 200 ms scale animation runs alongside the instant opacity change.
					imgIcone.ScaleTo(2, 200);
				}
				else {
					lblTitulo.Opacity = opacidade;
					imgIcone.Opacity = opacidade;
					imgIcone.ScaleTo(1, 200);
				}
			}
		}

		
		public pedidosComprasSecoes (classMenuItens _objitem)
		{
			InitializeComponent ();
			objitem = _objitem;
			iniciaComponent();
		}

		private void iniciaComponent() {
			lblTitulo.Opacity = opacidade;
			imgIcone.Opacity = opacidade;
			lblTitulo.Text = objitem.Title.Trim();
			imgIcone.Source = objitem.icone;
		}

		private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
			onItemClicked.Invoke(this, objitem);
		}
}
}
