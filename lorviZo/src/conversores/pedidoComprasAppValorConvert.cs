/*
 * Formats a bound decimal as an amount in reais with two decimals in pt-BR, so 1234.5 becomes "R$
 * 1.234,50". ConvertBack throws.
 */
using System;
using Xamarin.Forms;
using classesAPP;
using System.Globalization;

namespace lorviZo.conversores
{
    class pedidoComprasAppValorConvert : IValueConverter
    {

        public Object Convert(Object value,
                          Type targetType,
                          Object parameter,
                          CultureInfo culture)
        {
            // For example 1234.5 is shown as "R$ 1.234,50".
            if (value is decimal)
                return "R$ " + ((decimal)value).ToString("N2", new CultureInfo("pt-BR").NumberFormat);

            // Only a boxed decimal is formatted. A double, an int or null gives an empty string
            // here, where conversorDecimal would pass it through.
            return string.Empty;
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
