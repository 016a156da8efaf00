using System;
using Xamarin.Forms;
using classesAPP;
using System.Globalization;

namespace lorviZo.conversores
{
    class conversorDecimal : IValueConverter
    {

        public Object Convert(Object value,
                          Type targetType,
                          Object parameter,
                          CultureInfo culture)
        {
            // A decimal such as 1234.5 is shown in pt-BR as "1.234,50"; a page's StringFormat is
            // applied to this text afterwards. Any other value passes through unchanged.
            if (value is decimal)
                return ((decimal)value).ToString("N2", new CultureInfo("pt-BR").NumberFormat);

            return value;
        }

        public Object ConvertBack(Object value,
                              Type targetType,
                              Object parameter,
                              CultureInfo culture)
        {
            // One-way only; a binding that writes back throws.
            throw new NotImplementedException();
        }
    }
}
