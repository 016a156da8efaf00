/*
 * Prefixes any non-null bound value with the order label through the value's ToString, and turns
 * null into an empty string. ConvertBack throws.
 */
using System;
using Xamarin.Forms;
using classesAPP;
using System.Globalization;

namespace lorviZo.conversores
{
    class convertPedidoComprasAppNumeroPedido : IValueConverter
    {

        public Object Convert(Object value,
                          Type targetType,
                          Object parameter,
                          CultureInfo culture)
        {
            // The same text as the title of the order details page, for example "Pedido Nº 12".
            if (value == null)
                return string.Empty;

            // No number formatting is applied, so an int 12 gives "Pedido Nº 12" and a string
            // value is appended exactly as it is, spaces included.
            return "Pedido Nº " + value.ToString();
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
