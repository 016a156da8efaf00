/*
 * Maps an order item's numeric status code to the Portuguese label a Xamarin.Forms binding shows,
 * and gives an empty string for any value it cannot map.
 */
using System;
using Xamarin.Forms;
using classesAPP;
using System.Globalization;

namespace lorviZo.conversores
{
    class pedidoComprasAppmercadoriasStatusConvert : IValueConverter
    {

        /// <summary>
        /// Only a boxed int is mapped: null, a string or even a long holding the same number
        /// returns an empty string, and so does an int that matches none of the four cases below.
        /// </summary>
        public Object Convert(Object value,
                          Type targetType,
                          Object parameter,
                          CultureInfo culture)
        {
            // cd_status of an order item (classPedidosComprasAppMercadorias.enumStatusMercadorias).
            if (!(value is int))
                return string.Empty;

            switch ((classPedidosComprasAppMercadorias.enumStatusMercadorias)(int)value)
            {
                case classPedidosComprasAppMercadorias.enumStatusMercadorias.pendenteSeparacao:
                    return "Pendente de separação";
                case classPedidosComprasAppMercadorias.enumStatusMercadorias.separado:
                    return "Separado";
                case classPedidosComprasAppMercadorias.enumStatusMercadorias.aguardandoTrocaCliente:
                    return "Aguardando troca";
                case classPedidosComprasAppMercadorias.enumStatusMercadorias.desistenciaOuIndisponivel:
                    return "Desistência ou indisponível";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Bindings that use this converter must stay one-way, since any write back from the target
        /// reaches this throw.
        /// </summary>
        public Object ConvertBack(Object value,
                              Type targetType,
                              Object parameter,
                              CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
