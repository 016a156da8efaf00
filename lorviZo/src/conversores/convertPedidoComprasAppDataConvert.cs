/*
 * Identity converter: Convert returns its input unchanged, and ConvertBack throws
 * NotImplementedException, which leaves it usable only in one-way bindings.
 */
using System;
using Xamarin.Forms;
using classesAPP;
using System.Globalization;

namespace lorviZo.conversores
{
    class convertPedidoComprasAppDataConvert : IValueConverter
    {

        public Object Convert(Object value,
                          Type targetType,
                          Object parameter,
                          CultureInfo culture)
        {
            // Declared by the pages but not bound; the value passes through unchanged.
            return value;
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
