/*
 * Shows a product in a popup page: assigning objMercadoria fills the XAML labels with its
 * description, pt-BR formatted prices, end date and photo, and marks the popup as active, while a
 * click on the background clears that flag and pops the page from the popup navigation stack.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System.Globalization;
using System.IO;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static lorviZo.views.popUpView;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class popUpView : PopupPage
    {
        /// <summary>
        /// True from the time a product is assigned until the background is clicked or popAtivado
        /// is assigned.
        /// </summary>
        private bool _lctPopAtivado;

        protected override bool OnBackgroundClicked()
        {
            _lctPopAtivado = false;
            PopupNavigation.Instance.PopAsync();
            return false;
        }

        public bool popAtivado
        {
            get => _lctPopAtivado;
            // Assigning any value, including true, sets the flag to false.
            set => _lctPopAtivado = false;
        }

        private classesAPP.classMercadorias _objmercadoria = new classesAPP.classMercadorias();

        public classesAPP.classMercadorias objMercadoria
        {
            set
            {
                // A loyalty price of zero hides the loyalty price and date blocks and centres the
                // normal price; otherwise the normal price turns red and the loyalty price blue.
                if (value.precoFidelidade == 0)
                {
                    stckData.IsVisible = false;
                    stckPrecoFidelidade.IsVisible = false;
                    lblPrecoDescricaoNormal.Text = "Preço: R$ ";
                    stckPrecoNormal.HorizontalOptions = LayoutOptions.Center;
                }
                else
                {
                    lblPrecoDescricaoNormal.Text = "De R$ ";
                    lblPrecoDescricaoNormal.TextColor = Color.Red;
                    lblPrecoNormal.TextColor = Color.Red;
                    lblPrecoDescricaoFidelidade.TextColor = Color.Blue;
                    lblPrecoFidelidade.TextColor = Color.Blue;
                }

                _lctPopAtivado = true;
                _objmercadoria = value;
                lblDescricao.Text = _objmercadoria.descricao;
                // The "N2" format with pt-BR uses dots for thousands and a comma for decimals, so
                // 1234.5 becomes "1.234,50".
                lblPrecoNormal.Text = _objmercadoria.precoNormal.ToString("N2",new CultureInfo("pt-BR").NumberFormat);
                lblPrecoFidelidade.Text = _objmercadoria.precoFidelidade.ToString("N2", new CultureInfo("pt-BR").NumberFormat);
                // Each part is zero padded, so day 5 of month 3 becomes "05/03/" followed by a
                // four-digit year.
                lblvalidade.Text = _objmercadoria.dataFinal.Day.ToString().PadLeft(2,'0') + "/" + _objmercadoria.dataFinal.Month.ToString().PadLeft(2,'0') + "/" + _objmercadoria.dataFinal.Year.ToString().PadLeft(4,'0');
                if (value.foto != null)
                {
                    ImageSource imgsrc = null;
                    var bytesImagem = value.foto;

                    // An empty array leaves the image from an earlier assignment in place.
                    if (bytesImagem != null && bytesImagem.Length > 0)
                    {
                        MemoryStream ms = new MemoryStream(bytesImagem);

                        if (ms != null)
                        {
                            ms.Position = 0;
                            imgsrc = ImageSource.FromStream(() => ms);
                            imagemSelecionada.Source = imgsrc;
                        }
                    }
                }
                else
                {
                    imagemSelecionada.Source = "no_pic.jpg";
                }
            }
        }

        public popUpView()
        {
            InitializeComponent();
        }
    }
}
