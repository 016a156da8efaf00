/*
 * A two-level filter picker in a popup: the first level lists filter types from classFiltrosAPP,
 * and tapping one lists that type's merchandise filters with checkbox images. At the second level,
 * tapping a row changes its selection through classFiltrosAPP and redraws the list. Every level
 * change or tap builds a fresh classFiltrosAPP and rebuilds stckItens through preencherView, while
 * nivelAtual decides what a tap means. Setting popAtivado to true restarts at the first level.
 * Applying, clearing or tapping the background raises onBackCompleted and pops the popup.
 */
using classesAPP;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class popUpPedidosComprasFiltrosView : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// The two screens of the picker: filter types, then the merchandise filters of one type.
        /// </summary>
        enum niveis { primeiro, segundo}
        /// <summary>
        /// Raised when the popup closes by apply, clear or background tap, before PopAsync is
        /// called.
        /// </summary>
        public event EventHandler onBackCompleted;

        /// <summary>
        /// Tap_Tapped reads this to decide whether a tap drills down into a type or changes a
        /// merchandise selection.
        /// </summary>
        niveis nivelAtual;
        
        private bool _lctPopAtivado;
        /// <summary>
        /// Setting true resets to the first level and hides the loading indicator; setting false
        /// only stores the flag.
        /// </summary>
        public bool popAtivado
        {
            get { return _lctPopAtivado; }
            set
            {
                _lctPopAtivado = value;
                if (value)
                {
                    iniciarListFiltros();
                    carregar(false);
                }
            }
        }

        void iniciarListFiltros()
        {
            nivelAtual = niveis.primeiro;
            mudarNivel(nivelAtual);
        }

        void mudarNivel(niveis enumNivel)
        {
            mudarNivel(enumNivel, null);
        }
        /// <summary>
        /// For segundo, param must be a boxed int filter-type code, because it is unboxed with
        /// (int)param; for primeiro it is ignored. stckVoltar, the back control, is shown only at
        /// the second level.
        /// </summary>
        void mudarNivel(niveis enumNivel, object param)
        {
            if ((int)enumNivel == (int)niveis.primeiro)
            {
                classFiltrosAPP objFiltros = new classFiltrosAPP();
                objFiltros.listarTiposFiltros();
                stckVoltar.IsVisible = false;
                preencherView(objFiltros,enumNivel);
            }
            if (enumNivel == niveis.segundo)
            {
                classFiltrosAPP objFiltros = new classFiltrosAPP();
                objFiltros.listarMercadoriasFiltros((int)param);
                stckVoltar.IsVisible = false;
                preencherView(objFiltros,enumNivel);
                stckVoltar.IsVisible = true;
            }
        }

        /// <summary>
        /// Always clears stckItens before adding rows, so every call shows only the rows of
        /// objFiltros. stckBotes shows when any filter is marked. stckMsg starts hidden and is
        /// turned on only by a type with selected merchandise.
        /// </summary>
        void preencherView(classesAPP.classFiltrosAPP objFiltros, niveis enumNivel)
        {
            stckItens.Children.Clear();

            bool temFiltros = false;
            objFiltros.existeFiltrosMarcados(ref temFiltros);
            stckBotes.IsVisible = temFiltros;
            stckMsg.IsVisible = false;

            if (((int)enumNivel == (int)niveis.primeiro) && (objFiltros.lstTiposFiltrosAPP.Count > 0))
            {
                // Declared once outside the loop and passed by ref, so its value carries between
                // iterations unless the call overwrites it.
                bool filtroCategoriaMarcado = false;
                foreach (var item in objFiltros.lstTiposFiltrosAPP)
                {
                    StackLayout stkFiltro = new StackLayout();
                    stkFiltro.HorizontalOptions = LayoutOptions.FillAndExpand;
                    stkFiltro.VerticalOptions = LayoutOptions.CenterAndExpand;


                    Label lblFiltroTitulo = new Label
                    {
                        Margin = 10,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.Center,
                        Text = item.descricao.Trim(),
                        FontSize = 14
                    };
                    objFiltros.existeMercadoriasFiltrosSelecionado(item.codigo, ref filtroCategoriaMarcado);
                    if (filtroCategoriaMarcado)
                    { 
                        stckMsg.IsVisible = true;
                        // The asterisk marks filter types that already have selected merchandise.
                        lblFiltroTitulo.Text += "*";
                    }

                    Thickness thkMargemItens = new Thickness();
                    thkMargemItens.Top = thkMargemItens.Bottom = 0;
                    thkMargemItens.Right = thkMargemItens.Left = 25;
                    BoxView boxLinhaBaixo = new BoxView();
                    boxLinhaBaixo.HeightRequest = 0.7;
                    boxLinhaBaixo.Color = Color.LightGray;
                    boxLinhaBaixo.Margin = thkMargemItens;
                    boxLinhaBaixo.HorizontalOptions = LayoutOptions.FillAndExpand;

                    stkFiltro.Children.Add(lblFiltroTitulo);

                    TapGestureRecognizer TapGestureRecognizer_Tapped = new TapGestureRecognizer();
                    TapGestureRecognizer_Tapped.Tapped += Tap_Tapped;
                    // Tap_Tapped reads this code back as an int to choose which type's merchandise
                    // to list.
                    TapGestureRecognizer_Tapped.CommandParameter = item.codigo;
                    stkFiltro.GestureRecognizers.Add(TapGestureRecognizer_Tapped);

                    stckItens.Children.Add(stkFiltro);
                    stckItens.Children.Add(boxLinhaBaixo);
                }
                // Drops the trailing separator so lines only sit between rows: 3 types add 6
                // children and leave 5. This runs only when the list is non-empty, so Last() has
                // an element.
                stckItens.Children.Remove(stckItens.Children.Last());
            }

            // Each second-level row is a horizontal label followed by a checkbox image, in that
            // order; the clear handler relies on the image being Children[1].
            if ((enumNivel == niveis.segundo) && (objFiltros.lstMercadoriasFiltrosApp.Count > 0))
            {
                foreach (var item in objFiltros.lstMercadoriasFiltrosApp)
                {
                    StackLayout stkFiltro = new StackLayout();
                    stkFiltro.HorizontalOptions = LayoutOptions.FillAndExpand;
                    stkFiltro.VerticalOptions = LayoutOptions.CenterAndExpand;
                    stkFiltro.Orientation = StackOrientation.Horizontal;
                    stkFiltro.Spacing = 20;
                    stkFiltro.Margin = new Thickness { Right = 25 };
                    Image imgSelecionado = new Image
                    {
                        HeightRequest = 40,
                        WidthRequest = 40,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.End,
                        Source = item.selecionado ? "boxCheck.png":"box.png"
                    };
                    Label lblFiltroTitulo = new Label
                    {
                        Margin = 10,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.Center,
                        Text = item.descricao.Trim(),
                        FontSize = 14
                    };
                    Thickness thkMargemItens = new Thickness();
                    thkMargemItens.Top = thkMargemItens.Bottom = 0;
                    thkMargemItens.Right = thkMargemItens.Left = 25;
                    BoxView boxLinhaBaixo = new BoxView();
                    boxLinhaBaixo.HeightRequest = 0.7;
                    boxLinhaBaixo.Color = Color.LightGray;
                    boxLinhaBaixo.Margin = thkMargemItens;
                    boxLinhaBaixo.HorizontalOptions = LayoutOptions.FillAndExpand;

                    stkFiltro.Children.Add(lblFiltroTitulo);
                    stkFiltro.Children.Add(imgSelecionado);

                    TapGestureRecognizer TapGestureRecognizer_Tapped = new TapGestureRecognizer();
                    TapGestureRecognizer_Tapped.Tapped += Tap_Tapped;
                    // At this level the tap parameter is the merchandise item's id, not the type
                    // code.
                    TapGestureRecognizer_Tapped.CommandParameter = item.id;
                    stkFiltro.GestureRecognizers.Add(TapGestureRecognizer_Tapped);

                    stckItens.Children.Add(stkFiltro);
                    stckItens.Children.Add(boxLinhaBaixo);
                }
                stckItens.Children.Remove(stckItens.Children.Last());
            }
        }

        private void Tap_Tapped(object sender, EventArgs e)
        {
            // Takes the parameter from the first gesture recognizer of the tapped row; each row
            // gets exactly one recognizer in preencherView.
            int codigo = (int)((TapGestureRecognizer)((StackLayout)sender).GestureRecognizers[0]).CommandParameter;

            if((int)nivelAtual == (int)niveis.primeiro)
            {
                nivelAtual = niveis.segundo;
                mudarNivel(nivelAtual, codigo);
            }
            else if (nivelAtual == niveis.segundo)
            {
                // The selection change is stored through classFiltrosAPP. The view is then rebuilt
                // from the list loaded by the tapped id, not from the type's full list.
                classFiltrosAPP objFiltros = new classFiltrosAPP();
                objFiltros.selecionadoMercadoriasFiltros(codigo);
                objFiltros.listarMercadoriasFiltrosPeloID(codigo);
                preencherView(objFiltros, nivelAtual);
            }
        }

        public popUpPedidosComprasFiltrosView()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Tapping outside the popup shows the loading indicator and applies the filters.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            carregar(true);
            aplicarFiltros();
            return true;
        }
        /// <summary>
        /// Back control: from the second level it returns to the first; at the first level it only
        /// rebuilds it.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (nivelAtual == niveis.segundo)
            {
                nivelAtual = niveis.primeiro;
            }
            mudarNivel(nivelAtual);
        }

        /// <summary>
        /// Clear: pulses the label, then unmarks every merchandise filter through classFiltrosAPP.
        /// </summary>
        private async void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            await lblLimparFiltros.ScaleTo(1.2, 100);
            await lblLimparFiltros.ScaleTo(1, 100);
            classFiltrosAPP objFiltros = new classFiltrosAPP();
            objFiltros.desmarcarMercadoriasFiltros();

            //'começamos marcando visualmente todos os itens dos filtros selecionados como desmarcados
            if (nivelAtual == niveis.segundo)
            {
                // Separator BoxViews are skipped by the type check; only row StackLayouts get
                // their image reset.
                foreach (var item in stckItens.Children)
                {
                    if (item.GetType() == typeof(StackLayout))
                    {
                        ((Image)((StackLayout)(item)).Children[1]).Source = "box.png";
                    }
                }
            }
            // Nothing is marked after clearing, so the apply/clear buttons are hidden.
            stckBotes.IsVisible = false;

            //'depois da view mudada, fechamos a popUp
            onBackCompleted.Invoke(this, null);
            // Writes the backing field directly so the popAtivado setter does not reload the
            // lists.
            _lctPopAtivado = false;
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }

        private async void TapGestureRecognizer_Tapped_2(object sender, EventArgs e)
        {
            await lblAplicarFiltros.ScaleTo(1.2, 100);
            await lblAplicarFiltros.ScaleTo(1, 100);

            aplicarFiltros();
        }

        public void aplicarFiltros()
        {
            // Shows the loading indicator while the caller reacts to onBackCompleted.
            carregar(true);

            onBackCompleted.Invoke(this, null);

            // Bypasses the popAtivado setter, which only reloads on true anyway.
            _lctPopAtivado = false;
            // PopAsync is not awaited, so this method returns before the popup finishes closing.
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }

        /// <summary>
        /// True shows the activity indicator and hides the main content; false does the reverse.
        /// </summary>
        public void carregar(bool a)
        {
            stckPrincial.IsVisible = !a;
            actCarregar.IsVisible = a;
        }
    }
}
