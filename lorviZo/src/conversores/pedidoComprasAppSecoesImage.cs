/*
 * Decides, for a bound section record, whether it has child records. It calls iniciarConexao and
 * then existeRegistrosLocaisFilhos on the record every time the binding converts. A null or
 * non-section value gives false.
 */
using System;
using Xamarin.Forms;
using classesAPP;
using System.Globalization;

namespace lorviZo.conversores
{
    class pedidoComprasAppSecoesImage : IValueConverter
    {

        public Object Convert(Object value,
                          Type targetType,
                          Object parameter,
                          CultureInfo culture)
        {
            classEstruturasMercadorias estrutura = value as classEstruturasMercadorias;

            if (estrutura == null)
                return false;

            // The arrow shows only for a section that has sub-sections in the local table.
            bool existeFilhos = false;
            // iniciarConexao must run before the lookup, which reports through the ref flag. The
            // flag starts false, so it stays false unless the lookup sets it.
            estrutura.iniciarConexao();
            estrutura.existeRegistrosLocaisFilhos(ref existeFilhos);

            return existeFilhos;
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
