/*
 * Provides a text entry that undoes any edit which does not parse as a float or has more digits
 * after the comma than NumeroCasasDecimais allows, putting the previous text back.
 */
using System;
using Xamarin.Forms;

namespace lorviZo.componentes
{
    public class starCheckEntry : Entry
    {
        private int _numeroCasasDecimais;

        public int NumeroCasasDecimais
        {
            get { return _numeroCasasDecimais; }
            set { _numeroCasasDecimais = value; }
        }

        /// <summary>
        /// Set while the handler is running, so the TextChanged raised by restoring the old text
        /// returns early instead of being checked again.
        /// </summary>
        bool IsEditing;
        public starCheckEntry()
        {
            this.Keyboard = Keyboard.Telephone;
            this.TextChanged += OnTextChanged;
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var text = e.NewTextValue;
            Entry entry = (Entry)sender;
            
            // Empty text is accepted, so the field can be cleared.
            if (IsEditing || string.IsNullOrEmpty(entry.Text))
            {
                return;
            }

            IsEditing = true;

            float number;
            if (!float.TryParse(text, out number))
            {
                entry.Text = e.OldTextValue;
            }

            string padrao = ",";

            // With zero decimal places, any comma undoes the edit.
            if (_numeroCasasDecimais == 0 && text.IndexOf(padrao) != -1)
            {
                entry.Text = e.OldTextValue;
            }
            else if (_numeroCasasDecimais > 0)
            {
                int posicaoPadrao = text.IndexOf(padrao);

                //Se o texto a partir da virgula tiver mais casas do que o campo permite, volta ao valor anterior.
                if (posicaoPadrao != -1 && text.Substring(posicaoPadrao).Length > _numeroCasasDecimais + 1)
                {
                    entry.Text = e.OldTextValue;
                }
            }

            IsEditing = false;
        }
    }
}
