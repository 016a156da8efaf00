/*
 * Shows a picker of branches and, for the chosen branch, a list of items whose photos are loaded
 * from byte arrays. Loading is event-driven: the picker's selection calls
 * iniciarlistaMercadoriasViewPorFilial, which shows a busy indicator and starts the load. The
 * completion handler then fills the list or shows an error. ViewCell_Appearing stores the current
 * cell's image in a field that listMercadorias_ItemAppearing reads later. Selecting an item opens
 * a popup instance that is reused. The back button closes that popup, or otherwise swaps the app's
 * main page for the main menu.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using classesAPP;
using System.Runtime.CompilerServices;
using static Xamarin.Forms.VisualStateManager;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;


using System.IO;
using lorviZo.componentes;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class listaProdutosFidelidade : ContentPage
    {
        /// <summary>
        /// One popup instance is reused for every selection; its popAtivado flag is what the back
        /// button checks.
        /// </summary>
        popUpView pop = new popUpView();
        Image imagemSelecionada;

        /// <summary>
        /// Filled in the same order as the picker's items, so a picker index is also an index into
        /// this list.
        /// </summary>
        List<classFiliais> _lstFiliais = new List<classFiliais>();

        public listaProdutosFidelidade()
        {
            InitializeComponent();
            // Selecting the default branch's name in the picker raises SelectedIndexChanged, which
            // starts loading that branch's items.
            iniciarPickerListaFiliais(classModulo.filialDefault);
        }

        public void iniciarPickerListaFiliais(int filial)
        {
            classFiliais objFilial = new classFiliais();
            // On failure the picker stays empty, and the list is never loaded.
            if (!objFilial.listaFiliais(ref _lstFiliais))
            {
                DisplayAlert("Quarito", string.Format("Erro ao iniciar lista de Filiais: {0}", objFilial.erro), "OK");
                return;
            }
            foreach (classFiliais item in _lstFiliais)
            {
                pckFiliais.Items.Add(item.fantasia);
                // If several branches share the requested number, the last match stays selected.
                if (item.filial == filial)
                { pckFiliais.SelectedItem = item.fantasia; }
            }
        }

        public void iniciarlistaMercadoriasViewPorFilial(int filial)
        {
            actlistaMercadoriasView.IsVisible = true;
            scrollViewlistaMercadoriasView.IsVisible = false;
            classMercadorias objMercadoria = new classMercadorias();
            // Each call subscribes a fresh object, so only that request's completion reaches the
            // handler below.
            objMercadoria.onClassMercadoriasCompleted += ObjMercadoria_onClassMercadoriasCompleted;
            objMercadoria.listarMercadoriasPorFilial(filial);
        }

       
        private void ObjMercadoria_onClassMercadoriasCompleted(object sender, classMercadorias.classMercadoriasEventArgs e)
        {
            // The indicator is hidden before the error check, so a failed load also stops showing
            // as busy.
            actlistaMercadoriasView.IsVisible = false;
            scrollViewlistaMercadoriasView.IsVisible = true;
            if (!e.erro)
            {
                listMercadorias.ItemsSource = e.lstClassMercadoria;
                
            }
            else
            { DisplayAlert("Quarito", e.messageError, "OK");}
        }

        private void ViewCell_Appearing(object sender, EventArgs e)
        {
            try
            {
                // The lookup assumes the cell's layout nests the photo inside the first child of
                // the first child; any other layout throws a cast or index exception.
                StackLayout stackCell = (StackLayout)((ViewCell)sender).View;
                // Captures this cell's image and assigns the photo of the item bound to this cell.
                imagemSelecionada = ((StackLayout)((StackLayout)stackCell.Children[0]).Children[0]).FindByName<Image>("imgFoto");
                classMercadorias itemCell = ((ViewCell)sender).BindingContext as classMercadorias;
                if (imagemSelecionada != null && itemCell != null && itemCell.foto != null && itemCell.foto.Length > 0)
                {
                    // The array is copied into a local so each reload of the source builds a new
                    // stream over the same bytes.
                    byte[] fotoCell = itemCell.foto;
                    imagemSelecionada.Source = ImageSource.FromStream(() => new MemoryStream(fotoCell));
                }
                else if (imagemSelecionada != null)
                { imagemSelecionada.Source = "no_pic.jpg"; }
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void listMercadorias_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            try
            {
                // The cast assumes every list item is a classMercadorias; any exception in this
                // handler is swallowed.
                classMercadorias objMercadoria = (classMercadorias)e.Item;

                if (objMercadoria.foto != null)
                {
                    ImageSource imgSource = null;
                    byte[] imageFile = objMercadoria.foto;
                    if (imageFile.Length > 0)
                    {
                        MemoryStream stream = new MemoryStream(imageFile);
                        if (stream != null)
                        {
                            stream.Position = 0;
                            imgSource = ImageSource.FromStream(() => {
                                return stream;
                            });
                            // Writes only into the last appeared cell when it is bound to this item.
                            if (imagemSelecionada != null && imagemSelecionada.BindingContext == objMercadoria)
                            { imagemSelecionada.Source = imgSource; }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        private void pckFiliais_SelectedIndexChanged(object sender, EventArgs e)
        {
            starPickerCorner pickerFiliais = (starPickerCorner)sender;
            // The count check covers the case where loading branches failed and the list is empty.
            if (_lstFiliais.Count > 0)
            {
                classFiliais objFilial = _lstFiliais[pickerFiliais.SelectedIndex];
                iniciarlistaMercadoriasViewPorFilial(objFilial.filial);
            }
        }

        private void listMercadorias_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem != null)
            {
                pop.objMercadoria = (classMercadorias)e.SelectedItem;
                PopupNavigation.Instance.PushAsync(pop);
                ((ListView)sender).SelectedItem = null;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            try
            {
                // When the popup is open, back only closes it and clears the flag.
                if (pop.popAtivado == true)
                {
                    PopupNavigation.Instance.PopAsync();
                    pop.popAtivado = false;
                    return true;
                }
                Application.Current.MainPage = new lorviZo.views.menuPrincipal();
                // Every path returns true, so this page always handles back itself instead of
                // passing it on.
                return true;
            }
            catch (Exception)
            {
                return true;
            }
        }

    }
}
