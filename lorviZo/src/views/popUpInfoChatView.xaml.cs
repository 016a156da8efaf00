/*
 * Shows a compiled XAML page whose button handler closes it by popping the top modal page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class popUpInfoChatView : ContentPage
    {
        public popUpInfoChatView()
        {
            InitializeComponent();
        }

        void Button_Clicked(object sender, EventArgs e)
        {
            // Removes the topmost modal page, which is this page only when it was pushed modally.
            Navigation.PopModalAsync();
        }
    }
}
