/*
 * Shows a popup of tappable labels and reports the chosen one as an integer through
 * OnSelectedItem. A tap hides the label stack, fades in actitens, then raises the event. Setting
 * popAtivado to true brings the label stack back, and tapping the background closes the popup.
 */
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class popUpOrdenarMercadorias : Rg.Plugins.Popup.Pages.PopupPage
    {
        bool _lctPopAtivado;
        public bool popAtivado
        {
            get { return _lctPopAtivado; }
            set
            {
                _lctPopAtivado = value;
                // Only true resets the views; setting false leaves visibility as it is.
                if (_lctPopAtivado == true)
                {
                    actitens.IsVisible = false;
                    stckItens.IsVisible = true;
                    stckItens.Opacity = 1;
                    actitens.Opacity = 0;
                }
            }
        }
        public event EventHandler<int> OnSelectedItem;

        public popUpOrdenarMercadorias()
        {
            InitializeComponent();
        }

        protected override bool OnBackgroundClicked()
        {
            // Writes the backing field directly, so the setter's view reset is skipped.
            _lctPopAtivado = false;
            PopupNavigation.Instance.PopAsync();
            return false;
        }

        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            stckItens.IsVisible = false;
            actitens.IsVisible = true;
            // Awaiting the 100 ms fade means the event is raised only after the animation.
            await actitens.FadeTo(1, 100);
            // Reads the CommandParameter of the label's first tap recognizer; for example, "3"
            // becomes 3 on the next line.
            string sIDPaginaSindico = (sender as Label).GestureRecognizers.Cast<TapGestureRecognizer>().FirstOrDefault().CommandParameter as string;
            OnSelectedItem(this, System.Convert.ToInt32(sIDPaginaSindico));
        }
    }
}
