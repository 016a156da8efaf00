/*
 * Shows a cart line's total in reais as quantity times unit price, with two decimals in pt-BR
 * format. A null or non-cart value gives an empty string.
 */
using System;
using Xamarin.Forms;
using classesAPP;
using System.Globalization;

namespace lorviZo.conversores
{
    class pedidoComprasAppRevisaoValorConvert : IValueConverter
    {

        public Object Convert(Object value,
                          Type targetType,
                          Object parameter,
                          CultureInfo culture)
        {
            classCarrinhoCompras item = value as classCarrinhoCompras;

            // For example, quantidade 2 at valor 3.45 gives 6.9, shown as "R$ 6,90".
            if (item == null)
                return string.Empty;

            // The line total, computed as the page computes the purchase total.
            return "R$ " + (item.quantidade * item.valor).ToString("N2", new CultureInfo("pt-BR").NumberFormat);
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
