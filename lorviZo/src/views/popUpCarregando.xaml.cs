/*
 * A popup page built from its compiled XAML that stays open when the area outside it is tapped;
 * popAtivado only holds a flag for callers to set and read.
 */
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class popUpCarregando : PopupPage
    {
        bool _lctPopAtivado;
        public bool popAtivado
        {
            get { return _lctPopAtivado; }
            set { _lctPopAtivado = value; }
        }

        public popUpCarregando()
        {
            InitializeComponent();
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open when the background is tapped.
            return false;
        }
    }
}
