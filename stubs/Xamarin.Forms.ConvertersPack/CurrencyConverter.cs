// Stand-in for Xamarin.Forms.ConvertersPack (not served here): CurrencyConverter shows a decimal as
// pt-BR money text and reads the text back. 50m gives "50,00"; "50", "50,00", "R$ 50,00" and
// "1.234,50" read back as decimals; text that is no number reads back as 0.
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Xamarin.Forms.ConvertersPack
{
    public class CurrencyConverter : IValueConverter
    {
        // pt-BR's number format, written out so it does not depend on the culture data installed.
        private static readonly NumberFormatInfo PtBr = new NumberFormatInfo
        {
            NumberDecimalSeparator = ",",
            NumberGroupSeparator = ".",
            NumberGroupSizes = new[] { 3 }
        };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return string.Empty;
            try
            {
                return System.Convert.ToDecimal(value, CultureInfo.InvariantCulture).ToString("N2", PtBr);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                return string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var valor = Ler(value as string);
            var tipo = Nullable.GetUnderlyingType(targetType) ?? targetType;
            if (tipo == null || tipo == typeof(decimal) || tipo == typeof(object))
                return valor;
            return System.Convert.ChangeType(valor, tipo, CultureInfo.InvariantCulture);
        }

        private static decimal Ler(string texto)
        {
            if (string.IsNullOrWhiteSpace(texto))
                return 0m;
            texto = texto.Replace("R$", "").Trim();

            // A lone dot followed by other than three digits ("50.5") is taken as the decimal point.
            var ponto = texto.LastIndexOf('.');
            if (ponto >= 0 && texto.IndexOf(',') < 0 && texto.IndexOf('.') == ponto && texto.Length - ponto - 1 != 3)
                texto = texto.Replace('.', ',');

            decimal valor;
            return decimal.TryParse(texto, NumberStyles.Number, PtBr, out valor) ? valor : 0m;
        }
    }
}
