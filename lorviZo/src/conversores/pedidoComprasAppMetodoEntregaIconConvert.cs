/*
 * Gives an image source for a delivery type code by matching the bound int against the enum
 * values. An unknown code or a non-int gives null, which leaves the image empty. ConvertBack
 * throws.
 */
using System;
using Xamarin.Forms;
using classesAPP;
using System.Globalization;

namespace lorviZo.conversores
{
    class pedidoComprasAppMetodoEntregaIconConvert : IValueConverter
    {

        public Object Convert(Object value,
                          Type targetType,
                          Object parameter,
                          CultureInfo culture)
        {
            // The same icons the order details page uses: the branch for pickup, the location pin
            // for home delivery.
            if (value is int)
            {
                // FromFile only names the file, so each image has to exist in the platform
                // resources under exactly this name.
                if ((int)value == (int)classPedidosComprasApp.enumTiposEntregas.Retirada)
                    return ImageSource.FromFile("filial.png");
                if ((int)value == (int)classPedidosComprasApp.enumTiposEntregas.Domicilio)
                    return ImageSource.FromFile("localizacao.png");
            }

            return null;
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
