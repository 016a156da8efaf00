/*
 * Plain data holder for one pre-sale line: decimal quantity and unit price, a cancelled flag, and
 * codes linking it to its pre-sale and item.
 */
namespace classesAPP
{
    public class classPreVendaItem
    {
        #region " Propriedades "

        public int codigo { get; set; }
        public int preVenda { get; set; }
        public int item { get; set; }
        public decimal quantidade { get; set; }
        public decimal valorUnitario { get; set; }
        public bool cancelado { get; set; }

        #endregion

        #region " Construtores "

        public classPreVendaItem()
        {
        }
        #endregion
    }
}
