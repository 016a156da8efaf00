// Stand-in for Xamarin.Forms.ConvertersPack (not served here): CurrencyConverter shows a decimal as
// pt-BR money text and reads the text back as a money entry does: its digits are cents, so each
// digit typed at the end shifts in ("0,00" + "5" is 0,05; "5,00" + "0" is 50,00; "R$ 1.234,50" is
// 1234,50); text without digits reads back as 0.
using System;
using System.Globalization;
using System.Linq;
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
            string digitos = new string((texto ?? "").Where(char.IsDigit).ToArray());
            decimal valor;
            return digitos.Length > 0 && decimal.TryParse(digitos, NumberStyles.None, CultureInfo.InvariantCulture, out valor) ? valor / 100m : 0m;
        }
    }
}
