/*
 * Turns a bound classPedidosComprasAppMercadorias into the string "true" or "false" for a
 * Xamarin.Forms binding, depending on whether its cd_status equals aguardandoTrocaCliente.
 */
using System;
using Xamarin.Forms;
using classesAPP;
using System.Globalization;

namespace lorviZo.conversores
{
    class pedidoComprasAppMercadoriasTrocamercadorias : IValueConverter
    {

        public Object Convert(Object value,
                          Type targetType,
                          Object parameter,
                          CultureInfo culture)
        {
            // A null value casts to null, but a value of any other type throws
            // InvalidCastException.
            classPedidosComprasAppMercadorias produto = (classPedidosComprasAppMercadorias)value;

            if (produto != null)
            {
                if (produto.cd_status == (int)classPedidosComprasAppMercadorias.enumStatusMercadorias.aguardandoTrocaCliente)
                    return "true";
                else
                    return "false";
            }
            else
            {
                // Null input yields an empty string, not "false".
                return string.Empty;
            }
        }

        public Object ConvertBack(Object value,
                              Type targetType,
                              Object parameter,
                              CultureInfo culture)
        {
            // The binding can only run one way, from source to view.
            throw new NotSupportedException();
        }
    }
}
