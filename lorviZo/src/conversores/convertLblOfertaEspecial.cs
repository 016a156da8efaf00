/*
 * Turns a bound description into label text: a string comes back trimmed, and null, empty or a
 * non-string value gives an empty string. Converting back throws.
 */
using System;
using Xamarin.Forms;
using classesAPP;
using System.Globalization;

namespace lorviZo.conversores
{
    class convertLblOfertaEspecial : IValueConverter
    {

        public Object Convert(Object value,
                          Type targetType,
                          Object parameter,
                          CultureInfo culture)
        {
            // The price rule description, without its padding.
            string descricao = value as string;

            // Whitespace-only text passes the empty check and trims to "", the same result as
            // null.
            return string.IsNullOrEmpty(descricao) ? string.Empty : descricao.Trim();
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
