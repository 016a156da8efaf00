/*
 * A Xamarin.Forms view whose tap handler hides imgCPF and shows actCPF only when entryCPF holds
 * exactly fourteen characters.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lorviZo.componentes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class starCPF : ContentView
    {
        public starCPF()
        {
            InitializeComponent();
        }

        public void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        { 
            // Other lengths, or null or empty text, leave both unchanged; only the length is
            // checked, not the characters.
            if (!string.IsNullOrEmpty(entryCPF.Text) && entryCPF.Text.Length == 14)
            {
                imgCPF.IsVisible = false;
                actCPF.IsVisible = true;
            }
        }
    }
}
