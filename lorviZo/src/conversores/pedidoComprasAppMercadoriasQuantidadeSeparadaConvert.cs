using System;
using Xamarin.Forms;
using classesAPP;
using System.Globalization;

namespace lorviZo.conversores
{
    class pedidoComprasAppMercadoriasQuantidadeSeparadaConvert : IValueConverter
    {

        public Object Convert(Object value,
                          Type targetType,
                          Object parameter,
                          CultureInfo culture)
        {
            classPedidosComprasAppMercadorias produto = value as classPedidosComprasAppMercadorias;

            // Without a parameter the binding is IsVisible: the row shows only for an item already
            // picked with a quantity other than the one ordered.
            if (parameter == null)
            {
                return produto != null
                    && produto.cd_status != (int)classPedidosComprasAppMercadorias.enumStatusMercadorias.pendenteSeparacao
                    && produto.quantidadeSeparada != produto.quantidade;
            }

            if (produto == null)
                return string.Empty;

            // With the parameter "valor" the binding is Text, in the units of the quantity row.
            if (produto.UC != null && (produto.UC.Trim().ToLower() == "un" || produto.UC.Trim().ToLower() == "ub"))
                return string.Format("Separado: {0} ({1})", produto.quantidadeSeparada.ToString("N0", new CultureInfo("pt-BR").NumberFormat), "Unidade");

            return string.Format("Separado: {0} ({1})", produto.quantidadeSeparada.ToString("N3", new CultureInfo("pt-BR").NumberFormat), "Kg");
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
