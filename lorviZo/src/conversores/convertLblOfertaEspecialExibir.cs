/*
 * Gives a bool for a visibility binding. It is true only for a string with at least one
 * non-whitespace character, so null, blank text or any non-string value gives false. ConvertBack
 * throws.
 */
using System;
using Xamarin.Forms;
using classesAPP;
using System.Globalization;

namespace lorviZo.conversores
{
    class convertLblOfertaEspecialExibir : IValueConverter
    {

        public Object Convert(Object value,
                          Type targetType,
                          Object parameter,
                          CultureInfo culture)
        {
            // The label is shown only when the product has a price rule description.
            return !string.IsNullOrWhiteSpace(value as string);
        }

        public Object ConvertBack(Object value,
                              Type targetType,
                              Object parameter,
                              CultureInfo culture)
        {
            // One-way use only.
            throw new NotImplementedException();
        }
    }
}
