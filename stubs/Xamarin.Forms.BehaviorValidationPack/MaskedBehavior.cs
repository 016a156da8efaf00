// Stand-in for Xamarin.Forms.BehaviorValidationPack (not served here): MaskedBehavior formats an
// Entry's text by a mask as it is typed. Each X in the mask is a slot for one typed character; any
// other character of the mask is a literal, written in when the character after it is typed.
// Characters beyond the last slot are dropped. With "XXX.XXX.XXX-XX", typing 12345678901 gives
// "123.456.789-01"; typing 1234 gives "123.4".
using System.Linq;
using System.Text;
using Xamarin.Forms;

namespace Xamarin.Forms.BehaviorValidationPack
{
    public class MaskedBehavior : Behavior<Entry>
    {
        public static readonly BindableProperty MaskProperty =
            BindableProperty.Create(nameof(Mask), typeof(string), typeof(MaskedBehavior), default(string));

        public string Mask
        {
            get { return (string)GetValue(MaskProperty); }
            set { SetValue(MaskProperty, value); }
        }

        private const char Vaga = 'X';

        protected override void OnAttachedTo(Entry entry)
        {
            base.OnAttachedTo(entry);
            entry.TextChanged += Entry_TextChanged;
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= Entry_TextChanged;
            base.OnDetachingFrom(entry);
        }

        private void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = (Entry)sender;
            var formatado = Formatar(Mask, e.NewTextValue);
            // Setting the formatted text raises TextChanged again, which then finds nothing to change.
            if (formatado != e.NewTextValue)
                entry.Text = formatado;
        }

        /// <summary>
        /// The text laid into the mask: the mask's literals are taken out of the typed text, and the
        /// characters left fill the slots in order.
        /// </summary>
        public static string Formatar(string mascara, string texto)
        {
            if (string.IsNullOrEmpty(mascara) || string.IsNullOrEmpty(texto))
                return texto;

            var literais = mascara.Where(c => c != Vaga).Distinct().ToArray();
            var digitados = texto.Where(c => !literais.Contains(c)).ToArray();

            var resultado = new StringBuilder();
            var proximo = 0;
            foreach (var c in mascara)
            {
                if (proximo >= digitados.Length)
                    break;
                if (c == Vaga)
                    resultado.Append(digitados[proximo++]);
                else
                    resultado.Append(c);
            }
            return resultado.ToString();
        }
    }
}
