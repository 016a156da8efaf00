/*
 * Gives the status text of a bound order. A non-blank descricaoStatus is returned trimmed.
 * Otherwise cd_status is cast to enumStatusPedido and mapped to a fixed Portuguese phrase. A null
 * or non-order value gives an empty string, and so does a code the switch does not list.
 * ConvertBack throws.
 */
using System;
using Xamarin.Forms;
using classesAPP;
using System.Globalization;

namespace lorviZo.conversores
{
    class pedidoComprasAppStatusConvert : IValueConverter
    {

        public Object Convert(Object value,
                          Type targetType,
                          Object parameter,
                          CultureInfo culture)
        {
            classPedidosComprasApp pedido = value as classPedidosComprasApp;

            // A non-order value also ends here, because the as cast yields null.
            if (pedido == null)
                return string.Empty;

            // The description sent by the server wins; without one, the text of cd_status.
            if (!string.IsNullOrWhiteSpace(pedido.descricaoStatus))
                return pedido.descricaoStatus.Trim();

            // A descricaoStatus of only spaces counts as missing, so the switch runs. The cast
            // does no range check, so an int with no matching enum member is still accepted and
            // falls to default.
            switch ((classPedidosComprasApp.enumStatusPedido)pedido.cd_status)
            {
                case classPedidosComprasApp.enumStatusPedido.PendenteSeparacao:
                    return "Pendente de separação";
                case classPedidosComprasApp.enumStatusPedido.EmSeparacao:
                    return "Em separação";
                case classPedidosComprasApp.enumStatusPedido.pendenteEntrega:
                    return "Pendente de entrega";
                case classPedidosComprasApp.enumStatusPedido.aguardandoTrocaCliente:
                    return "Aguardando troca do cliente";
                case classPedidosComprasApp.enumStatusPedido.Cancelado:
                    return "Cancelado";
                case classPedidosComprasApp.enumStatusPedido.aguardandoPagamento:
                    return "Aguardando pagamento";
                case classPedidosComprasApp.enumStatusPedido.Finalizado:
                    return "Finalizado";
                default:
                    // An unlisted code shows a blank status rather than raising an error.
                    return string.Empty;
            }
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
