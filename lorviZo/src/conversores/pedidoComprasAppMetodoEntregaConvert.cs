/*
 * Turns a delivery type code into its display text by comparing the bound int against the enum's
 * values. Any other value, including a non-int, gives an empty string.
 */
using System;
using Xamarin.Forms;
using classesAPP;
using System.Globalization;

namespace lorviZo.conversores
{
    class pedidoComprasAppMetodoEntregaConvert : IValueConverter
    {

        public Object Convert(Object value,
                          Type targetType,
                          Object parameter,
                          CultureInfo culture)
        {
            // cd_tipoEntrega: 1 = Retirada, 2 = Domicilio (classPedidosComprasApp.enumTiposEntregas).
            if (value is int)
            {
                // The enum is cast to int because the bound value is tested as a boxed int. A
                // value bound as the enum type itself fails the int test and shows nothing.
                if ((int)value == (int)classPedidosComprasApp.enumTiposEntregas.Retirada)
                    return "Retirada na filial";
                if ((int)value == (int)classPedidosComprasApp.enumTiposEntregas.Domicilio)
                    return "Entrega em domicílio";
            }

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
