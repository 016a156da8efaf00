/*
 * Displays one suggested merchandise item as a selectable card with photo, description, price and
 * quantity picker, and keeps the held classMercadorias object in step with the user's choices. The
 * constructor fills the picker from the unit and sales multiple, preselects the saved quantity,
 * then hooks a picker event that depends on the platform. Picker changes and the minus and plus
 * taps all go through updateValorFinalItem, which prices the item with
 * classModulo.precoFinalMercadoria and writes valorFinal back onto the object. The checkbox tap
 * toggles a private state that trocado exposes, raises onItemSelect when checking, and fades the
 * quantity controls in or out; resetItem returns the card to unchecked.
 */
using classesAPP;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lorviZo.componentes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pedidosComprasSugestoesItens : ContentView
    {
        /// <summary>
        /// Holds the object passed to the constructor; price, quantity and photo are written onto
        /// it by this view.
        /// </summary>
        private classMercadorias _objSugestao;

        /// <summary>
        /// Raised only when the item goes from unchecked to checked, with null event args;
        /// unchecking does not raise it.
        /// </summary>
        public event EventHandler onItemSelect;
        /// <summary>
        /// True while the checkbox is checked; status has two values, so anything other than
        /// uncheck means check.
        /// </summary>
        public bool trocado
        {
            get
            {
                if (estadoMercadoria != status.uncheck)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }           
        }        

        /// <summary>
        /// Each read clears foto on the held object and, when an entry is selected, parses it into
        /// quantidade. Commas become dots before an invariant-culture parse, so a kg entry "1,5"
        /// yields 1.5.
        /// </summary>
        public classMercadorias objSugestao
        {
            get
            {
                _objSugestao.foto = null;

                if (pckQuantidade.SelectedItem != null)
                {
                    _objSugestao.quantidade = Convert.ToDecimal(pckQuantidade.SelectedItem.ToString().Replace(",", "."),CultureInfo.InvariantCulture);
                }

                return _objSugestao;
            }            
        }

        /// <summary>
        /// Last price computed by updateValorFinalItem.
        /// </summary>
        private decimal valorItem;

        private status estadoMercadoria;



        private enum status
        {
            uncheck,
            check
        };

        /// <summary>
        /// iniciaPicker must run before inicializarItem so the saved quantity can be matched
        /// against a filled list. Android reprices on every index change, iOS only when the picker
        /// loses focus; on other platforms only the minus and plus taps reprice.
        /// </summary>
        public pedidosComprasSugestoesItens(classMercadorias objSugestao)
        {
            InitializeComponent();

            _objSugestao = objSugestao;
           
            iniciaPicker();

            inicializarItem();

            if(Device.RuntimePlatform == Device.iOS)
            {
                pckQuantidade.Unfocused += PckQuantidade_Unfocused;
            }

            if(Device.RuntimePlatform == Device.Android)
            {
                pckQuantidade.SelectedIndexChanged += PckQuantidade_SelectedIndexChanged;
            }
        }

        private void PckQuantidade_SelectedIndexChanged(object sender, EventArgs e)
        {
            updateValorFinalItem();
        }

        private void PckQuantidade_Unfocused(object sender, FocusEventArgs e)
        {
            updateValorFinalItem();
        }

        private void iniciaPicker()
        {
            List<string> quantidadesLista = new List<string>();

            // With no multiple, or for kg, the list depends on uc. Only "un", "ub" and "kg" (any
            // case) fill it. Any other unit leaves the picker with no items.
            if (_objSugestao.fatorvendamultiplos == 0 || _objSugestao.uc.ToLower() == "kg")
            {
                if (_objSugestao.uc.ToLower() == "un" || _objSugestao.uc.ToLower() == "ub")
                {
                    // Steps by qtdInitUnd from qtdInitUnd up to qtdInitUndMax inclusive, with each
                    // entry in the default text form of the current culture.
                    for (decimal i = classModulo.qtdInitUnd; i <= classModulo.qtdInitUndMax; i = i + classModulo.qtdInitUnd)
                    {
                        quantidadesLista.Add(i.ToString());
                    }
                    pckQuantidade.ItemsSource = quantidadesLista;
                    pckQuantidade.SelectedIndex = 0;
                    return;
                }

                if (_objSugestao.uc.ToLower() == "kg")
                {
                    for (decimal i = classModulo.qtdInitKg; i <= classModulo.qtdInitKgMax; i = i + classModulo.qtdInitKg)
                    {
                        // Kg entries use one decimal and the pt-BR comma, so 0.5 becomes "0,5",
                        // the form updateValorFinalItem parses.
                        quantidadesLista.Add(i.ToString("N1", new CultureInfo("pt-BR").NumberFormat));
                    }
                    pckQuantidade.ItemsSource = quantidadesLista;
                    pckQuantidade.SelectedIndex = 0;
                    return;
                }
            }
            else
            {
                // Rounds the multiple through pt-BR whole-number text, with a floor of 1: a
                // multiple of 0.4 gives 1, a multiple of 6 gives 6, so with qtdInitUnd 1 the list
                // is 6, 12, 18 and so on up to qtdInitUndMax.
                int fator = Math.Max(1, Convert.ToInt32(_objSugestao.fatorvendamultiplos.ToString("N0", new CultureInfo("pt-BR").NumberFormat)));

                for (decimal i = classModulo.qtdInitUnd * fator; i <= classModulo.qtdInitUndMax; i = i + classModulo.qtdInitUnd * fator)
                {
                    quantidadesLista.Add(i.ToString());
                }
                pckQuantidade.ItemsSource = quantidadesLista;
                pckQuantidade.SelectedIndex = 0;
                pckQuantidade.ItemsSource = quantidadesLista;
                pckQuantidade.SelectedIndex = 0;
                return;
            }
        }

        private void complementoLblValor()
        {
            // Appends the unit suffix to the price; other units get none. updateValorFinalItem
            // resets lblValor just before, so the suffix appears once.
            if (_objSugestao.uc.ToLower() == "un" || _objSugestao.uc.ToLower() == "ub")
            {
                lblValor.Text = lblValor.Text + " (Unidade)";
                return;
            }

            if (_objSugestao.uc.ToLower() == "kg")
            {
                lblValor.Text = lblValor.Text + " (KG)";
                return;
            }
        }

        private void inicializarItem()
        {
            if (_objSugestao.uc.ToLower() == "kg")
            {
                // Selects the entry whose text matches the saved quantity, formatted as the kg
                // list was built.
                pckQuantidade.SelectedItem = _objSugestao.quantidade.ToString("N1", new CultureInfo("pt-BR").NumberFormat);
            }

            if (_objSugestao.uc.ToLower() == "un" || _objSugestao.uc.ToLower() == "ub")
            {
                pckQuantidade.SelectedItem = _objSugestao.quantidade.ToString("N0");
            }

            lblDescricao.Text = _objSugestao.descricao;

            // Quantity controls start hidden and transparent; checking the item fades them in.
            stckQuantidade.IsVisible = false;

            stckQuantidade.Opacity = 0;

            // Prices the preselected quantity so the label is filled before any interaction.
            updateValorFinalItem();

            if (_objSugestao.foto != null)
            {
                ImageSource imagesource = null;
                byte[] imageAsBytes = _objSugestao.foto;

                // An empty byte array leaves the image source unchanged.
                if (imageAsBytes.Length > 0)
                {
                    Stream stream = new MemoryStream(imageAsBytes);
                    if (stream != null)
                    {
                        stream.Position = 0;

                        // The factory hands back the same stream instance each time it is called.
                        imagesource = ImageSource.FromStream(
                            () =>
                            {
                                return stream;
                            });

                        imgItem.Source = imagesource;
                    }
                }
            }
            else
            {
                imgItem.Source = "no_pic.jpg";
            }
        }

        private void updateValorFinalItem()
        {
            // Parses the selected entry with pt-BR rules, so "1,5" becomes 1.5.
            decimal conteinerQuantidade = Convert.ToDecimal(pckQuantidade.SelectedItem, new CultureInfo("pt-BR").NumberFormat);

            valorItem = classModulo.precoFinalMercadoria(_objSugestao, conteinerQuantidade);

            // Written back so the caller sees the price through objSugestao.
            _objSugestao.valorFinal = valorItem;

            lblValor.Text = "R$ " + valorItem.ToString("N2", new CultureInfo("pt-BR").NumberFormat);

            complementoLblValor();
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await frameMenos.ScaleTo(1.2, 100);

            // Prices once during the animation and again after the index moves.
            updateValorFinalItem();

            await frameMenos.ScaleTo(1, 100);


            // At the first entry the index stays at 0 rather than wrapping.
            if (pckQuantidade.SelectedIndex == 0)
            {
                pckQuantidade.SelectedIndex = 0;
            }
            else
            {
                pckQuantidade.SelectedIndex = pckQuantidade.SelectedIndex - 1;
            }

            updateValorFinalItem();
        }

        private async void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            await frameMais.ScaleTo(1.2, 100);

            await frameMais.ScaleTo(1, 100);

         

            // At the last entry the index stays put rather than wrapping.
            if (pckQuantidade.SelectedIndex == pckQuantidade.ItemsSource.Count - 1)
            {
                pckQuantidade.SelectedIndex = pckQuantidade.ItemsSource.Count - 1;
            }
            else
            {
                pckQuantidade.SelectedIndex = pckQuantidade.SelectedIndex + 1;
            }

            updateValorFinalItem();

        }

        private async void TapGestureRecognizer_Tapped_2(object sender, EventArgs e)
        {
            await imgDelete.ScaleTo(1.2, 100);

            // Checking swaps the image and raises onItemSelect before the quantity controls become
            // visible and fade in.
            if (estadoMercadoria == status.uncheck)
            {
                estadoMercadoria = status.check;

                imgDelete.Source = "boxCheck.png";

                onItemSelect.Invoke(this, null);
                stckQuantidade.IsVisible = true;

                await stckQuantidade.FadeTo(1, 200);

            }
            else
            {
                if (estadoMercadoria == status.check)
                {
                    estadoMercadoria = status.uncheck;

                    imgDelete.Source = "box.png";

                    // Fades out first and hides afterwards so the animation stays visible.
                    await stckQuantidade.FadeTo(0, 200);

                    stckQuantidade.IsVisible = false;
                }
            }          
           
            await imgDelete.ScaleTo(1,200);
        }

        /// <summary>
        /// Returns the card to unchecked without raising onItemSelect; the fade is started but not
        /// awaited, so the controls are hidden at once.
        /// </summary>
        public void resetItem()
        {
            estadoMercadoria = status.uncheck;

            imgDelete.Source = "box.png";

            stckQuantidade.FadeTo(0, 200);

            stckQuantidade.IsVisible = false;
        }
    }
}
