// Stand-in for Xam.Plugin.TabView (not served here): TabViewControl shows a header row of Buttons, one
// per TabItem with its HeaderText, and below it the selected tab's Content. Tapping a header button
// selects that tab. All the contents stay in the tree (the others hidden), so they keep the page's
// BindingContext. The project's componentes/TabView.cs and TabItem.cs derive from these.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using Xamarin.Forms;

namespace Xam.Plugin.TabView
{
    public class TabItem : BindableObject
    {
        public static readonly BindableProperty HeaderTextProperty =
            BindableProperty.Create(nameof(HeaderText), typeof(string), typeof(TabItem), default(string));
        public static readonly BindableProperty HeaderIconProperty =
            BindableProperty.Create(nameof(HeaderIcon), typeof(ImageSource), typeof(TabItem));
        public static readonly BindableProperty ContentProperty =
            BindableProperty.Create(nameof(Content), typeof(View), typeof(TabItem));
        public static readonly BindableProperty HeaderTextColorProperty =
            BindableProperty.Create(nameof(HeaderTextColor), typeof(Color), typeof(TabItem), Color.Default);
        public static readonly BindableProperty HeaderTabTextFontSizeProperty =
            BindableProperty.Create(nameof(HeaderTabTextFontSize), typeof(double), typeof(TabItem), 14.0);
        public static readonly BindableProperty HeaderTabTextFontAttributesProperty =
            BindableProperty.Create(nameof(HeaderTabTextFontAttributes), typeof(FontAttributes), typeof(TabItem), FontAttributes.None);

        public TabItem(string headerText, View content, ImageSource headerIcon)
        {
            HeaderText = headerText;
            Content = content;
            HeaderIcon = headerIcon;
        }

        public string HeaderText { get => (string)GetValue(HeaderTextProperty); set => SetValue(HeaderTextProperty, value); }
        /// <summary>
        /// HeaderIcon is stored but Reconstruir never reads it, so no icon appears in the tab
        /// header here, while the real plugin shows it.
        /// </summary>
        public ImageSource HeaderIcon { get => (ImageSource)GetValue(HeaderIconProperty); set => SetValue(HeaderIconProperty, value); }
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public Color HeaderTextColor { get => (Color)GetValue(HeaderTextColorProperty); set => SetValue(HeaderTextColorProperty, value); }
        public double HeaderTabTextFontSize { get => (double)GetValue(HeaderTabTextFontSizeProperty); set => SetValue(HeaderTabTextFontSizeProperty, value); }
        public FontAttributes HeaderTabTextFontAttributes { get => (FontAttributes)GetValue(HeaderTabTextFontAttributesProperty); set => SetValue(HeaderTabTextFontAttributesProperty, value); }
    }

    public class TabViewControl : ContentView
    {
        public static readonly BindableProperty ItemSourceProperty =
            BindableProperty.Create(nameof(ItemSource), typeof(ObservableCollection<TabItem>), typeof(TabViewControl),
                propertyChanged: (b, o, n) => ((TabViewControl)b).TrocarLista((ObservableCollection<TabItem>)o, (ObservableCollection<TabItem>)n));
        public static readonly BindableProperty SelectedTabIndexProperty =
            BindableProperty.Create(nameof(SelectedTabIndex), typeof(int), typeof(TabViewControl), -1,
                propertyChanged: (b, o, n) => ((TabViewControl)b).MostrarSelecionada());
        public static readonly BindableProperty HeaderBackgroundColorProperty =
            BindableProperty.Create(nameof(HeaderBackgroundColor), typeof(Color), typeof(TabViewControl), Color.Default);
        public static readonly BindableProperty HeaderTabTextColorProperty =
            BindableProperty.Create(nameof(HeaderTabTextColor), typeof(Color), typeof(TabViewControl), Color.Default,
                propertyChanged: (b, o, n) => ((TabViewControl)b).Reconstruir());

