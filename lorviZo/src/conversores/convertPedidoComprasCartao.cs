/*
 * Masks a card bound as classClientesCartoes so that only its trailing digits show. A null value,
 * a value of another type or an empty card number gives an empty string. ConvertBack throws.
 */
using System;
using Xamarin.Forms;
using classesAPP;
using System.Globalization;

namespace lorviZo.conversores
{
    class convertPedidoComprasCartao : IValueConverter
    {

        public Object Convert(Object value,
                          Type targetType,
                          Object parameter,
                          CultureInfo culture)
        {
            classClientesCartoes cartao = value as classClientesCartoes;

            if (cartao == null || string.IsNullOrEmpty(cartao.numeroCartao))
                return string.Empty;

            // Only the last 4 digits are shown, as on the payment page.
            string numero = cartao.numeroCartao.Replace(" ", string.Empty);

            // Spaces were removed first, so "1234 5678 9012 3456" becomes 16 characters and shows
            // as "XXXX XXXX XXXX 3456". A number of four or fewer characters is appended whole
            // after the fixed prefix.
            return "XXXX XXXX XXXX " + (numero.Length > 4 ? numero.Substring(numero.Length - 4) : numero);
        }

        public Object ConvertBack(Object value,
                              Type targetType,
                              Object parameter,
                              CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
