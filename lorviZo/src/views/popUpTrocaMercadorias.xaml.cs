/*
 * A popup page, laid out in compiled XAML, that stays open when its background is tapped and
 * exposes a flag that callers can set and read.
 */
namespace lorviZo.views
{
    using System.Runtime;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
    public partial class popUpTrocaMercadorias : Rg.Plugins.Popup.Pages.PopupPage
    {
        
        private bool _lctPopAtivado = false;
        
        public bool popAtivado {get{return _lctPopAtivado;} set{ _lctPopAtivado = value;}}

        public popUpTrocaMercadorias()
        {
            this.InitializeComponent();
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open on a background tap, so it must be closed some
            // other way.
            return false;
        }
    }
}
