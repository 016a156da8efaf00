/*
 * Builds the quantity label of a cart line in pt-BR number format. The line's UC code chooses
 * between a whole-unit display (N0 rounds, so 2.6 shows as 3) and a three-decimal kilogram
 * display. A null or non-cart value gives an empty string.
 */
using System;
using Xamarin.Forms;
using classesAPP;
using System.Globalization;

namespace lorviZo.conversores
{
    class pedidoComprasAppRevisaoQuantidadeConvert : IValueConverter
    {

        public Object Convert(Object value,
                          Type targetType,
                          Object parameter,
                          CultureInfo culture)
        {
            classCarrinhoCompras item = value as classCarrinhoCompras;

            if (item == null)
                return string.Empty;

            // "un" and "ub" are whole units, for example "Qtd: 2 (Unidade)"; any other unit is
            // weighed, for example "Qtd: 1,500 (Kg)".
            if (item.UC != null && (item.UC.Trim().ToLower() == "un" || item.UC.Trim().ToLower() == "ub"))
                return string.Format("Qtd: {0} ({1})", item.quantidade.ToString("N0", new CultureInfo("pt-BR").NumberFormat), "Unidade");

            // This line catches every UC other than "un" or "ub" once trimmed and lower-cased, a
            // null UC included. So " Ub " shows units, while any other code shows Kg, with 1.5
            // shown as "1,500".
            return string.Format("Qtd: {0} ({1})", item.quantidade.ToString("N3", new CultureInfo("pt-BR").NumberFormat), "Kg");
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
