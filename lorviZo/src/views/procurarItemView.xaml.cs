/*
 * Searches goods for one branch by typed text or a scanned barcode, lists the results and hands
 * the chosen item back through an event. Both the search button and the scan gesture go through
 * consultaCodigoBarra, which locks the form and asks a new classMercadorias to list matches; its
 * completion handler unlocks the form, fills unit descriptions and binds the list. For each cell,
 * ViewCell_Appearing first stores that cell's controls in shared fields, and estilizarCelula then
 * styles the prices and photo through those fields, so the two calls must stay in that order.
 * Picking a row raises onItemSelecionado and closes the page.
 */
using classesAPP;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using ZXing.Mobile;
using System.IO;
using FFImageLoading.Forms;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class procurarItemView : ContentPage
    {
        /// <summary>
        /// Branch code given to the constructor and passed to every listar call.
        /// </summary>
        private int _codigoFilial;
        /// <summary>
        /// These fields through imgDefault point at the controls of whichever cell appeared last.
        /// Each ViewCell_Appearing overwrites them, and estilizarCelula reads them right after.
        /// </summary>
        private StackLayout stackPrecoNormal;
        private Label precoNormalDesc;
        private Label precoNormal;
        private StackLayout stackPrecoPromocao;
        private Label precoPromoDesc;
        private Label precoPromo;
        private StackLayout stackPrecoFidelidade;
        private Label precoFidelidadeDesc;
        private Label precoFidelidade;
        private Image imgMercadoria, imgDefault;
        /// <summary>
        /// Subscribers must be attached before a row is picked, because lstProcura_ItemSelected
        /// invokes this without checking for null.
        /// </summary>
        public event EventHandler<classMercadorias> onItemSelecionado;

        public procurarItemView(int codigoFilial)
        {
            InitializeComponent();

            _codigoFilial = codigoFilial;
        }
        private void consultaCodigoBarra(string _DescricaoBarra)
        {
            // Shows the busy indicator and disables the inputs, so a second search cannot start
            // until the completion handler turns them back on.
            actprocura.IsVisible = true;
            lstProcura.IsVisible = false;
            btnProcurar.IsEnabled = false;
            frameProcurar.IsEnabled = false;
            try
            {
                classMercadorias ObjMercadoria = new classMercadorias();
                // A new instance and subscription is made for every search, and results arrive
                // only through this handler.
                ObjMercadoria.onClassMercadoriasCompleted += ObjMercadoria_onClassMercadoriasCompleted;
                ObjMercadoria.listar(_codigoFilial, _DescricaoBarra,0);
            }
            catch (Exception)
            {
                
            }
        }

        private void ObjMercadoria_onClassMercadoriasCompleted(object sender, classMercadorias.classMercadoriasEventArgs e)
        {
            // Restores the form whether or not the search failed.
            actprocura.IsVisible = false;
            lstProcura.IsVisible = true;
            btnProcurar.IsEnabled = true;
            frameProcurar.IsEnabled = true;

            if (e.erro == false)
            {
                if (e.lstClassMercadoria.Count > 0)
                {
                    foreach (var item in e.lstClassMercadoria)
                    {
                        // Unit codes are compared in lower case. For example, "CX" becomes
                        // "Caixa", "UN" or "ub" becomes "Unidade", and any other code leaves
                        // descricaoUc as it was. uc must not be null.
                        if(item.uc.ToLower() == "cx")
                        {
                            item.descricaoUc = "Caixa";
                        }
                        if (item.uc.ToLower() == "un" || item.uc.ToLower() == "ub")
                        {
                            item.descricaoUc = "Unidade";
                        }
                        if (item.uc.ToLower() == "kg")
                        {
                            item.descricaoUc = "KG";
                        }
                    }
                    lstProcura.ItemsSource = e.lstClassMercadoria;
                }
                else
                {
                    // An empty result list shows an alert quoting the trimmed search text instead
                    // of binding the list.
                    DisplayAlert("Quarito","Nenhum Produto encontrado para a palavra chave: "+entryProcurar.Text.Trim(),"OK");
                }
            }
            else
            {
                DisplayAlert("Quarito", e.messageError, "OK");
            }
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The user is asked for camera permission only when it is not already granted, and
                // the request's result dictionary is read for the camera entry.
                var statusCamera = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
                if (statusCamera != PermissionStatus.Granted)
                {
                    statusCamera = (await CrossPermissions.Current.RequestPermissionsAsync(Permission.Camera))[Permission.Camera];
                }
                if (statusCamera == PermissionStatus.Granted)
                {
                    var camera = new MobileBarcodeScanner();
                    camera.BottomText = "Aguarde, o código será escaneado automaticamente";
                    camera.TopText = "Posicione o celular aproximadamente 15cm do código ";
                    // A null scan result leaves the entry unchanged and starts no search.
                    var result = await camera.Scan();

                    if (result != null)
                    {
                        // Putting the scanned code into the entry lets the no-results alert quote
                        // it.
                        entryProcurar.Text = result.ToString().Trim();
                        consultaCodigoBarra(entryProcurar.Text.Trim());
                    }
                }
                else
                {
                    await DisplayAlert("Quarito", "Permissão de Uso de mídia Negada. Vá em configurações > aplicativos, selecione este app e habilite todas as permissões", "OK");
                }
            }
            catch (Exception ex)
            {

                await DisplayAlert("Quarito", ex.Message, "OK");
            }

        }

        private void btnProcurar_Clicked(object sender, EventArgs e)
        {
            // Null or empty text is ignored. Text made only of spaces passes this check and is
            // searched as an empty string after Trim.
            if (string.IsNullOrEmpty(entryProcurar.Text))
                return;

            consultaCodigoBarra(entryProcurar.Text.Trim());

        }

        private void ViewCell_Appearing(object sender, EventArgs e)
        {
            // The casts rely on the cell template's child order. Child 0 is the default image,
            // child 1 is the product image and child 2 is a row whose children 1 to 3 are the
            // normal, promotion and loyalty price stacks. Each of those stacks holds a description
            // label and then a value label. Reordering the template breaks these casts.
            StackLayout bodyCell = (StackLayout)((ViewCell)sender).View;
            imgMercadoria = (Image)bodyCell.Children[1];
            imgDefault = (Image)bodyCell.Children[0];
            StackLayout hzpreco = (StackLayout)bodyCell.Children[2];
            stackPrecoNormal = (StackLayout)hzpreco.Children[1];
            stackPrecoPromocao = (StackLayout)hzpreco.Children[2];
            stackPrecoFidelidade = (StackLayout)hzpreco.Children[3];
            precoNormalDesc = (Label)stackPrecoNormal.Children[0];
            precoNormal = (Label)stackPrecoNormal.Children[1];
            precoPromoDesc = (Label)stackPrecoPromocao.Children[0];
            precoPromo = (Label)stackPrecoPromocao.Children[1];
            precoFidelidadeDesc = (Label)stackPrecoFidelidade.Children[0];
            precoFidelidade = (Label)stackPrecoFidelidade.Children[1];
            // When the binding context is not a classMercadorias, the cached controls are left
            // unstyled.
            var item = ((ViewCell)sender).BindingContext as classMercadorias;
            if (item != null)
                estilizarCelula(item);
          
        }

        /// <summary>
        /// Styling is done from ViewCell_Appearing, using the cell's own item.
        /// </summary>
        private void lstProcura_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
        }

        /// <summary>
        /// Styles the cell that ViewCell_Appearing has just cached, for the given item.
        /// </summary>
        private void estilizarCelula(classMercadorias item)
        {

            // The three checks run one after another. With promotion 0 and loyalty 0, only the
            // normal price is shown, as "Preço R$". With promotion 5 and loyalty 0, the normal
            // price turns red as "De R$" and the promotion turns blue as "Por R$". Any nonzero
            // loyalty price hides the promotion whatever its value and shows the loyalty price in
            // blue.
            if (item.precoPromocao == 0 && item.precoFidelidade == 0)
            {
                stackPrecoPromocao.IsVisible = false;
                stackPrecoFidelidade.IsVisible = false;
                precoNormalDesc.Text = "Preço R$ ";
             
            }
            if (item.precoPromocao != 0 && item.precoFidelidade == 0)
            {
                stackPrecoFidelidade.IsVisible = false;
                precoNormalDesc.Text = "De R$ ";
                precoNormalDesc.TextColor = Color.Red;
                precoNormal.TextColor = Color.Red;
                precoPromoDesc.Text = "Por R$ ";
                precoPromoDesc.TextColor = Color.Blue;
                precoPromo.TextColor = Color.Blue;
            }
            if (item.precoFidelidade != 0)
            {
                stackPrecoFidelidade.IsVisible = true;
                stackPrecoPromocao.IsVisible = false;
                precoNormalDesc.Text = "De R$ ";
                precoNormalDesc.TextColor = Color.Red;
                precoNormal.TextColor = Color.Red;
                precoFidelidadeDesc.Text = "Por R$ ";
                precoFidelidadeDesc.TextColor = Color.Blue;
                precoFidelidade.TextColor = Color.Blue;
            }

            try
            {
                if (item.foto != null)
                {
                    ImageSource img = null;
                    var imgBy = item.foto;
                    // A null or empty photo array leaves the default image in place.
                    if (imgBy.Length > 0)
                    {
                        var stream = new MemoryStream(imgBy);
                        if(stream != null)
                        {
                            // The stream is rewound, and the factory returns this same stream each
                            // time the image source asks for it.
                            stream.Position = 0;
                            img = ImageSource.FromStream(() =>
                            {
                                return stream;
                            });
                            imgMercadoria.Source = img;
                            // Swaps the placeholder image for the product photo.
                            imgDefault.IsVisible = false;
                            imgMercadoria.IsVisible = true;
                        }
                        
                    }
                }
            }
            catch (Exception)
            {
               
            }

        }

        private void lstProcura_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var lstPed = (ListView)sender;
            // Clearing SelectedItem after the event fires this handler again with no selection,
            // and this check skips that second call.
            if (lstPed.SelectedItem != null)
            {
                onItemSelecionado.Invoke(this, (classMercadorias)e.SelectedItem);
                lstPed.SelectedItem = null;
                // The page is popped without awaiting, right after subscribers have received the
                // item.
                Navigation.PopAsync();
            }
        }

        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {

        }
    }
}
