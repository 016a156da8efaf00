/*
 * Builds a discount badge such as "25% OFF" from a product bound as a whole, comparing its loyalty
 * price with its normal price.
 */
using System;
using Xamarin.Forms;
using classesAPP;
using System.Globalization;

namespace lorviZo.conversores
{
    class percentagemConvert : IValueConverter
    {

        public Object Convert(Object value,
                          Type targetType,
                          Object parameter,
                          CultureInfo culture)
        {
            // Any value that is not a classMercadorias becomes null here and ends as an empty
            // string.
            classMercadorias mercadoria = value as classMercadorias;

            // Without a loyalty price below the normal price there is no discount to show.
            if (mercadoria == null || mercadoria.precoNormal <= 0 || mercadoria.precoFidelidade <= 0 || mercadoria.precoFidelidade >= mercadoria.precoNormal)
                return string.Empty;

            // For example 10,00 for 7,50 gives "25% OFF".
            decimal percentual = Math.Round((mercadoria.precoNormal - mercadoria.precoFidelidade) / mercadoria.precoNormal * 100, 0);

            // The culture argument is ignored in favour of pt-BR, and a small discount can read as
            // zero: 10,00 against 9,99 is 0,1 percent, which rounds to "0% OFF".
            return percentual.ToString("N0", new CultureInfo("pt-BR").NumberFormat) + "% OFF";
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
