/*
 * Shows one field of a bound delivery address, chosen by the converter parameter, trimmed. A
 * missing address, a missing parameter, an unknown field name or an empty field all give an empty
 * string. ConvertBack throws.
 */
using System;
using Xamarin.Forms;
using classesAPP;
using System.Globalization;

namespace lorviZo.conversores
{
    class convertPedidoComprasDescricao : IValueConverter
    {

        public Object Convert(Object value,
                          Type targetType,
                          Object parameter,
                          CultureInfo culture)
        {
            classClientesEnderecoEntregas endereco = value as classClientesEnderecoEntregas;

            // The parameter must be checked here because the switch calls ToString on it.
            if (endereco == null || parameter == null)
                return string.Empty;

            // The parameter names the field of the address to show.
            string campo = null;

            // The key is lower-cased before matching, so "CEP", "Cep" and "cep" all select the CEP
            // property; any other name leaves campo null, which the return turns into "".
            switch (parameter.ToString().ToLower())
            {
                case "endereco":
                    campo = endereco.endereco;
                    break;
                case "municipio":
                    campo = endereco.municipio;
                    break;
                case "bairro":
                    campo = endereco.bairro;
                    break;
                case "cep":
                    campo = endereco.CEP;
                    break;
            }

            return string.IsNullOrEmpty(campo) ? string.Empty : campo.Trim();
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
