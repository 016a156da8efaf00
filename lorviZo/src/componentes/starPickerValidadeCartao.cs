/*
 * Internal subclass of starPickerNovaMercadoria with no added members of its own.
 */
using Xamarin.Forms;

namespace lorviZo.componentes
{
    class starPickerValidadeCartao : starPickerNovaMercadoria
    {
        public starPickerValidadeCartao()
        {
        }
    }
}
