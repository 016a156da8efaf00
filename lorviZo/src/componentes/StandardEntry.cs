using Xamarin.Forms;

namespace lorviZo.componentes
{
    /// <summary>
    /// Entry with an inner Padding (Entry has none), kept as its own type for styling.
    /// </summary>
    public class StandardEntry : Entry
    {
        public static readonly BindableProperty PaddingProperty =
            BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(StandardEntry), default(Thickness));

        public Thickness Padding
        {
            get { return (Thickness)GetValue(PaddingProperty); }
            set { SetValue(PaddingProperty, value); }
        }

        public StandardEntry()
        {
        }
    }
}
