/*
 * Chat page that shows the stored chat records for the customer identified by _CPF, sends text and
 * photo messages, and pulls new records on a timer. The constructor reads _CPF from classConfig
 * and loads local records into SortedList, sorted by date and then ID. It then calls
 * buscarInserirLocal, whose completion handler stores each fetched record locally, appends it to
 * SortedList, updates _ultimoID and redraws through exibirChat. Sending text, a camera photo or a
 * gallery photo goes through inserirRegistroAPI, and its completion triggers another fetch.
 * myTimer is stopped before each request and started again in the completion handlers, and
 * ViewCell_Appearing stores the current cell's controls in fields that listViewChat_ItemAppearing
 * then styles.
 */
using Plugin.ImageEdit;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Plugin.Media;
using Plugin.Media.Abstractions;
using classesAPP;
using lorviZo.componentes;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class chatView : ContentPage
    {
        /// <summary>
        /// Passed to every classChatClientes listing and insert call; set to 2 in the constructor
        /// and not changed anywhere in this page.
        /// </summary>
        private int _multiplicador;
        /// <summary>
        /// Read from classConfig.CPFcliente; selects whose records are listed and is copied into
        /// CNPJ_CPF on each outgoing message.
        /// </summary>
        private string _CPF;
        /// <summary>
        /// Set to true only by pull-to-refresh, which makes exibirChat scroll to the first item
        /// instead of the last; every send and every fetch completion resets it to false.
        /// </summary>
        private bool maisMsg;
        /// <summary>
        /// ID of the last item in SortedList, handed to each fetch; 0 when the local store had no
        /// records.
        /// </summary>
        private int _ultimoID;

        /// <summary>
        /// These cell-control fields are overwritten by ViewCell_Appearing for whichever cell was
        /// realized most recently, and listViewChat_ItemAppearing reads them.
        /// </summary>
        private ViewCell viewCell;
        private Label lblDataMensagem;
        private StackLayout stackMensagem;
        private Frame frameMenssagem;
        private Image imagemMsg;
        private Label LblMsg;
        /// <summary>
        /// ItemsSource of listViewChat; passed by ref to classChatClientes so the listing calls can
        /// fill or replace it, and fetched records are appended to its end.
        /// </summary>
        private List<classChatClientes> SortedList;
        /// <summary>
        /// Built with a 5-second span and preencherTimer as callback; null between OnDisappearing
        /// and the next OnAppearing.
        /// </summary>
        private MyTimer myTimer;

        public chatView()
        {
            // Set before the try so _CPF is an empty string, not null, if anything throws before
            // the config is read.
            _CPF = string.Empty;
            this.SortedList = new List<classChatClientes>();

            try
            {
                InitializeComponent();
                NavigationPage.SetBackButtonTitle(this, "voltar");

                _multiplicador = 2;

                // Shows the refresh spinner until exibirChat or a fetch completion clears it.
                listViewChat.IsRefreshing = true;

                classConfig objConfig = new classConfig();
                objConfig.obter();
                _CPF = objConfig.CPFcliente;
                objConfig = null;

                // The timer is created stopped; it is started only after local records were shown,
                // otherwise the first fetch completion starts it.
                TimeSpan timeSpan = new TimeSpan(0, 0, 0, 5);
                myTimer = new MyTimer(timeSpan, preencherTimer, true);
                myTimer.Stop();

                classChatClientes objChatCliente = new classChatClientes();

                // The table has to exist before any local listing; on failure the reason comes
                // from erro and nothing is loaded.
                if (!objChatCliente.criarTabela())
                    DisplayAlert("Quarito", "star erro: Erro ao criar a tabela para o chat: " + objChatCliente.erro, "OK");
                else
                {
                    // Returns false on failure with the reason in erro; on success SortedList
                    // holds the local records.
                    if (objChatCliente.listarUltimosRegistrosLocal(_CPF, ref SortedList, _multiplicador))
                    {
                        if (SortedList.Count > 0)
                        {
                            // Ties on data are broken by ID, e.g. two records with the same date
                            // and IDs 7 and 5 appear as 5 then 7.
                            SortedList = SortedList
                                        .OrderBy(o => o.data)
                                        .ThenBy(o => o.ID)
                                        .ToList();

                            // Taken after sorting, so it is the ID of the record with the latest
                            // date: with records (date 10:00, ID 9) and (date 11:00, ID 3),
                            // _ultimoID becomes 3.
                            _ultimoID = SortedList.Last().ID;

                            listViewChat.IsRefreshing = true;

                            // The fetch is started before the local records are drawn; its
                            // completion appends new records and redraws.
                            buscarInserirLocal();
                            exibirChat();
                            myTimer.Start();
                        }
                        else
                        {
                            // With no local records exibirChat is not called, since it calls Last
                            // and First, which throw on an empty list.
                            _ultimoID = 0;
                            buscarInserirLocal();
                        }
                    }
                    else
                        DisplayAlert("Quarito", "star erro: Erro ao Listar ultimos registros para o chat" + objChatCliente.erro, "OK");
                }
            }
            catch (Exception ex)
            {
                // Any failure during setup, including InitializeComponent, is only reported; the
                // page stays open.
                DisplayAlert("Quarito", "star erro: " + ex.Message, "OK");
            }
        }

        private void exibirChat()
        {
            // Assigning the same List instance again would not count as a property change, so
            // clearing ItemsSource first makes the ListView rebuild from the list's current
            // contents.
            this.listViewChat.ItemsSource = null;

            this.listViewChat.ItemsSource = SortedList;
            this.listViewChat.IsRefreshing = false;

            // Requires a non-empty SortedList, because First and Last throw on an empty list.
            if (!maisMsg)
            {
                this.listViewChat.ScrollTo(SortedList.Last(), ScrollToPosition.End, true);
                this.listViewChat.ScrollTo(SortedList.Last(), ScrollToPosition.End, true);
                this.listViewChat.ScrollTo(SortedList.Last(), ScrollToPosition.End, true);
                this.listViewChat.ScrollTo(SortedList.Last(), ScrollToPosition.End, true);
                this.listViewChat.ScrollTo(SortedList.Last(), ScrollToPosition.End, true);
                this.listViewChat.ScrollTo(SortedList.Last(), ScrollToPosition.End, true);
                this.listViewChat.ScrollTo(SortedList.Last(), ScrollToPosition.End, true);
                this.listViewChat.ScrollTo(SortedList.Last(), ScrollToPosition.End, true);
                this.listViewChat.ScrollTo(SortedList.Last(), ScrollToPosition.End, true);
                this.listViewChat.ScrollTo(SortedList.Last(), ScrollToPosition.End, true);
                this.listViewChat.ScrollTo(SortedList.Last(), ScrollToPosition.End, true);
                this.listViewChat.ScrollTo(SortedList.Last(), ScrollToPosition.End, true);
                this.listViewChat.ScrollTo(SortedList.Last(), ScrollToPosition.End, true);
                this.listViewChat.ScrollTo(SortedList.Last(), ScrollToPosition.End, true);
            }
            else
            {
                this.listViewChat.ScrollTo(SortedList.First(), ScrollToPosition.Start, true);
                this.listViewChat.ScrollTo(SortedList.First(), ScrollToPosition.Start, true);
                this.listViewChat.ScrollTo(SortedList.First(), ScrollToPosition.Start, true);
                this.listViewChat.ScrollTo(SortedList.First(), ScrollToPosition.Start, true);
                this.listViewChat.ScrollTo(SortedList.First(), ScrollToPosition.Start, true);
                this.listViewChat.ScrollTo(SortedList.First(), ScrollToPosition.Start, true);
                this.listViewChat.ScrollTo(SortedList.First(), ScrollToPosition.Start, true);
                this.listViewChat.ScrollTo(SortedList.First(), ScrollToPosition.Start, true);
                this.listViewChat.ScrollTo(SortedList.First(), ScrollToPosition.Start, true);
                this.listViewChat.ScrollTo(SortedList.First(), ScrollToPosition.Start, true);
            }

        }

        protected override void OnDisappearing()
        {
            // Discarding the timer makes OnAppearing build and start a fresh one when the page is
            // shown again.
            if (myTimer != null) myTimer.Stop();
            myTimer = null;

            classChatClientes objChatCliente = new classChatClientes();

            try
            {
                // Prunes the local chat store each time the page leaves the screen; an exception
                // becomes an alert.
                objChatCliente.apagarMenssagensAntigas();
            }
            catch (Exception ex)
            {
                DisplayAlert("Quarito", "star erro: " + ex.Message, "OK");
            }
            finally
            {
                objChatCliente = null;
            }
        }

        protected override void OnAppearing()
        {
            // On the first showing the constructor's timer still exists, so nothing is created
            // here; this branch runs only after OnDisappearing.
            if (myTimer == null)
            {
                TimeSpan timeSpan = new TimeSpan(0, 0, 0, 5);
                myTimer = new MyTimer(timeSpan, preencherTimer, true);
                myTimer.Start();
            }
        }

        /// <summary>
        /// Timer callback; each tick starts one fetch.
        /// </summary>
        private void preencherTimer()
        {
            buscarInserirLocal();
        }

        private void buscarInserirLocal()
        {
            // A new classChatClientes is used per fetch, and the handler is attached before the
            // request starts so the completion event reaches this page.
            classChatClientes objChatCliente = new classChatClientes();

            // Stopped here and restarted at the end of
            // ObjChatCliente_onClassChatClientesCompleted, success or error.
            if (myTimer != null) myTimer.Stop();
            objChatCliente.onClassChatClientesCompleted += ObjChatCliente_onClassChatClientesCompleted;
            objChatCliente.buscarInserirLocal(_CPF, _multiplicador, _ultimoID);
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Null or empty text does nothing; text of only spaces passes this check and is sent
            // trimmed to an empty string.
            if (!string.IsNullOrEmpty(txtMensagem.Text))
            {
                // Spinner replaces the send icon until a completion handler swaps them back.
                this.actSender.IsVisible = true;
                this.img.IsVisible = false;
                maisMsg = false;

                if (myTimer != null) myTimer.Stop();

                // cd_direcaoEnvio 1 marks an outgoing message; listViewChat_ItemAppearing
                // right-aligns records with that value.
                classChatClientes objChatCliente = new classChatClientes
                {
                    CNPJ_CPF = _CPF,
                    mensagem = txtMensagem.Text.Trim(),
                    cd_direcaoEnvio = 1
                };

                objChatCliente.onClassChatClientesCompleted += ObjChatCliente_onClassChatClientesCompleted1;
                objChatCliente.inserirRegistroAPI(_multiplicador);
                // The box is cleared right after the request starts, whatever the outcome.
                txtMensagem.Text = string.Empty;
            }
        }

        /// <summary>
        /// On success a fetch follows, and its completion restores the icons and restarts the
        /// timer; on error this handler does both itself and shows messageError.
        /// </summary>
        private void ObjChatCliente_onClassChatClientesCompleted1(object sender, classChatClientes.classChatClientesEventArgs e)
        {
            if (!e.erro)
                buscarInserirLocal();
            else
            {
                if (myTimer != null) myTimer.Start();

                this.actSender.IsVisible = false;
                this.img.IsVisible = true;
                DisplayAlert("Quarito", e.messageError, "OK");
            }
        }

        /// <summary>
        /// Handles fetch results: each record, in date order, is written locally by
        /// inserirRegistroLocal and appended to SortedList, and a failed local write only raises an
        /// alert.
        /// </summary>
        private void ObjChatCliente_onClassChatClientesCompleted(object sender, classChatClientes.classChatClientesEventArgs e)
        {
            if (!e.erro)
            {
                // A null list means nothing new: only the spinner is cleared and the list is not
                // redrawn.
                if (e.lstChatCliente != null)
                {
                    foreach (classChatClientes objChatCliente in e.lstChatCliente.OrderBy(o => o.data).ToList())
                    {
                        if (!objChatCliente.inserirRegistroLocal())
                            DisplayAlert("Quarito", objChatCliente.erro, "OK");

                        SortedList.Add(objChatCliente);
                    }

                    this.actSender.IsVisible = false;
                    this.img.IsVisible = true;
                    this.listViewChat.IsRefreshing = false;
                    maisMsg = false;
                    // Keeps _ultimoID on the last appended record, so the next fetch starts from
                    // it.
                    _ultimoID = SortedList.Last().ID;

                    exibirChat();
                }
                else
                    this.listViewChat.IsRefreshing = false;
            }
            // Runs on success and on error, so polling continues after a failed fetch.
            if (myTimer != null) myTimer.Start();
        }

        private void starEditor_Completed(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Styles the controls stored by ViewCell_Appearing, not controls taken from e, so it
        /// relies on that event having just run for the same row.
        /// </summary>
        private void listViewChat_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            classChatClientes objChatCliente = (classChatClientes)e.Item;

            try
            {
                if (objChatCliente.imagem != null)
                {
                    // Expects the frame content to be a StackLayout with the Image at index 0 and
                    // the Label at index 1; a cast or index failure is swallowed by the empty
                    // catch below, and direction styling still runs.
                    StackLayout stackConteudo = (StackLayout)this.frameMenssagem.Content;
                    this.imagemMsg = (Image)stackConteudo.Children[0];
                    this.LblMsg = (Label)stackConteudo.Children[1];
                    this.imagemMsg.IsVisible = true;

                    ImageSource imgConteudo = null;
                    var data = objChatCliente.imagem;
                    // A non-empty byte array shows the image and hides the text label; an empty
                    // one keeps the label visible.
                    if (data.Length > 0)
                    {
                        MemoryStream msImage = new MemoryStream(data);
                        this.LblMsg.IsVisible = false;

                        if (msImage != null)
                        {
                            // The stream factory returns this same MemoryStream, so it is rewound
                            // before the image reads it.
                            msImage.Position = 0;
                            imgConteudo = ImageSource.FromStream(() => msImage);
                            this.imagemMsg.Source = imgConteudo;
                            // Image bubbles get a minimum height of 100.
                            this.frameMenssagem.MinimumHeightRequest = 100;
                        }
                    }
                    else
                        this.LblMsg.IsVisible = true;
                }
            }
            catch { }

            // Direction 1 goes to the right with a left inset of 50; any other value goes to the
            // left with a right inset of 50.
            if (objChatCliente.cd_direcaoEnvio == 1)
            {
                this.frameMenssagem.BackgroundColor = Color.FromHex("#F8E354");
                this.frameMenssagem.HorizontalOptions = LayoutOptions.End;
                this.lblDataMensagem.HorizontalOptions = LayoutOptions.End;
                this.stackMensagem.Padding = new Thickness { Top = 0, Right = 0, Left = 50, Bottom = 0 };
            }
            else
            {
                this.frameMenssagem.BackgroundColor = Color.FromHex("#449E42");
                this.frameMenssagem.HorizontalOptions = LayoutOptions.Start;
                this.lblDataMensagem.HorizontalOptions = LayoutOptions.Start;
                this.stackMensagem.Padding = new Thickness { Top = 0, Right = 50, Left = 0, Bottom = 0 };
            }
        }

        private void ViewCell_Appearing(object sender, EventArgs e)
        {
            // Expects the cell root to be a StackLayout holding the message Frame at index 0 and
            // the date Label at index 1.
            this.viewCell = (ViewCell)sender;

            StackLayout stack = (StackLayout)this.viewCell.View;
            this.stackMensagem = stack;
            this.lblDataMensagem = (Label)this.stackMensagem.Children[1];
            this.frameMenssagem = (Frame)this.stackMensagem.Children[0];
        }

        private void listViewChat_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ListView listView = (ListView)sender;

            // Clearing SelectedItem below raises this event again with null, and this return ends
            // that second call.
            if (e.SelectedItem == null)
                return;

            classChatClientes objChatCliente = (classChatClientes)e.SelectedItem;

            // Only records with an image open chatImagemView; text records are just deselected.
            if (objChatCliente.imagem != null)
                Navigation.PushAsync(new chatImagemView(objChatCliente));

            listView.SelectedItem = null;
        }

        private void listViewChat_Refreshing(object sender, EventArgs e)
        {
            if (myTimer != null) myTimer.Stop();

            classChatClientes objChatCliente = new classChatClientes();
            // Its return value is ignored; the result is judged only by SortedList's count
            // afterwards.
            objChatCliente.listarUltimosRegistrosComRefreshLocal(_CPF, ref SortedList, _multiplicador);

            // An empty list returns before exibirChat, which would fail on First and Last, after
            // restarting the timer and clearing the spinner.
            if (SortedList.Count == 0)
            {
                if (myTimer != null) myTimer.Start();

                this.listViewChat.IsRefreshing = false;
                return;
            }

            // Makes exibirChat scroll to the top, where the older records were loaded.
            this.maisMsg = true;

            _ultimoID = SortedList.Last().ID;

            exibirChat();
            myTimer.Start();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true cancels the default back navigation; the menu page replaces the whole
            // MainPage instead.
            if (myTimer != null) myTimer.Stop();

            App.Current.MainPage = new menuPrincipal();
            return true;
        }

        private async void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            // Both permissions are checked; a request is made only if either is missing, and the
            // photo flow runs only if both end up granted.
            var cameraStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
            var storageStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);

            if (cameraStatus != PermissionStatus.Granted || storageStatus != PermissionStatus.Granted)
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Camera, Permission.Storage });
                cameraStatus = results[Permission.Camera];
                storageStatus = results[Permission.Storage];
            }

            if (cameraStatus == PermissionStatus.Granted && storageStatus == PermissionStatus.Granted)
            {
                if (myTimer != null) myTimer.Stop();

                // The media plugin is initialized before its support flags are read.
                await CrossMedia.Current.Initialize();
                if (!CrossMedia.Current.IsTakePhotoSupported || !CrossMedia.Current.IsCameraAvailable)
                {
                    await DisplayAlert("Quarito", "Nenhuma câmera detectada.", "OK");
                    return;
                }

                // The photo is saved to the album under "Demo" and scaled by the plugin so its
                // larger side is at most 1000.
                var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
                {
                    SaveToAlbum = true,
                    Directory = "Demo",
                    PhotoSize = Plugin.Media.Abstractions.PhotoSize.MaxWidthHeight,
                    MaxWidthHeight = 1000,
                });

                // A null file means no photo was taken, so only polling resumes.
                if (file == null)
                {
                    if (myTimer != null) myTimer.Start();
                    return;
                }

                this.actSender.IsVisible = true;
                this.img.IsVisible = false;
                maisMsg = false;

                classChatClientes objChatCliente = new classChatClientes();
                objChatCliente.CNPJ_CPF = _CPF;
                objChatCliente.mensagem = "";
                objChatCliente.cd_direcaoEnvio = 1;

                // The whole photo is copied into imagem with an empty message text.
                using (var ms = new MemoryStream())
                {
                    file.GetStream().CopyTo(ms);
                    objChatCliente.imagem = ms.ToArray();
                }

                objChatCliente.onClassChatClientesCompleted += ObjChatCliente_onClassChatClientesCompleted1;
                objChatCliente.inserirRegistroAPI(_multiplicador);
            }
            else
                await DisplayAlert("Quarito", "Permissão de Uso de mídia Negada. Vá em configurações > aplicativos, selecione este app e habilite todas as permissões", "OK");
        }

        private async void TapGestureRecognizer_Tapped_2(object sender, EventArgs e)
        {
            // Same permission flow as the camera handler, but for picking an existing photo.
            var cameraStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
            var storageStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);

            if (cameraStatus != PermissionStatus.Granted || storageStatus != PermissionStatus.Granted)
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Camera, Permission.Storage });
                cameraStatus = results[Permission.Camera];
                storageStatus = results[Permission.Storage];
            }

            if (cameraStatus == PermissionStatus.Granted && storageStatus == PermissionStatus.Granted)
            {
                if (myTimer != null) myTimer.Stop();

                await CrossMedia.Current.Initialize();
                if (!CrossMedia.Current.IsPickPhotoSupported)
                {
                    await DisplayAlert("Quarito", "Galeria de fotos não suportada.", "OK");
                    return;
                }

                var file = await CrossMedia.Current.PickPhotoAsync();
                if (file == null)
                {
                    if (myTimer != null) myTimer.Start();
                    return;
                }

                this.actSender.IsVisible = true;
                this.img.IsVisible = false;
                maisMsg = false;

                classChatClientes objChatCliente = new classChatClientes();
                objChatCliente.CNPJ_CPF = _CPF;
                objChatCliente.mensagem = "";
                objChatCliente.cd_direcaoEnvio = 1;

                using (var ms = new MemoryStream())
                {
                    file.GetStream().CopyTo(ms);

                    // The picked photo is resized with width 400 and 0 passed as height, then
                    // stored as PNG bytes.
                    var image = await CrossImageEdit.Current.CreateImageAsync(ms.ToArray());
                    image.Resize(400, 0);    
                    objChatCliente.imagem = image.ToPng();
                }

                // Completion is handled by ObjChatCliente_onClassChatClientesCompleted2, which
                // behaves like the handler for text and camera sends.
                objChatCliente.onClassChatClientesCompleted += ObjChatCliente_onClassChatClientesCompleted2;
                objChatCliente.inserirRegistroAPI(_multiplicador);
            }
            else
                await DisplayAlert("Quarito", "Permissão de Uso de mídia Negada. Vá em configurações > aplicativos, selecione este app e habilite todas as permissões", "OK");
        }

        /// <summary>
        /// On success a fetch follows and restores the icons and timer; on error the timer
        /// restarts, the icons are restored and messageError is shown.
        /// </summary>
        private void ObjChatCliente_onClassChatClientesCompleted2(object sender, classChatClientes.classChatClientesEventArgs e)
        {
            if (!e.erro)
                buscarInserirLocal();
            else
            {
                if (myTimer != null) myTimer.Start();

                this.actSender.IsVisible = false;
                this.img.IsVisible = true;
                DisplayAlert("Quarito", e.messageError, "OK");
            }
        }

        private void infoChat_Clicked(object sender, EventArgs e)
        {
            // Shows the chat info popup modally, on top of this page.
            Navigation.PushModalAsync(new popUpInfoChatView());
        }
    }
}