        public ObservableCollection<TabItem> ItemSource { get => (ObservableCollection<TabItem>)GetValue(ItemSourceProperty); set => SetValue(ItemSourceProperty, value); }
        public int SelectedTabIndex { get => (int)GetValue(SelectedTabIndexProperty); set => SetValue(SelectedTabIndexProperty, value); }
        public Color HeaderBackgroundColor { get => (Color)GetValue(HeaderBackgroundColorProperty); set => SetValue(HeaderBackgroundColorProperty, value); }
        public Color HeaderTabTextColor { get => (Color)GetValue(HeaderTabTextColorProperty); set => SetValue(HeaderTabTextColorProperty, value); }

        private readonly StackLayout cabecalho = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };
        /// <summary>
        /// The contents sit stacked in one Grid and change only on a header tap; the real control
        /// puts them in a carousel that also changes tab on a swipe.
        /// </summary>
        private readonly Grid conteudo = new Grid();

        public TabViewControl(IList<TabItem> tabItems, int selectedTabIndex)
        {
            cabecalho.SetBinding(VisualElement.BackgroundColorProperty, new Binding(nameof(HeaderBackgroundColor), source: this));
            Content = new StackLayout { Spacing = 0, Children = { cabecalho, conteudo } };
            SelectedTabIndex = selectedTabIndex;
            ItemSource = new ObservableCollection<TabItem>(tabItems ?? new List<TabItem>());
        }

        private void TrocarLista(ObservableCollection<TabItem> antiga, ObservableCollection<TabItem> nova)
        {
            if (antiga != null)
            {
                antiga.CollectionChanged -= ItemSource_CollectionChanged;
                foreach (var item in antiga)
                    item.PropertyChanged -= Item_PropertyChanged;
            }
            if (nova != null)
            {
                nova.CollectionChanged += ItemSource_CollectionChanged;
                foreach (var item in nova)
                    item.PropertyChanged += Item_PropertyChanged;
            }
            Reconstruir();
        }

        private void ItemSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (TabItem item in e.OldItems)
                    item.PropertyChanged -= Item_PropertyChanged;
            if (e.NewItems != null)
                foreach (TabItem item in e.NewItems)
                    item.PropertyChanged += Item_PropertyChanged;
            Reconstruir();
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == TabItem.ContentProperty.PropertyName || e.PropertyName == TabItem.HeaderTextColorProperty.PropertyName)
                Reconstruir();
        }

        /// <summary>
        /// One header button and one content per tab, in ItemSource order.
        /// </summary>
        private void Reconstruir()
        {
            cabecalho.Children.Clear();
            conteudo.Children.Clear();
            var itens = ItemSource;
            if (itens == null)
                return;

            for (var i = 0; i < itens.Count; i++)
            {
                var item = itens[i];
                var indice = i;
                // Each header is a plain Button with text only, and no selection underline is
                // drawn under the chosen tab, unlike the real plugin's header.
                var botao = new Button
                {
                    BackgroundColor = Color.Transparent,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    TextColor = item.HeaderTextColor != Color.Default ? item.HeaderTextColor : HeaderTabTextColor
                };
                botao.SetBinding(Button.TextProperty, new Binding(nameof(TabItem.HeaderText), source: item));
                botao.SetBinding(Button.FontSizeProperty, new Binding(nameof(TabItem.HeaderTabTextFontSize), source: item));
                botao.SetBinding(Button.FontAttributesProperty, new Binding(nameof(TabItem.HeaderTabTextFontAttributes), source: item));
                botao.Clicked += (s, e) => SelectedTabIndex = indice;
                cabecalho.Children.Add(botao);

                if (item.Content != null)
                    conteudo.Children.Add(item.Content);
            }

            if (SelectedTabIndex < 0 || SelectedTabIndex >= itens.Count)
                SelectedTabIndex = itens.Count > 0 ? 0 : -1;
            MostrarSelecionada();
        }

        private void MostrarSelecionada()
        {
            var itens = ItemSource;
            if (itens == null)
                return;
            for (var i = 0; i < itens.Count; i++)
                if (itens[i].Content != null)
                    itens[i].Content.IsVisible = i == SelectedTabIndex;
        }
    }
}
