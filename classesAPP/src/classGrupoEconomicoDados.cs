/*
 * Maps rows of tblGrupoEconomicoDados, each holding a cnpj and an economic group code.
 */
using SQLite;

namespace classesAPP
{
    [TableAttribute("tblGrupoEconomicoDados")]
    public class classGrupoEconomicoDados
    {
        public int id { get; set; }
        public int cdGrupoEconomico { get; set; }
        public string cnpj { get; set; }
        public string erro { get { return str_erro; } }

        private string str_erro = string.Empty;
    }
}
