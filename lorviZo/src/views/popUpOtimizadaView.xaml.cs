/*
 * Shows one product in a pop-up and saves a per-product note when it closes. Assigning
 * objMercadoria fills the page: it hides all sections, then shows the description, the price with
 * a unit label, price-rule or promotion text with an optional end date, the photo and the stored
 * note. Closing goes through EncerraPopUp, whether from a background tap or a direct call. It
 * writes the note back under _objmercadoria.mercadoria, clears the state and pops the page.
 * objMercadoria should be assigned before closing; otherwise the note is saved under the code of
 * the empty default instance.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net.Mime;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class popUpOtimizadaView : PopupPage
    {
        /// <summary>
        /// Set to true at the end of the objMercadoria setter and false in EncerraPopUp; readable
        /// outside through popAtivado.
        /// </summary>
        private bool _lctPopAtivado;
        /// <summary>
        /// Starts as an empty instance so that EncerraPopUp can read its mercadoria code even when
        /// no product was assigned.
        /// </summary>
        private classesAPP.classMercadorias _objmercadoria = new classesAPP.classMercadorias();
        /// <summary>
        /// Holds the last text passed to valor and is cleared on close.
        /// </summary>
        private string _valor;
        public popUpOtimizadaView()
        {
            InitializeComponent();
        }

        public bool popAtivado
        {
            get => _lctPopAtivado;
            set => _lctPopAtivado = false;
        }

        public classesAPP.classMercadorias objMercadoria
        {
            get => _objmercadoria;
            set
            {
                // Every section is hidden first so nothing from a previous product stays visible
                // when the same pop-up is reused.
                stckData.IsVisible = false;
                stckPrecoFidelidade.IsVisible = false;
                stckPrecoNormal.IsVisible = false;
                stckRegraPrecoDescricao.IsVisible = false;
                lblDescricao.Text = value.descricao.Trim();
                stckPrecoNormal.IsVisible = true;
                // A uc of "UN" or "ub" gives " (Unidade)"; any other value, such as "kg", gives "
                // (Kg)".
                var TextoPadrao = (value.uc.ToLower() == "un" || value.uc.ToLower() == "ub") ? " (Unidade)" : " (Kg)";
                // The pt-BR N2 format gives, for example, 1234.5 as "R$ 1.234,50 (Kg)".
                this.lblPrecoNormal.Text = "R$ " + classesAPP.classModulo.precoFinalMercadoria(value, 1).ToString("N2", new CultureInfo("pt-BR").NumberFormat) + TextoPadrao;
                
                // A nonzero price rule takes precedence, so promotion data is checked only when
                // cd_regraPrecos is 0.
                if (value.cd_regraPrecos!= 0)
                {
                    stckRegraPrecoDescricao.IsVisible = true;
                    lblRegraPrecoDescricao.Text = value.descricaoRegraPreco.Trim();
                    // DateTime.MinValue means the rule has no end date, so the date row stays
                    // hidden.
                    if(value.dataFinalRegraPreco != DateTime.MinValue)
                    {
                        stckData.IsVisible = true;
                        // The date is written as dd/MM/yyyy, so day 7 and month 3 give "07/03/"
                        // followed by the four-digit year.
                        lblvalidade.Text = value.dataFinalRegraPreco.Day.ToString().PadLeft(2, '0') + "/" + value.dataFinalRegraPreco.Month.ToString().PadLeft(2, '0') + "/" + value.dataFinalRegraPreco.Year.ToString().PadLeft(4, '0');
                    }
                }
                else
                {
                    stckPrecoNormal.IsVisible = true;
                    // A promotion price of zero means the item has no promotion.
                    if (value.precoPromocao != decimal.Zero)
                    {
                        stckRegraPrecoDescricao.IsVisible = true;
                        lblRegraPrecoDescricao.Text = "Item na promoção!";
                        if (value.dataFinal != DateTime.MinValue)
                        {
                            stckData.IsVisible = true;
                            lblvalidade.Text = value.dataFinal.Day.ToString().PadLeft(2, '0') + "/" + value.dataFinal.Month.ToString().PadLeft(2, '0') + "/" + value.dataFinal.Year.ToString().PadLeft(4, '0');
                        }
                    }
                }
               
                #region Foto
                if (value.foto != null)
                {
                    ImageSource retorno = null;
                    byte[] arrayFoto = value.foto;
                    // An empty photo array leaves the image source as it was before.
                    if(arrayFoto.Length != 0)
                    {
                        MemoryStream stream = new MemoryStream(arrayFoto);
                        if (stream != null)
                        {
                            stream.Position = 0;
                            // The factory returns the same stream each time, already rewound to
                            // position 0.
                            retorno = ImageSource.FromStream(() => { return stream; });
                            imagemSelecionada.Source = retorno;
                        }
                    }
                }
                else
                    imagemSelecionada.Source = "no_pic.jpg";
                #endregion

                // The note is loaded by product code; an empty string is used when the lookup
                // fails.
                edtObservacao.Text = ObterObservacao(value.mercadoria);
                _lctPopAtivado = true;
                _objmercadoria = value;

            }
        }

        /// <summary>
        /// Overwrites the price label set by objMercadoria.
        /// </summary>
        public string valor { set { lblPrecoNormal.Text = value; _valor = value;  } }

        protected override bool OnBackgroundClicked()
        {
            return EncerraPopUp();
        }

        /// <summary>
        /// Saves the typed note for the current product, clears the state, closes the pop-up, and
        /// returns false so a background tap does not close it a second time.
        /// </summary>
        public bool EncerraPopUp()
        {
            // The note is saved on every close, even when it is empty or unchanged.
            classesAPP.classCarrinhoCompras obj = new classesAPP.classCarrinhoCompras
            {
                observacao = edtObservacao.Text,
                cd_mercadoria = _objmercadoria.mercadoria
            };

            obj.UpdateRegistroObservacao();
            // State is cleared before the pop, so a reused instance opens without the old note.
            edtObservacao.Text = "";
            _valor = null;
            _lctPopAtivado = false;
            PopupNavigation.Instance.PopAsync();
            return false;
        }

        protected string ObterObservacao(int codigo)
        {
            classesAPP.classCarrinhoCompras carrinho = new classesAPP.classCarrinhoCompras();
            carrinho.cd_mercadoria = codigo;

            // The lookup fills the same object passed by ref, so its observacao is read only when
            // the lookup returns true.
            if(carrinho.obterObservacaoMercadoria(ref carrinho) == true)
            {
                return carrinho.observacao;
            }
            else
            {
                return "";
            }
        }
    }
}
