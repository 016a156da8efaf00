/*
 * Provides a postal code (CEP) entry that looks up an address and reports the outcome to its host
 * through onEnderecoCompleted. Tapping the lookup image runs TapGestureRecognizer_Tapped, which
 * checks for eight characters once separators are removed, shows the activity indicator in place
 * of the image, and starts classEndereco.getEndereco. When the lookup finishes,
 * objEndereco_onGetEnderecoCompleted hides the indicator. On success it locks the entry and
 * forwards the address; on failure it shows the image again and sends an error. Validation
 * failures are reported through the same event with erro set to true.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

using classesAPP;

namespace lorviZo.componentes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class starCEP : ContentView
    {
        public bool _desabilitar = false;
        private string _CEP;
        private string _Text;
        private classEndereco objEndereco;

        /// <summary>
        /// Setting true hides the image and indicator and locks the entry at 0.8 opacity; setting
        /// false shows both again, enables the entry and restores full opacity.
        /// </summary>
        public bool desabilitar
        {
            get
            {
                return _desabilitar;
            }
            set
            {
                _desabilitar = value;
                imgCEP.IsVisible = !_desabilitar;
                actCEP.IsVisible = !_desabilitar;
                entryCEP.IsEnabled = !_desabilitar;

                if (_desabilitar)
                {
                    entryCEP.Opacity = 0.8;
                }
                else
                {
                    entryCEP.Opacity = 1;
                }
            }
        }
        public string CEP
        {
            get
            {
                // Strips dots and hyphens from the typed text, so "12.345-678" is returned as
                // "12345678".
                return entryCEP.Text.Replace(".", "").Replace("-", "");
            }
            set
            {
                _CEP = value;
            }
        }
        public string Text
        {
            get
            {
                return _Text;
            }
            set
            {
                _Text = value;
            }
        }

        public starCEP()
        {
            InitializeComponent();

            //Event On Text Changer
            this.entryCEP.TextChanged += new EventHandler<TextChangedEventArgs>(onTextChanged);

            //Configura o CEP para aceitar apenas números
            this.entryCEP.Keyboard = Keyboard.Numeric;

            objEndereco = new classesAPP.classEndereco();
            // The subscription is made once here, so every lookup started by the tap handler
            // reports back through objEndereco_onGetEnderecoCompleted.
            objEndereco.onGetEnderecoCompleted +=
                new EventHandler<classesAPP.classEnderecoEventArgs>(objEndereco_onGetEnderecoCompleted);
        }

        /// <summary>
        /// Carries either an error flag with a message and no object, or erro false with the found
        /// classEndereco.
        /// </summary>
        public event EventHandler<classesAPP.classEnderecoEventArgs> onEnderecoCompleted;

        private void onTextChanged(object sender, TextChangedEventArgs e)
        {
        }

        public void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(entryCEP.Text))
            {

                // Commas, dots and hyphens are removed before counting, so "12.345-678" counts as
                // 8 characters and passes; any other character still counts toward the eight.
                if (entryCEP.Text.Replace(",", string.Empty).Replace(".", string.Empty).Replace("-", string.Empty).Length == 8)
                {
                    // Swaps the image for a running indicator while the lookup is pending.
                    this.imgCEP.IsVisible = false;
                    this.actCEP.IsVisible = true;
                    this.actCEP.IsRunning = true;
                    
                    //String CEP "aberto", passado pelo usuario
                    String CEPAberto = this.entryCEP.Text.Replace(",", string.Empty).Replace("-", string.Empty).Replace(".", string.Empty);

                    //Retira qualquer caracter "-"
                    CEPAberto = CEPAberto.Replace("-", string.Empty);

                    //Chama o método de consulta de endereço via CEP
                    objEndereco.getEndereco(CEPAberto);

                }
                else
                {
                    //Exibe a mensagem de erro
                    this.onEnderecoCompleted(
                        this,
                        new classEnderecoEventArgs(true, "Digite um CEP com 8 dígitos numéricos", null));

                }
            }
            else
            {
                //Exibe a mensagem de erro
                this.onEnderecoCompleted(
                    this,
                    new classEnderecoEventArgs(true, "Digite um CEP com 8 dígitos numéricos", null));
            }


        }

        /// <summary>
        /// Handles the result of the lookup started in the tap handler.
        /// </summary>
        private void objEndereco_onGetEnderecoCompleted(object sender, classEnderecoEventArgs e)
        {
            this.actCEP.IsVisible = false;
            if (!e.erro)
            {
                this.imgCEP.IsVisible = false;

                //Desabilitar o campo de cep, depois que o endereco e carregado
                this.entryCEP.Opacity = 0.8;
                // The entry stays disabled until desabilitar is set to false.
                this.entryCEP.IsEnabled = false;

                // The local variable shadows the field and holds the address returned by the
                // lookup.
                classesAPP.classEndereco objEndereco = (classesAPP.classEndereco)e.objclassRetorno;

                this.onEnderecoCompleted(this, new classEnderecoEventArgs(false, null, objEndereco));

            }
            else
            {
                // Shows the image again so the user can edit the code and tap to retry, since the
                // entry is still enabled.
                this.imgCEP.IsVisible = true;
                this.onEnderecoCompleted(
                    this,
                    new classEnderecoEventArgs(true, "CEP não encontrado", null));
            }
        }
    }
}
