/*
 * Shows one shopping-list record as a row: its description, unit price, quantity with a unit
 * picker, the computed line total and a bought checkbox, with edit, delete and expand actions. The
 * constructor fills the picker, the checkbox and the fields, and only then subscribes the picker
 * handler. Because of that, the selections made while filling neither clear the quantity nor swap
 * its handler. As the user types, the price and quantity entries are rewritten into fixed-decimal
 * pt-BR text, and the total is recomputed on every change. Edits are written into the shared
 * record and reported to the parent through three events. The parent then hands control back
 * through permitirClique and cancelarDelete.
 */
using classesAPP;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace lorviZo.componentes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class listaMercadorasOtimizadaItens : ContentView
    {
        
        /// <summary>
        /// Raised by Button_Clicked after the delete spinner is shown. It is invoked without a null
        /// check, so a subscriber must exist before the user can tap.
        /// </summary>
        public event EventHandler<classListaMercadorias> onClassListaMercadoriasCompleted;
        /// <summary>
        /// Raised after a checkbox tap, with comprado already flipped on the record. The checkbox
        /// stays hidden behind a spinner until permitirClique is set to true.
        /// </summary>
        public event EventHandler<classListaMercadorias> onClassListaMercadoriasSetarCompradoCompleted;
        /// <summary>
        /// Raised when a description, quantity or price edit changes the record. It is also raised
        /// with UpdateValido false and a message when the description is left blank.
        /// </summary>
        public event EventHandler<listaMercadorasOtimizadaItensUpdate> OnClassListaMercadoriasUpdateCompleted;
        

        /// <summary>
        /// The record this row shows and mutates in place; every event hands out this same
        /// instance.
        /// </summary>
        private classListaMercadorias _objListaMercadoria;
        /// <summary>
        /// Mirrors comprado and decides which way the next tap toggles it.
        /// </summary>
        public bool imgCheck { get;set; }

        //Evita loop quando digitar . ou , na string de quantidade.
        private bool edtQuantidadeEvitaLoop = false;

        /// <summary>
        /// Product of price and quantity from the last calculaValorTotal call, or 0 when either
        /// field is empty.
        /// </summary>
        public double valorTotalitem { get; set; }
        /// <summary>
        /// While false, checkbox taps and delete clicks are ignored; it is set through
        /// permitirClique.
        /// </summary>
        public bool _permitirClique;
        /// <summary>
        /// iniciarPicker selects index 0 before preencheItem may select "KG". The picker handler is
        /// attached last, so neither selection clears the prefilled quantity.
        /// </summary>
        public listaMercadorasOtimizadaItens(classListaMercadorias objListaMercadoria) {

            InitializeComponent();
            _objListaMercadoria = objListaMercadoria;
            iniciarPicker();
            iniciaImagemBox();
            preencheItem();
            starPickerUC.SelectedIndexChanged += StarPickerUC_SelectedIndexChanged;
            _permitirClique = true;


        }
        /// <summary>
        /// Does nothing when the record is null. Otherwise it chooses the quantity handler by unit,
        /// locks the fields for records with a nonzero cd_mercadoria and computes the first total.
        /// </summary>
        private void preencheItem() {

            if (_objListaMercadoria != null) {

                edtValoritem.MaxLength = 6;
                edtdescricao.Text = _objListaMercadoria.descricao.Trim();
                lblDexcricao.Text = _objListaMercadoria.descricao.Trim();

                if (_objListaMercadoria.comprado) {

                    lblDexcricao.Opacity = 0.5;
                    imgAbrirFechar.Opacity = 0.5;
                    imgCheckBox.Opacity = 0.5;
                    btnDeletar.Opacity = 0.5;
                }

                // For example, valor 1234.5 formats as "1.234,50", and removing the group dot
                // gives "1234,50". That matches the digit form the price handler produces.
                edtValoritem.Text = _objListaMercadoria.valor.ToString("N2", new CultureInfo("pt-BR").NumberFormat);
                edtValoritem.Text = edtValoritem.Text.Replace(".", "");

                // A zero price would show "0,00", so the field is left empty instead.
                if (edtValoritem.Text == 0.ToString("N2", new CultureInfo("pt-BR").NumberFormat)) {

                    edtValoritem.Text = null;
                }



                // With no unit stored, the picker stays on "Unidade" from iniciarPicker and the
                // whole-number handler is used.
                if (_objListaMercadoria.UC != null) {

                    if (_objListaMercadoria.UC == "KG") {
                        // For example, quantidade 1.5 shows as "1,5000". The KG handler is
                        // attached only after this, so the four-decimal text is not rewritten now.
                        edtQuantidade.Text = _objListaMercadoria.quantidade.ToString("N4", new CultureInfo("pt-BR").NumberFormat);
                        edtQuantidade.Text = edtQuantidade.Text.Replace(".", "");

                        if (edtQuantidade.Text == 0.ToString("N4", new CultureInfo("pt-BR").NumberFormat)) {

                            edtQuantidade.Text = null;
                        }


                        starPickerUC.SelectedItem = "KG";


                        // Removing a handler that was never attached is a no-op, so exactly one
                        // quantity handler ends up subscribed.
                        edtQuantidade.TextChanged += EdtQuantidade_TextChanged1;
                        edtQuantidade.TextChanged -= EdtQuantidade_TextChanged;
                        edtQuantidade.MaxLength = 6;
                    }
                    // "UB" is treated the same as "UN" and shown as "Unidade".
                    if (_objListaMercadoria.UC == "UN" || _objListaMercadoria.UC == "UB") {
                        edtQuantidade.Text = _objListaMercadoria.quantidade.ToString("N0", new CultureInfo("pt-BR").NumberFormat);
                        edtQuantidade.Text = edtQuantidade.Text.Replace(".", "");

                        if (edtQuantidade.Text == 0.ToString("N0", new CultureInfo("pt-BR").NumberFormat)) {

                            edtQuantidade.Text = null;
                        }
                        starPickerUC.SelectedItem = "Unidade";
                        edtQuantidade.MaxLength = 4;
                        edtQuantidade.TextChanged += EdtQuantidade_TextChanged;
                        edtQuantidade.TextChanged -= EdtQuantidade_TextChanged1;
                    }
                
                }
                else {
                    edtQuantidade.MaxLength = 4;
                    edtQuantidade.TextChanged += EdtQuantidade_TextChanged;
                }

                // When cd_mercadoria is nonzero, description, price and unit are disabled and
                // dimmed, leaving only quantity editable. An empty price is shown as "0,00" here.
                if (_objListaMercadoria.cd_mercadoria != 0) {

                    edtdescricao.IsEnabled = false;
                    edtdescricao.Opacity = 0.5;

                    if (edtValoritem.Text == null) {
                        edtValoritem.Text = 0.ToString("N2", new CultureInfo("pt-BR").NumberFormat);
                    }
                    edtValoritem.IsEnabled = false;
                    edtValoritem.Opacity = 0.5;

                    starPickerUC.IsEnabled = false;
                    starPickerUC.Opacity = 0.5;
                
                }

                //Faz com que o valor sempre seja com dois decimais.................................
                edtValoritem.TextChanged += EdtValoritem_TextChanged;


                starPickerUC.Unfocused += StarPickerUC_Unfocused;
                // The price handler is attached only after the price text is set, so the prefilled
                // value is not reformatted. The total here uses the text exactly as filled in.
                calculaValorTotal(edtValoritem.Text, edtQuantidade.Text);

            }
        
        }

        private void StarPickerUC_Unfocused(object sender, FocusEventArgs e) {


        }

        /// <summary>
        /// Dots become commas and both strings are parsed as pt-BR, so either separator reads as
        /// the decimal mark. For example, price "4,00" and quantity "1,500" give 1.5 × 4 = 6, shown
        /// as "6,00". If either string is empty, the label shows "---" and the total is 0.
        /// Non-numeric text makes double.Parse throw.
        /// </summary>
        private void calculaValorTotal(string _edtValoritem, string _edtQuantidade) {

            if (!string.IsNullOrEmpty(_edtValoritem) && !string.IsNullOrEmpty(_edtQuantidade)) {

                string _str_edtValoritem = _edtValoritem.Replace(".", ",");
                string _str_edtQuantidade = _edtQuantidade.Replace(".", ",");

                double v;
                double vq;

                vq = double.Parse(_str_edtQuantidade, new CultureInfo("pt-BR").NumberFormat);


                v = double.Parse(_str_edtValoritem, new CultureInfo("pt-BR").NumberFormat);

                valorTotalitem = v * vq;

                lblValorTotal.Text = valorTotalitem.ToString("N2", new CultureInfo("pt-BR").NumberFormat);

            }
            else {
                lblValorTotal.Text = "---";
                valorTotalitem = 0;
            
            }
            
        }

        /// <summary>
        /// KG handler: every digit typed shifts into a number with three fixed decimals. Typing 1,
        /// 2, 5 gives "125", padded to "0000000125", split as "0000000,125", which is 0.125 and is
        /// shown as "0,125".
        /// </summary>
        private void EdtQuantidade_TextChanged1(object sender, TextChangedEventArgs e) {

            if (string.IsNullOrEmpty(e.NewTextValue)) {
                calculaValorTotal(null, null);

                return;

            }


            // The padding guarantees at least four characters, so both substrings stay in range.
            // Longer input is split without padding.
            string _value = e.NewTextValue.Replace(",", "").PadLeft(10, '0');
            _value = _value.Substring(0, _value.Length - 3) + "," + _value.Substring(_value.Length - 3, 3);
            decimal val = Convert.ToDecimal(_value, new CultureInfo("pt-BR").NumberFormat);

            // All-zero input, such as a single "0", clears the field instead of showing "0,000".
            if (val == 0) {
                edtQuantidade.Text = null;

                calculaValorTotal(null, null);
                return;
            }

            // Setting Text raises this handler again. The reformatted string parses back to the
            // same value, so the text settles. For example, "0,1250" becomes "1,250".
            edtQuantidade.Text = val.ToString().Replace(".", ",");
            calculaValorTotal(edtValoritem.Text, edtQuantidade.Text);

        }

        /// <summary>
        /// Unit handler: a trailing "." or "," is undone by restoring the previous text. Any other
        /// change just recomputes the total from the new text.
        /// </summary>
        private void EdtQuantidade_TextChanged(object sender, TextChangedEventArgs e)
        {


            if (string.IsNullOrEmpty(((starEntryNumeric)sender).Text)) {

                calculaValorTotal(null, null);
                edtQuantidadeEvitaLoop = false;

                return;
            }

            if (((starEntryNumeric)sender).Text.Length > 0) {

                // Last character of the new text, which is the one just typed when the user
                // appends.
                string indiceAtual = e.NewTextValue.Substring(e.NewTextValue.Length - 1);
                string textoAnterior = ((starEntryNumeric)sender).Text;


                if (!edtQuantidadeEvitaLoop) {
                    //Evita conversão errada...

                    if (indiceAtual == "." || indiceAtual == ",") {

                        // Restoring the old text raises TextChanged again; the flag set first makes
                        // that second call only reset the flag instead of re-checking the restored
                        // text.
                        edtQuantidadeEvitaLoop = true;
                        edtQuantidade.Text = e.OldTextValue;
                        calculaValorTotal(edtValoritem.Text, e.OldTextValue);

                        return;
                    }

                    calculaValorTotal(edtValoritem.Text, e.NewTextValue);




                }
                else {

                    edtQuantidadeEvitaLoop = false;

                }

            }
        }

        /// <summary>
        /// Sets imgCheck and the checkbox image from comprado; it reads the record without a null
        /// check.
        /// </summary>
        private void iniciaImagemBox() {

            if (_objListaMercadoria.comprado == false) {
                imgCheck = false;
                imgCheckBox.Source = "box.png";
            }
            else {
                imgCheck = true;
                imgCheckBox.Source = "boxCheck.png";
            }


        }
        /// <summary>
        /// "Unidade" sits at index 0 and is the default. No selection handler is attached yet, so
        /// selecting it has no side effects.
        /// </summary>
        private void iniciarPicker() {

            List<string> lstUC = new List<string>();
            lstUC.Add("Unidade");
            lstUC.Add("KG");

            starPickerUC.ItemsSource = lstUC;
            starPickerUC.SelectedIndex = 0;
            lstUC = null;

        }
        /// <summary>
        /// Flips comprado and hides the checkbox behind the spinner before notifying the parent.
        /// The image source is not changed here; the checkbox is shown again only through
        /// permitirClique.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {

            if (_permitirClique == false) {

                return;
            }

            if (imgCheck == true) {

                imgCheck = false;
                imgCheckBox.IsVisible = false;
                actComprado.IsVisible = true;
                _objListaMercadoria.comprado = false;
                onClassListaMercadoriasSetarCompradoCompleted.Invoke(this, _objListaMercadoria);

            }
            else {

                imgCheck = true;
                imgCheckBox.IsVisible = false;
                actComprado.IsVisible = true;
                _objListaMercadoria.comprado = true;
                onClassListaMercadoriasSetarCompradoCompleted.Invoke(this, _objListaMercadoria);

            }


        }

        /// <summary>
        /// Text is cleared while the old handler is still attached, so that handler resets the
        /// total. Both handlers are then detached and one is attached for the new unit.
        /// </summary>
        private void StarPickerUC_SelectedIndexChanged(object sender, EventArgs e) {

            edtQuantidade.Text = null;
            edtQuantidade.TextChanged -= EdtQuantidade_TextChanged1;
            edtQuantidade.TextChanged -= EdtQuantidade_TextChanged;

            if (starPickerUC.SelectedItem.ToString().Trim() == "Unidade") {
                edtQuantidade.TextChanged += EdtQuantidade_TextChanged;
                edtQuantidade.MaxLength = 4;
            }
            else {

                edtQuantidade.TextChanged += EdtQuantidade_TextChanged1;
                // Seven characters fit a three-decimal value such as "123,456".
                edtQuantidade.MaxLength = 7;
            }
        }

        /// <summary>
        /// Swaps the delete button for its spinner and notifies the parent. Reading cancelarDelete
        /// swaps them back.
        /// </summary>
        private void Button_Clicked(object sender, EventArgs e)
        {

            if (_permitirClique == false) {

                return;
            }

            actDeletar.IsVisible = true;
            btnDeletar.IsVisible = false;

            onClassListaMercadoriasCompleted.Invoke(this, _objListaMercadoria);

        }

        /// <summary>
        /// Blank or whitespace input is rejected through the update event and the stored
        /// description is restored. Input that differs from the stored description after trimming
        /// is saved and reported.
        /// </summary>
        private void Edtdescricao_Completed(object sender, EventArgs e)
        {

            starEntryColor objEntry = (starEntryColor)sender;

            if (string.IsNullOrEmpty(objEntry.Text.Trim())) {

                OnClassListaMercadoriasUpdateCompleted.Invoke(this, new listaMercadorasOtimizadaItensUpdate(_objListaMercadoria, false, "Digite uma descrição"));
                objEntry.Text = _objListaMercadoria.descricao.Trim();
                lblDexcricao.Text = _objListaMercadoria.descricao.Trim();
                return;
            }
            string _text = objEntry.Text.Trim();

            if (_text.Trim() != _objListaMercadoria.descricao.Trim()) {

                _objListaMercadoria.descricao = _text.Trim();
                OnClassListaMercadoriasUpdateCompleted.Invoke(this, new listaMercadorasOtimizadaItensUpdate(_objListaMercadoria, true, null));
            }


        }

        /// <summary>
        /// An empty field counts as "0". The text is compared with quantidade.ToString(), and only
        /// on a difference is it parsed as pt-BR and saved. On save, UC is set from the picker, so
        /// a stored "UB" becomes "UN".
        /// </summary>
        private void EdtQuantidade_Completed(object sender, EventArgs e)
        {

            starEntryNumeric objEntry = (starEntryNumeric)sender;

            string _text;
            if (String.IsNullOrEmpty(objEntry.Text)){
                _text = 0.ToString();
            }
            else{
                _text = objEntry.Text.Trim();
            }

            if (_text.Trim() != _objListaMercadoria.quantidade.ToString().Trim()) {

                _objListaMercadoria.quantidade = decimal.Parse(_text.Trim(), new CultureInfo("pt-BR").NumberFormat);


                if (starPickerUC.SelectedItem.ToString().ToLower() == "unidade") {

                    _objListaMercadoria.UC = "UN";

                }
                else {
                    _objListaMercadoria.UC = "KG";
                }


                OnClassListaMercadoriasUpdateCompleted.Invoke(this, new listaMercadorasOtimizadaItensUpdate(_objListaMercadoria, true, null));
            }

        }


        /// <summary>
        /// Compares decimals, not strings, so "12,5" equals a stored 12.50 and no event is raised.
        /// An empty field saves 0.
        /// </summary>
        private void EdtValoritem_Completed(object sender, EventArgs e)
        {

            starEntryNumeric objEntry = (starEntryNumeric)sender;

            decimal _dec;
            if (string.IsNullOrEmpty(objEntry.Text)) {
                 _dec = decimal.Parse("0", new CultureInfo("pt-BR").NumberFormat);
            }
            else {

                _dec= decimal.Parse(objEntry.Text.Trim(), new CultureInfo("pt-BR").NumberFormat);

            }

            if (_dec != _objListaMercadoria.valor) {

                _objListaMercadoria.valor = _dec;
                OnClassListaMercadoriasUpdateCompleted.Invoke(this, new listaMercadorasOtimizadaItensUpdate(_objListaMercadoria, true, null));


            }
        }

        /// <summary>
        /// Toggles the details panel and switches the arrow image to match.
        /// </summary>
        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {

            if (stckDetalhes.IsVisible == false) {

                stckDetalhes.IsVisible = true;
                imgAbrirFechar.Source = "arrowTop.png";



            }
            else {

                imgAbrirFechar.Source = "arrowDown.png";
                stckDetalhes.IsVisible = false;

            }
        }

        /// <summary>
        /// Keeps the header label in step with the description while the user types.
        /// </summary>
        private void Edtdescricao_TextChanged(object sender, TextChangedEventArgs e)
        {

            lblDexcricao.Text = edtdescricao.Text.Trim();
        }

        /// <summary>
        /// Price handler with two fixed decimals. Typing 1, 2, 5 gives "0000000125", split as
        /// "00000001,25", which is 1.25. Typing a 0 after that turns "1,250" into 12.50, shown as
        /// "12,50".
        /// </summary>
        private void EdtValoritem_TextChanged(object sender, TextChangedEventArgs e)
        {


            if (string.IsNullOrEmpty(e.NewTextValue)) {
                calculaValorTotal(null, null);

                return;

            }


            string _value = e.NewTextValue.Replace(",", "").PadLeft(10, '0');
            _value = _value.Substring(0, _value.Length - 2) + "," + _value.Substring(_value.Length - 2, 2);
            decimal val = Convert.ToDecimal(_value, new CultureInfo("pt-BR").NumberFormat);

            // All-zero input clears the field instead of showing "0,00".
            if (val == 0) {
                edtValoritem.Text = null;

                calculaValorTotal(null, null);
                return;
            }

            edtValoritem.Text = val.ToString().Replace(".", ",");

            calculaValorTotal(edtValoritem.Text, edtQuantidade.Text);
            
        }

        /// <summary>
        /// Applies the same rejection and save rules as Edtdescricao_Completed, but runs when the
        /// entry loses focus.
        /// </summary>
        private void Edtdescricao_Unfocused(object sender, FocusEventArgs e)
        {


            starEntryColor objEntry = (starEntryColor)sender;

            if (string.IsNullOrEmpty(objEntry.Text.Trim())) {

                OnClassListaMercadoriasUpdateCompleted.Invoke(this, new listaMercadorasOtimizadaItensUpdate(_objListaMercadoria, false, "Digite uma descrição"));
                objEntry.Text = _objListaMercadoria.descricao.Trim();
                lblDexcricao.Text = _objListaMercadoria.descricao.Trim();
                return;
            }
            string _text = objEntry.Text.Trim();

            if (_text.Trim() != _objListaMercadoria.descricao.Trim()) {

                _objListaMercadoria.descricao = _text.Trim();
                OnClassListaMercadoriasUpdateCompleted.Invoke(this, new listaMercadorasOtimizadaItensUpdate(_objListaMercadoria, true, null));
            }
        }

        private void EdtQuantidade_Completed(object sender, FocusEventArgs e)
        {

        }

        private void EdtValoritem_Completed(object sender, FocusEventArgs e)
        {

        }

        /// <summary>
        /// Payload of the update event: the mutated record, whether the edit was accepted, and the
        /// message shown when it was rejected.
        /// </summary>
        public class listaMercadorasOtimizadaItensUpdate : EventArgs {
            public classListaMercadorias objListaMercadoria { get; set; }
            public Boolean UpdateValido { get; set; }
            public string messageError { get; set; }

            public listaMercadorasOtimizadaItensUpdate(classListaMercadorias _objListaMercadoria, Boolean _UpdateValido, string _messageError) {

                this.objListaMercadoria = _objListaMercadoria;
                this.UpdateValido = _UpdateValido;
                this.messageError = _messageError;
            
            }
        
        }

        /// <summary>
        /// Reading this property is what restores the delete button and hides its spinner. It
        /// returns true every time.
        /// </summary>
        public bool cancelarDelete {

            get {


                actDeletar.IsVisible = false;
                btnDeletar.IsVisible = true;
                return true;


            }
        
        }

        /// <summary>
        /// Setter only. True re-enables taps and brings the checkbox back from the spinner; false
        /// just blocks taps and leaves the visuals unchanged.
        /// </summary>
        public bool permitirClique {

            set {

                _permitirClique = value;

                if (value) {


                    imgCheckBox.IsVisible = true;
                    actComprado.IsVisible = false;
                    imgCheckBox.IsVisible = true;
                    actComprado.IsVisible = false;

                }

            }
        
        }
    }
}
