/*
 * Shows a list of merchandise items and fills each visible row's image and price as the row
 * appears. ViewCell_Appearing registers each cell in celulas, and listMercadorias_ItemAppearing
 * looks up the cell bound to the appearing item to set its picture and a pt-BR formatted price. If
 * an item's cell has not been registered yet, that row is left unfilled. Selecting a row opens one
 * shared popup holding the chosen item, and the back button closes that popup first while its
 * popAtivado flag is set.
 */
using System;
using System.Collections.Generic;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using classesAPP;
using Xamarin.Forms.Xaml;
using lorviZo.conversores;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class scanMercadoriasView : ContentPage
    {
        private List<classMercadorias> _lstMercadorias;
        /// <summary>
        /// A single popup instance serves every selection; each tap only replaces its objMercadoria
        /// before pushing it again.
        /// </summary>
        private popUpOtimizadaView pop = new popUpOtimizadaView();
        private Image img;
        private Label preco;
        /// <summary>
        /// Cells are added by ViewCell_Appearing and searched by BindingContext, so an item only
        /// finds a row whose cell has appeared before.
        /// </summary>
        private List<ViewCell> celulas = new List<ViewCell>();
      
        public scanMercadoriasView(List<classMercadorias> lstMercadorias)
        {
            try
            {
                InitializeComponent();
                NavigationPage.SetBackButtonTitle(this, "Voltar");
                _lstMercadorias = lstMercadorias;
                listMercadorias.ItemsSource = _lstMercadorias;
            }
            catch (Exception ex)
            {
                var error = ex.Message;
            }
        }

        private void listMercadorias_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null below raises this event again with a null selection,
            // and this check ends that second call.
            if (((ListView)sender).SelectedItem == null)
            {
                return;
            }
            classMercadorias mercadoriaSelecionada = (classMercadorias)e.SelectedItem;
            pop.objMercadoria = mercadoriaSelecionada;
            PopupNavigation.Instance.PushAsync(pop, true);
            ((ListView)sender).SelectedItem = null;
        }

        private void listMercadorias_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var mer = (classMercadorias)e.Item;
            // The lookup compares BindingContext by reference, so the row must be bound to this
            // exact item object.
            ViewCell celula = celulas.Find(c => c.BindingContext == mer);
            if (celula == null)
            {
                return;
            }
            StackLayout mercadoriaCelula = (StackLayout)celula.View;
            img = (Image)mercadoriaCelula.Children[0];
            preco = (Label)((StackLayout)mercadoriaCelula.Children[1]).Children[1];

            try
            {

                if (mer.foto != null)
                {
                    ImageSource imgSrc = null;
                    byte[] imageData = mer.foto;
                    // An empty photo array leaves img.Source unchanged, so the placeholder image
                    // is shown only when foto is null.
                    if (imageData.Length > 0)
                    {
                        var ms = new System.IO.MemoryStream(imageData);
                        if (ms != null)
                        {
                            ms.Position = 0;
                            //creates the image source from the stream
                            imgSrc = ImageSource.FromStream(() =>
                            {
                                return ms;
                            });

                            img.Source = imgSrc;
                        }
                    }

                }
                else
                {
                    img.Source = "no_pic.jpg";
                }
            }
            catch (Exception)
            { }

            // The price is computed for a quantity of 1.
            decimal valor = classModulo.precoFinalMercadoria(mer, 1);

            // A uc of "un" or "ub" in any letter case counts as a unit, and anything else is shown
            // per kilogram. For example, a value of 1234.5 with uc "UN" becomes "R$ 1.234,50
            // (Unidade)".
            string un = (mer.uc.ToLower() == "un" || mer.uc.ToLower() == "ub") ? " (Unidade)" : " (Kg)";
            this.preco.Text = "R$ " + valor.ToString("N2", new System.Globalization.CultureInfo("pt-BR").NumberFormat) + un;

        }

        /// <summary>
        /// Caches the current cell's Image and price Label and registers the cell so
        /// listMercadorias_ItemAppearing can find the controls of the row bound to its item;
        /// relies on the template layout: child 0 of the outer StackLayout is the
        /// Image, child 1 of the inner StackLayout is the price Label.
        /// </summary>
        private void ViewCell_Appearing(object sender, EventArgs e)
        {
            
            // The Contains check keeps each cell in the list only once when Appearing fires for it
            // again.
            if (!celulas.Contains((ViewCell)sender))
            {
                celulas.Add((ViewCell)sender);
            }
            StackLayout mercadoria = (StackLayout)((ViewCell)sender).View;
            img = (Image)mercadoria.Children[0];           
            StackLayout valores = (StackLayout)mercadoria.Children[1];
            preco = (Label)valores.Children[1];

        }


        protected override bool OnBackButtonPressed()
        {
            try
            {
                // Returning true consumes the back press so the page stays open, while false lets
                // normal navigation leave the page.
                if (pop.popAtivado)
                {
                    PopupNavigation.Instance.PopAsync(true);
                    pop.popAtivado = false;

                    return true;
                }




                return false;
            }
            catch (Exception)
            {
                // When an exception occurs, the back press is still consumed and the page stays
                // open.
                return true;
            }
        }
    }
}
