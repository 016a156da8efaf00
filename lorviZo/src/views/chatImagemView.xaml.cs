/*
 * Shows a chat message's image bytes on a page where a double tap toggles zoom on the content of
 * the element named zoom. The constructor wires up the gesture first, then loads the bytes into
 * cropView only when they are present and non-empty. Any exception during loading is swallowed and
 * leaves cropView unchanged.
 */
using System;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using classesAPP;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class chatImagemView : ContentPage
    {
        /// <summary>
        /// Pops the page itself and returns true, so the platform's default back handling does not
        /// also run.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Navigation.PopAsync();
            return true;
        }

        public chatImagemView(classChatClientes _objChatCliente)
        {
            InitializeComponent();

            TapGestureRecognizer tgr = new TapGestureRecognizer();
            tgr.NumberOfTapsRequired = 2;
            tgr.Tapped += Tap_Tapped;

            zoom.GestureRecognizers.Add(tgr);

            try
            {
                if (_objChatCliente.imagem != null)
                {
                    ImageSource imagemvar = null;

                    byte[] imagemCorte1 = _objChatCliente.imagem;

                    if(imagemCorte1.Length > 0)
                    {
                        var stream = new MemoryStream(imagemCorte1);

                        if (stream != null)
                        {
                            // The source's lambda returns this same stream instance on every call.
                            stream.Position = 0;
                            imagemvar = ImageSource.FromStream(() => { return stream; });

                            cropView.Source = imagemvar;
                            cropView.IsVisible = true;
                        }
                    }                
                }

            }
            catch (Exception e)
            {
            }
        }

        private void Tap_Tapped(Object sender, EventArgs e)
        {
            try
            {
                // A scale of 1 becomes 1.5, and any other scale, such as 1.5, is reset to 1.
                if (zoom.Content.Scale == 1)
                {
                    zoom.Content.Scale = 1.5;
                }
                else
                {
                    zoom.Content.Scale = 1;
                    // Clears any pan offset so the unzoomed content returns to its origin.
                    zoom.Content.TranslationX = 0;
                    zoom.Content.TranslationY = 0;
                }
            }
            catch (Exception e1)
            {
             // Errors go to an alert rather than escaping the event handler.
             DisplayAlert("Quarito", "startwo erro: " + e1.Message, "OK");
            }
        }
    }

}
