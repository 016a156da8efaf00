/*
 * Formats a bound string by trimming it and, at exactly 11 characters, inserting dots and a dash
 * in 3-3-3-2 groups. Null, empty or non-string input gives an empty string, and ConvertBack
 * throws.
 */
using System;
using Xamarin.Forms;
using classesAPP;
using System.Globalization;

namespace lorviZo.conversores
{
    class convertCompartilhamento : IValueConverter
    {

        public Object Convert(Object value,
                          Type targetType,
                          Object parameter,
                          CultureInfo culture)
        {
            string cpf = value as string;

            // A non-string value also lands here, because the as cast yields null.
            if (string.IsNullOrEmpty(cpf))
                return string.Empty;

            // Trimming comes before the length check, so "12345678901" with spaces around it still
            // becomes "123.456.789-01"; the characters themselves are not checked for being
            // digits.
            cpf = cpf.Trim();

            // The 11 digits are shown as "000.000.000-00"; any other text is shown as it came.
            if (cpf.Length == 11)
                return cpf.Substring(0, 3) + "." + cpf.Substring(3, 3) + "." + cpf.Substring(6, 3) + "-" + cpf.Substring(9, 2);

            return cpf;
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
