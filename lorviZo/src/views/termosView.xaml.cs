using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lorviZo.views
{
    /// <summary>
    /// Terms of use, opened with PushModalAsync from the sign-up page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class termosView : ContentPage
    {
        public termosView()
        {
            InitializeComponent();
        }

        private void BtnFechar_Clicked(object sender, EventArgs e)
        {
            // Closes the page, which was opened with PushModalAsync.
            Navigation.PopModalAsync();
        }
    }
}
