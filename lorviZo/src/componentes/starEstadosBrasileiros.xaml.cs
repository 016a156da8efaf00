/*
 * Wraps the XAML picker pickerEstados, filled in the constructor with 27 two-letter codes in
 * alphabetical order, and exposes the current choice as the string property estado. Reading and
 * writing estado go straight to the picker's SelectedItem, so the property only works after
 * InitializeComponent has created the picker.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lorviZo.componentes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class starEstadosBrasileiros : ContentView
    {
        public string estado
        {
            // With no selection SelectedItem is null, so this ToString call throws.
            get { return pickerEstados.SelectedItem.ToString(); }
            set { pickerEstados.SelectedItem = value; }
        }

        List<string> _estados = new List<string>();

        public starEstadosBrasileiros()
        {
            InitializeComponent();
            _estados.Add("AC");
            _estados.Add("AL");
            _estados.Add("AM");
            _estados.Add("AP");
            _estados.Add("BA");
            _estados.Add("CE");
            _estados.Add("DF");
            _estados.Add("ES");
            _estados.Add("GO");
            _estados.Add("MA");
            _estados.Add("MG");
            _estados.Add("MS");
            _estados.Add("MT");
            _estados.Add("PA");
            _estados.Add("PB");
            _estados.Add("PE");
            _estados.Add("PI");
            _estados.Add("PR");
            _estados.Add("RJ");
            _estados.Add("RN");
            _estados.Add("RO");
            _estados.Add("RR");
            _estados.Add("RS");
            _estados.Add("SC");
            _estados.Add("SE");
            _estados.Add("SP");
            _estados.Add("TO");
            // The list is complete before it is assigned, so the picker shows all 27 codes.
            pickerEstados.ItemsSource = _estados;
            // Index 1 preselects AL, the second code, not AC.
            pickerEstados.SelectedIndex = 1;
        }
    }
}
