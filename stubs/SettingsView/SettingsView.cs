// Stand-in for AiForms SettingsView (not served here): a TableView whose content is sections of
// cells. It holds the style values a page sets (nothing is drawn with them here); the cells are
// plain ViewCells (CellBase.cs). The sections written in XAML are shown in TableView's own Root,
// one TableSection each, so a host reads it as any TableView.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using Xamarin.Forms;

namespace AiForms.Renderers
{
    [ContentProperty(nameof(Sections))]
    public class SettingsView : TableView
    {
        /// <summary>
        /// The sections in XAML order. TableView's Root follows them.
        /// </summary>
        public ObservableCollection<Section> Sections { get; } = new ObservableCollection<Section>();

        public SettingsView()
        {
            Sections.CollectionChanged += Sections_CollectionChanged;
        }

        private void Sections_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (Section secao in e.OldItems)
                {
                    secao.CollectionChanged -= Secao_Mudou;
                    secao.PropertyChanged -= Secao_Mudou;
                }
            if (e.NewItems != null)
                foreach (Section secao in e.NewItems)
                {
                    secao.CollectionChanged += Secao_Mudou;
                    secao.PropertyChanged += Secao_Mudou;
                }
            Reconstruir();
        }

        private void Secao_Mudou(object sender, NotifyCollectionChangedEventArgs e) => Reconstruir();

        private void Secao_Mudou(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == TableSectionBase.TitleProperty.PropertyName)
                Reconstruir();
        }

        private void Reconstruir()
        {
            var raiz = new TableRoot();
            foreach (var secao in Sections)
            {
                var tabela = new TableSection { Title = secao.Title };
                foreach (var celula in secao)
                    tabela.Add(celula);
                raiz.Add(tabela);
            }
            Root = raiz;
        }

        /// <summary>
        /// These style values are only held here, and no cell reads them. In AiForms, the
        /// SettingsView-level colours and sizes act as defaults for every cell that does not set
        /// its own.
        /// </summary>
        public static readonly BindableProperty SeparatorColorProperty = Cor(nameof(SeparatorColor));
        public static readonly BindableProperty HeaderBackgroundColorProperty = Cor(nameof(HeaderBackgroundColor));
        public static readonly BindableProperty HeaderTextColorProperty = Cor(nameof(HeaderTextColor));
        public static readonly BindableProperty CellBackgroundColorProperty = Cor(nameof(CellBackgroundColor));
        public static readonly BindableProperty CellTitleColorProperty = Cor(nameof(CellTitleColor));
        public static readonly BindableProperty CellValueTextColorProperty = Cor(nameof(CellValueTextColor));
        public static readonly BindableProperty CellDescriptionColorProperty = Cor(nameof(CellDescriptionColor));
        public static readonly BindableProperty CellAccentColorProperty = Cor(nameof(CellAccentColor));
        public static readonly BindableProperty SelectedColorProperty = Cor(nameof(SelectedColor));
        public static readonly BindableProperty FooterTextColorProperty = Cor(nameof(FooterTextColor));
        public static readonly BindableProperty CellTitleFontSizeProperty = Tamanho(nameof(CellTitleFontSize));
        public static readonly BindableProperty CellValueTextFontSizeProperty = Tamanho(nameof(CellValueTextFontSize));
        public static readonly BindableProperty CellDescriptionFontSizeProperty = Tamanho(nameof(CellDescriptionFontSize));
        public static readonly BindableProperty FooterFontSizeProperty = Tamanho(nameof(FooterFontSize));

        public Color SeparatorColor { get => (Color)GetValue(SeparatorColorProperty); set => SetValue(SeparatorColorProperty, value); }
        public Color HeaderBackgroundColor { get => (Color)GetValue(HeaderBackgroundColorProperty); set => SetValue(HeaderBackgroundColorProperty, value); }
        public Color HeaderTextColor { get => (Color)GetValue(HeaderTextColorProperty); set => SetValue(HeaderTextColorProperty, value); }
        public Color CellBackgroundColor { get => (Color)GetValue(CellBackgroundColorProperty); set => SetValue(CellBackgroundColorProperty, value); }
        public Color CellTitleColor { get => (Color)GetValue(CellTitleColorProperty); set => SetValue(CellTitleColorProperty, value); }
        public Color CellValueTextColor { get => (Color)GetValue(CellValueTextColorProperty); set => SetValue(CellValueTextColorProperty, value); }
        public Color CellDescriptionColor { get => (Color)GetValue(CellDescriptionColorProperty); set => SetValue(CellDescriptionColorProperty, value); }
        public Color CellAccentColor { get => (Color)GetValue(CellAccentColorProperty); set => SetValue(CellAccentColorProperty, value); }
        public Color SelectedColor { get => (Color)GetValue(SelectedColorProperty); set => SetValue(SelectedColorProperty, value); }
        public Color FooterTextColor { get => (Color)GetValue(FooterTextColorProperty); set => SetValue(FooterTextColorProperty, value); }
        public double CellTitleFontSize { get => (double)GetValue(CellTitleFontSizeProperty); set => SetValue(CellTitleFontSizeProperty, value); }
        public double CellValueTextFontSize { get => (double)GetValue(CellValueTextFontSizeProperty); set => SetValue(CellValueTextFontSizeProperty, value); }
        public double CellDescriptionFontSize { get => (double)GetValue(CellDescriptionFontSizeProperty); set => SetValue(CellDescriptionFontSizeProperty, value); }
        public double FooterFontSize { get => (double)GetValue(FooterFontSizeProperty); set => SetValue(FooterFontSizeProperty, value); }
        // BackgroundColor, the fifteenth, is VisualElement's own.

        private static BindableProperty Cor(string nome)
        {
            return BindableProperty.Create(nome, typeof(Color), typeof(SettingsView), Color.Default);
        }

        private static BindableProperty Tamanho(string nome)
        {
            // An unset font size stays -1.0, and nothing in this stub turns it into a size.
            return BindableProperty.Create(nome, typeof(double), typeof(SettingsView), -1.0);
        }
    }

    /// <summary>
    /// A titled group of cells (the Title is TableSection's).
    /// </summary>
    public class Section : TableSectionBase<Cell>
    {
    }
}
