/*
 * A page where the user picks a branch, then reads a barcode with the camera or types one, and
 * looks up matching goods for that branch. The scan tap checks or requests camera permission,
 * scans, copies the result into editorScan and starts consultaCodigoBarra; btnPesquisar starts the
 * same lookup on the typed text. consultaCodigoBarra hands the search to classMercadorias, and the
 * result comes back through the onClassMercadoriasCompleted event. The handler shows the shared
 * popup for one match or a list page for several. The search button and activity indicator are
 * switched as a pair: hidden and shown when a lookup starts, and swapped back on every outcome.
 */
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;
using ZXing.Mobile;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class scanView : ContentPage
    {
        /// <summary>
        /// Filled in the same order as the picker items are added, so a picker index also indexes
        /// this list.
        /// </summary>
        List<classesAPP.classFiliais> _lstFiliais = new List<classesAPP.classFiliais>();
        /// <summary>
        /// One popup instance is reused for every single-match result, and OnBackButtonPressed
        /// reads its popAtivado flag.
        /// </summary>
        popUpOtimizadaView pop = new popUpOtimizadaView();

        public scanView()
        {
            InitializeComponent();
            iniciarPickerListaFiliais(classesAPP.classModulo.filialDefault);
            NavigationPage.SetBackButtonTitle(this, "Voltar");
        }


        public void iniciarPickerListaFiliais(int filial)
        {
            classesAPP.classFiliais objFiliais = new classesAPP.classFiliais();

            // listaFiliais fills _lstFiliais through ref and reports success; on failure the
            // picker stays empty.
            if (!(objFiliais.listaFiliais(ref _lstFiliais)))
            {
                DisplayAlert("Quarito", "Erro ao iniciar lista de Filiais", "OK");
            }
            else
            {

                foreach (classesAPP.classFiliais _filiais in _lstFiliais)
                {
                    pckFiliais.Items.Add(_filiais.fantasia);

                    // The picker starts on the branch whose number equals the given one; if none
                    // matches, nothing is selected.
                    if (_filiais.filial == filial)
                    {
                        pckFiliais.SelectedItem = _filiais.fantasia;
                    }
                }

            }
        }

        /// <summary>
        /// Returning true marks the press as handled, so the default back navigation does not also
        /// run.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            try
            {
                if (pop.popAtivado)
                {
                    PopupNavigation.Instance.PopAsync(true);
                    // Clearing the flag makes the next back press go to the menu instead.
                    pop.popAtivado = false;
                    return true;
                }
                // Replacing MainPage, rather than popping, drops this page's navigation stack.
                Application.Current.MainPage = new menuPrincipal();
                return true;
            }
            catch (Exception ex)
            {
                // A failure is still reported as handled.
                return true;
            }
        }


        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                //validar as permissoes
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
                // The user is asked only when permission is not already granted, and the request's
                // answer replaces the status.
                if (status != PermissionStatus.Granted)
                {
                    var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Camera);
                    status = results[Permission.Camera];
                }

                //Se a permissão foi obtida
                if (status == PermissionStatus.Granted)
                {

                    var objscanner = new MobileBarcodeScanner();
                    objscanner.BottomText = "Aguarde, o código será escaneado automaticamente";
                    objscanner.TopText = "Posicione o celular aproximadamente 15cm do código de barras ";

                    var result = await objscanner.Scan();

                    // With a null result the page is left as it was.
                    if (result != null)
                    {
                        // Same toggle as btnPesquisar_Clicked; the completion handler reverses it.
                        btnPesquisar.IsVisible = false;
                        actPesquisar.IsVisible = true;
                        editorScan.Text = result.ToString().Trim();
                        consultaCodigoBarra(editorScan.Text);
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
        
        private void consultaCodigoBarra(string _codigoBarra)
        {
            try
            {
                // Empty text gets no search and so no completion event, so the controls are
                // restored here.
                if (!string.IsNullOrEmpty(_codigoBarra))
                {
                    classesAPP.classMercadorias ObjMercadoria = new classesAPP.classMercadorias();
                    // The result arrives through this event rather than a return value, and each
                    // lookup subscribes on a new object.
                    ObjMercadoria.onClassMercadoriasCompleted += ObjMercadoria_onClassMercadoriasCompleted;
               
                    // The branch number comes from _lstFiliais at the picker's selected index,
                    // which relies on the matching order.
                    ObjMercadoria.listarGeral(_lstFiliais[pckFiliais.SelectedIndex].filial, string.Empty, 0, _codigoBarra, false, false);
                }
                else
                {
                    actPesquisar.IsVisible = false;
                    btnPesquisar.IsVisible = true;
                    DisplayAlert("Quarito", "Código/Descrição inválido", "OK");
                }
            }
            catch (Exception ec)
            {
                // After an exception the button is restored so the user can retry.
                actPesquisar.IsVisible = false;
                btnPesquisar.IsVisible = true;
                DisplayAlert("Quarito", "consultaCodigoBarra: " + ec.Message, "OK");
            }
        }


        private void ObjMercadoria_onClassMercadoriasCompleted(object sender, classesAPP.classMercadorias.classMercadoriasEventArgs e)
        {
            // The controls are restored first, whatever the outcome.
            actPesquisar.IsVisible = false;
            btnPesquisar.IsVisible = true;
            if (!e.erro)
            {
                if (e.lstClassMercadoria.Count > 0)
                {
                    // With one hit the item is shown in the popup; with several, the whole list is
                    // passed to scanMercadoriasView.
                    if (e.lstClassMercadoria.Count == 1)
                    {
                        pop.objMercadoria = e.lstClassMercadoria[0];
                        PopupNavigation.Instance.PushAsync(pop);
                    }
                    else
                    { // Encontrou mais de uma mercadoria
                        Navigation.PushAsync(new scanMercadoriasView(e.lstClassMercadoria));
                    }
                }
                else
                {
                    // The message repeats the editor text, which after a scan is the trimmed scan
                    // result.
                    DisplayAlert("Quarito", "Não existe nenhum produto com o código/descrição: " + editorScan.Text.Trim(), "OK");
                }
            }
            else
            {
                DisplayAlert("Quarito", e.messageError, "OK");
            }
        }

        private void btnPesquisar_Clicked(object sender, EventArgs e)
        {
            // Typed text follows the same lookup path as a scan.
            btnPesquisar.IsVisible = false;
            actPesquisar.IsVisible = true;
            consultaCodigoBarra(editorScan.Text);
        }
    }
}
