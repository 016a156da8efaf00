/*
 * Shows an order item's total in reais, with two decimals in pt-BR format. A null or non-item
 * value gives an empty string, and ConvertBack throws.
 */
using System;
using Xamarin.Forms;
using classesAPP;
using System.Globalization;

namespace lorviZo.conversores
{
    class pedidoComprasAppMercadoriasValorConvert : IValueConverter
    {

        public Object Convert(Object value,
                          Type targetType,
                          Object parameter,
                          CultureInfo culture)
        {
            classPedidosComprasAppMercadorias produto = value as classPedidosComprasAppMercadorias;

            if (produto == null)
                return string.Empty;

            // The item total; when the server sends none, quantity times unit price.
            decimal valorTotal = produto.valorTotal != 0 ? produto.valorTotal : produto.quantidade * produto.valor;

            // With valorTotal 0, quantidade 3 and valor 2.5 the total is 7.5, shown as "Valor: R$
            // 7,50". An item whose stored total really is zero is recomputed the same way.
            return "Valor: R$ " + valorTotal.ToString("N2", new CultureInfo("pt-BR").NumberFormat);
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
