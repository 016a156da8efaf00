/*
 * Selectable option of an item. HabilitaCheckBox is screen state that Newtonsoft.Json leaves out
 * of the serialized output.
 */
using Xamarin.Forms;
using Newtonsoft.Json;
using SQLite;

namespace classesAPP
{
    #region [Entidade]

    public class classPreVendaItemOpcoesLanchonete
    {
        public int Id { get; set; }
        public string Descricao { get; set; }
        public bool Selecionado { get; set; }
        [JsonIgnoreAttribute]
        public bool HabilitaCheckBox { get; set; }

    }

    #endregion
}
