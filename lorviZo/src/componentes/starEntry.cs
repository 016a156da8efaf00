/*
 * Applies an input mask to an Entry as the user types: mask character 9 accepts only a numeric
 * character, X accepts anything, and any other character is a literal inserted before the typed
 * one. The handler rewrites Text itself, so IsEditing swallows the nested TextChanged each rewrite
 * raises.
 */
using Xamarin.Forms;

namespace lorviZo.componentes
{
    public class starEntry : Entry
    {
        public string mascara
        {
            // A non-empty mask sets MaxLength to its length, keeping typed positions inside the
            // mask; an empty mask leaves MaxLength unchanged.
            set
            {
                _mascara = value;
                if (_mascara != string.Empty)
                    MaxLength = _mascara.Length;
            }
        }
        private string _mascara = string.Empty;


        public starEntry()
        {
            TextChanged += StarEntry_TextChanged;
        }

        /// <summary>
        /// Set before each programmatic Text change so the nested call resets it and returns.
        /// </summary>
        bool IsEditing;
        private void StarEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            if( _mascara != string.Empty )
            {
                //valida se foi tecla de backspace
                if (e.OldTextValue!= null && e.NewTextValue.Length < e.OldTextValue.Length)
                {
                    return;
                }


                if (IsEditing || string.IsNullOrEmpty(((Entry)sender).Text))
                {
                    IsEditing = false;
                    return;
                }

                IsEditing = true;

                // Mask character at the typed position, e.g. mask 99/99 with new text 123 gives /.
                string caracter = _mascara.Substring(e.NewTextValue.Length - 1, 1);

                string nextCaracter;
                if (_mascara.Length > e.NewTextValue.Length)
                    nextCaracter = _mascara.Substring(e.NewTextValue.Length, 1);
                else
                    nextCaracter = "9";

                float duvidosa;
                if (caracter == "9")
                {
                    //testa se valor é numerico
                    if (!float.TryParse(e.NewTextValue.Substring(e.NewTextValue.Length - 1), out duvidosa))
                    {
                        ((Entry)sender).Text = e.OldTextValue != null ? e.OldTextValue : "";
                        IsEditing = false;
                        return;
                    }
                }
                else if (caracter != "X")
                {

                    // Swaps the typed character for the literal, then re-adds it if the next slot
                    // takes digits: old 12, typed 3 gives 12/ then 12/3.
                    string novoValor = e.OldTextValue + caracter;
                    ((Entry)sender).Text = novoValor;
                    IsEditing = true;

                    //verifica se vai digitar apenas numeros
                    if (nextCaracter == "9" && float.TryParse(e.NewTextValue.Substring(e.NewTextValue.Length - 1), out duvidosa))
                    {
                        ((Entry)sender).Text = novoValor + e.NewTextValue.Substring(e.NewTextValue.Length - 1);
                    }

                    IsEditing = false;
                    return;

                }

                IsEditing = false;

            }
        }
          
    }


}
