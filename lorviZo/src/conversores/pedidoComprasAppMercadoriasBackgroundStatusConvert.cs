/*
 * Maps an order item's status code to a background colour from the lstColors list of a
 * classPedidosComprasAppMercadorias built fresh on each call. Codes that do not fall inside the
 * list turn transparent.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using classesAPP;
using System.Globalization;

namespace lorviZo.conversores
{
    class pedidoComprasAppMercadoriasBackgroundStatusConvert : IValueConverter
    {

        public Object Convert(Object value,
                          Type targetType,
                          Object parameter,
                          CultureInfo culture)
        {
            // cd_status 1..4 picks its colour from lstColors; any other value is transparent.
            List<Color> lstColors = new classPedidosComprasAppMercadorias().lstColors;

            // The codes are 1-based, so code 2 takes lstColors[1]. Zero, negatives, codes above
            // Count and values that are not a boxed int all skip this branch.
            if (value is int && (int)value >= 1 && (int)value <= lstColors.Count)
                return lstColors[(int)value - 1];

            return Color.Transparent;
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
