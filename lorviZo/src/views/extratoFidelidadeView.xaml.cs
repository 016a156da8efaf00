/*
 * Shows the customer's loyalty statement. On construction it hides the list and total, shows a
 * loading indicator, reads the stored CPF through classConfig and asks classExtratoFidelidade for
 * that CPF's entries. The completion event hides the indicator and then either binds the list and
 * sums each entry's estrelas into the total label, or shows an alert. Cells get alternating
 * backgrounds as they appear, and Back swaps the main page for the main menu.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using classesAPP;

namespace lorviZo.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class extratoFidelidadeView : ContentPage
    {
        /// <summary>
        /// Flipped on every cell appearance, so only every second appearing cell is recolored.
        /// </summary>
        bool isRowEven = false;
        public extratoFidelidadeView()
        {
            InitializeComponent();
            iniciarListaExtratoFidelidade();
        }
        protected override bool OnBackButtonPressed()
        {
            Application.Current.MainPage = new menuPrincipal();
            // Returning true stops the default back navigation, since the main page was already
            // replaced.
            return true;
        }

        public void iniciarListaExtratoFidelidade()
        {
            actExtratoFidelidade.IsVisible = true;
            stackExtratoFidelidade.IsVisible = false;
            stackTotalHoras.IsVisible = false;

            classConfig objConfig = new classConfig();
            objConfig.obter();

            classExtratoFidelidade ObjExtratoFidelidade = new classExtratoFidelidade();
            // The handler is attached before the request, so a completion raised during the call
            // is still handled.
            ObjExtratoFidelidade.onClassExtratoFidelidadeCompleted += ObjExtratoFidelidade_onClassExtratoFidelidadeCompleted;
            ObjExtratoFidelidade.listarExtratoFidelidadePorCPF(objConfig.CPFcliente.ToString());
            
            objConfig = null;
        }
        private void ObjExtratoFidelidade_onClassExtratoFidelidadeCompleted(object sender, classExtratoFidelidade.classExtratoFidelidadeEventArgs e)
        {
            actExtratoFidelidade.IsVisible = false;

            
            if (!e.erro)
            {
                if (e.lstExtratoFidelidade.Count > 0)
                {
                 
                    listExtratoFidelidade.ItemsSource = e.lstExtratoFidelidade;

                    stackExtratoFidelidade.IsVisible = true;
                    stackTotalHoras.IsVisible = true;

                    //somar minhas estrelas
                    int somaHoras = 0;
                    foreach (classExtratoFidelidade Extratos in e.lstExtratoFidelidade)
                    {
                        // Null entries are skipped; for estrelas 3, null, 5 the total is 8.
                        if (Extratos != null)
                        {
                            somaHoras = somaHoras + Extratos.estrelas;
                        }
                    }

                    labelTotalHoras.Text = somaHoras.ToString();

                }
                else
                {
                    // On an empty list, the list and total stay hidden.
                    DisplayAlert("Quarito", "Não existem extrato de fidelidade para seu CPF", "OK");
                }
            }
            else
            {
                DisplayAlert("Quarito", e.messageError, "OK");
            }
        }

        #region "accoes/eventos"
        void MenuItem_Clicked(System.Object sender, System.EventArgs e)
        {

        }

        void MenuItem_Clicked_1(System.Object sender, System.EventArgs e)
        {

        }

        private void ViewCell_Appearing(object sender, EventArgs e)
        {

            var cell = (ViewCell)sender;
            // IsEnabled marks cells not yet colored, so a cell that appears again is not
            // recolored, though isRowEven still flips.
            if (cell.View.IsEnabled)
            {
                cell.View.IsEnabled = false;
                if (isRowEven)
                {
                    if (cell.View != null)
                        cell.View.BackgroundColor = Color.FromHex("#87B891");
                }
            }
            isRowEven = !isRowEven;            
        }
        #endregion
    }
}
