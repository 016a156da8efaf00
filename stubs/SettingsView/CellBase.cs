// Stand-in for AiForms SettingsView (not served here): the common base of its cells. Each cell is a
// ViewCell whose View holds a Label with the Title and the control of the cell, so a host can read it
// and type into it.
using Xamarin.Forms;

namespace AiForms.Renderers
{
    public abstract class CellBase : ViewCell
    {
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(CellBase), default(string));
        public static readonly BindableProperty TitleColorProperty =
            BindableProperty.Create(nameof(TitleColor), typeof(Color), typeof(CellBase), Color.Default);
        public static readonly BindableProperty BackgroundColorProperty =
            BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(CellBase), Color.Default);

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public Color TitleColor { get => (Color)GetValue(TitleColorProperty); set => SetValue(TitleColorProperty, value); }
        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }

        /// <summary>
        /// The cell's view: the title above the given control, both following the cell's values.
        /// </summary>
        protected void Montar(View controle)
        {
            var titulo = new Label();
            titulo.SetBinding(Label.TextProperty, Ligar(TitleProperty));
            titulo.SetBinding(Label.TextColorProperty, Ligar(TitleColorProperty));
            Montar(new StackLayout { Spacing = 2, Padding = new Thickness(10, 5), Children = { titulo, controle } }, controle);
        }

        /// <summary>
        /// The cell's view when it is only the control (a button cell).
        /// </summary>
        protected void Montar(Layout<View> layout, View controle)
        {
            layout.SetBinding(VisualElement.BackgroundColorProperty, Ligar(BackgroundColorProperty));
            controle.SetBinding(VisualElement.IsEnabledProperty, Ligar(IsEnabledProperty));
            this.controle = controle;
            View = layout;
        }

        private View controle;

        /// <summary>
        /// The cell's x:Name (its StyleId) is given to its control too, so a host finds the Entry of
        /// "cellNome" under that name.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == nameof(StyleId) && controle != null)
                controle.StyleId = StyleId;
        }

        /// <summary>
        /// A binding to one of this cell's own properties (two-way when the property is).
        /// </summary>
        protected Binding Ligar(BindableProperty propriedade)
        {
            return new Binding(propriedade.PropertyName, BindingMode.Default, source: this);
        }
    }
}
