/*
 * Keeps product filter data in public lists: links between products and filter options, the
 * options with a selection flag, and the filter types. It copies that data to and from three
 * tables on the shared SQLite connection it takes from classModulo.conexaoGeral. The expected
 * order is criarTabelas, then deleteRegistrosLocal and inserirLocal to load imported lists, then
 * the listing methods to read the tables back into the lists, with the selection methods changing
 * the selecionado flag. The bool methods catch exceptions, store the message in erro and return
 * false. The void methods let exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using SQLite;

namespace classesAPP
{
    /// <summary>
    /// Holds the product filter data in memory and copies it to and from three local tables.
    /// </summary>
    public class classFiltrosAPP
    {
        /// <summary>
        /// Holds the message of the last caught exception. A later successful call does not clear
        /// it, so read it only right after a method returns false.
        /// </summary>
        private string str_erro = string.Empty;

        public string erro { get { return str_erro; } }

        /// <summary>
        /// Assigned once in the constructor and used by every method, so classModulo.conexaoGeral
        /// must already be set when an instance is created.
        /// </summary>
        readonly SQLiteConnection _conexao;

        /// <summary>
        /// Each row links a product code to a filter option code. The caller fills this list before
        /// calling inserirLocal.
        /// </summary>
        public List<classMercadoriasFiltrosAppInterligacao> lstMercadoriasFiltrosAppInterligacao { get; set; } = new List<classMercadoriasFiltrosAppInterligacao>();

        public List<classMercadoriasFiltrosApp> lstMercadoriasFiltrosApp { get; set; } = new List<classMercadoriasFiltrosApp>();


        public List<classTiposFiltrosAPP> lstTiposFiltrosAPP { get; set; } = new List<classTiposFiltrosAPP>();

        public classFiltrosAPP()
        {
            _conexao = classModulo.conexaoGeral;
        }

        public bool criarTabelas()
        {
            try
            {
                // Each table is built from the attribute and properties of its nested class. If
                // one call throws, the tables after it are not created.
                _conexao.CreateTable<classMercadoriasFiltrosAppInterligacao>();
                _conexao.CreateTable<classMercadoriasFiltrosApp>();
                _conexao.CreateTable<classTiposFiltrosAPP>();

                return true;
            }
            catch (Exception e)
            {
                str_erro = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Clears all three filter tables; it does not drop them.
        /// </summary>
        public bool deleteRegistrosLocal()
        {
            try
            {
                // The deletes run one by one with no transaction, so a failure partway leaves the
                // earlier tables empty and the later ones untouched.
                _conexao.Query<classMercadorias>("delete from tblMercadoriasFiltrosAppInterligacao");
                _conexao.Query<classMercadorias>("delete from tblMercadoriasFiltrosApp");
                _conexao.Query<classMercadorias>("delete from tblTipoFiltrosApp");

                return true;
            }
            catch (Exception e)
            {
                str_erro = e.Message;
                return false;
            }

        }

        /// <summary>
        /// Writes the three in-memory lists as they stand, without clearing first, so calling it
        /// twice duplicates rows unless deleteRegistrosLocal runs before.
        /// </summary>
        public bool inserirLocal()
        {
            try
            {
                //Inserir os filtros das mercadorias
                foreach (var obj in lstMercadoriasFiltrosAppInterligacao)
                {
                    // Rows are inserted one at a time with no transaction. An exception mid-loop
                    // keeps the rows already written and returns false.
                    _conexao.Query<classMercadorias>("Insert into tblMercadoriasFiltrosAppInterligacao(mercadoria, cd_mercadoriaFiltroAPP) values (?,?)", obj.mercadoria, obj.cd_mercadoriaFiltroAPP);
                }

                foreach (var obj in lstMercadoriasFiltrosApp)
                {
                    // Every imported option starts unselected, whatever the incoming object holds.
                    _conexao.Query<classMercadorias>("Insert into tblMercadoriasFiltrosApp(id, descricao, cd_tipoFiltroAPP, selecionado) values (?,?,?,?)", obj.id, obj.descricao, obj.cd_tipoFiltroAPP, false);
                }

                foreach (var obj in lstTiposFiltrosAPP)
                {
                    // The codigo written here is the value that cd_tipoFiltroAPP in the options
                    // table refers to.
                    _conexao.Query<classMercadorias>("Insert into tblTipoFiltrosApp(codigo, descricao) values (?,?)", obj.codigo, obj.descricao);
                }

                return true;
            }
            catch (Exception e)
            {
                str_erro = e.Message;
                return false;
            }
        }

        public bool listarTiposFiltros()
        {
            try
            {
                // Replaces the list object instead of adding to it, so references to the old list
                // do not see these rows.
                lstTiposFiltrosAPP = _conexao.Query<classTiposFiltrosAPP>("select * from tblTipoFiltrosApp order by descricao asc");
                return true;
            }
            catch (Exception e)
            {
                str_erro = e.Message;
                return false;
            }
        }

        public bool listarMercadoriasFiltros(int cd_tipoFiltroAPP)
        {
            try
            {
                // A type with no options gives an empty list and still returns true.
                lstMercadoriasFiltrosApp = _conexao.Query<classMercadoriasFiltrosApp>("select * from tblMercadoriasFiltrosApp where cd_tipoFiltroAPP = ?", cd_tipoFiltroAPP);
                return true;
            }
            catch (Exception e)
            {
                str_erro = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Also replaces lstMercadoriasFiltrosApp with only the selected options of that type.
        /// </summary>
        public bool existeMercadoriasFiltrosSelecionado(int cd_tipoFiltroAPP, ref bool existe)
        {
            try
            {
                lstMercadoriasFiltrosApp = _conexao.Query<classMercadoriasFiltrosApp>("select * from tblMercadoriasFiltrosApp where cd_tipoFiltroAPP = ? and selecionado = 1", cd_tipoFiltroAPP);
                // existe is set only on success. If the query throws, the caller's variable keeps
                // its earlier value.
                existe = lstMercadoriasFiltrosApp.Count > 0;
                return true;
            }
            catch (Exception e)
            {
                str_erro = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Loads every option in the same filter type as the option with this id; an unknown id
        /// gives an empty list.
        /// </summary>
        public bool listarMercadoriasFiltrosPeloID(int index)
        {
            try
            {
                // The inner select finds the type of the option with this id. The outer select
                // loads every option of that type, including the given option.
                lstMercadoriasFiltrosApp = _conexao.Query<classMercadoriasFiltrosApp>("select * from tblMercadoriasFiltrosApp where cd_tipoFiltroAPP = (select cd_tipoFiltroAPP from tblMercadoriasFiltrosApp where id = ?)", index);
                return true;
            }
            catch (Exception e)
            {
                str_erro = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Toggles the selection flag; an unknown id makes obj empty and obj[0] throws.
        /// </summary>
        public void selecionadoMercadoriasFiltros(int index)
        {
            // Reads the current flag so the update can write its opposite. For example, a stored
            // false becomes true. The read and the write are two separate statements.
            var obj = _conexao.Query<classMercadoriasFiltrosApp>("select * from tblMercadoriasFiltrosApp where id = ?", index);
            _conexao.Query<classMercadoriasFiltrosApp>("update tblMercadoriasFiltrosApp set selecionado = ? where id = ?", !obj[0].selecionado, index);
        }

        /// <summary>
        /// Clears the selection of every option across all filter types.
        /// </summary>
        public void desmarcarMercadoriasFiltros()
        {
            // Has no where clause, so every row of the table is reset.
            _conexao.Query<classMercadoriasFiltrosApp>("update tblMercadoriasFiltrosApp set selecionado = 0 ");
        }

        public void existeFiltrosMarcados( ref bool existeFiltros)
        {
            // Loads all selected rows only to test the count. existeFiltros is assigned on both
            // branches.
            var obj = _conexao.Query<classMercadoriasFiltrosApp>("select * from tblMercadoriasFiltrosApp where selecionado = 1");
            if (obj.Count > 0)
            { existeFiltros = true; }
            else
                existeFiltros = false;
        }

        /// <summary>
        /// The table names in these attributes must match the names written in the raw SQL above.
        /// </summary>
        [TableAttribute("tblMercadoriasFiltrosAppInterligacao")]
        public class classMercadoriasFiltrosAppInterligacao
        {
            public int mercadoria { get; set; }
            public int cd_mercadoriaFiltroAPP { get; set; }
        }

        [TableAttribute("tblMercadoriasFiltrosApp")]
        public class classMercadoriasFiltrosApp
        {
            /// <summary>
            /// The selection methods use id as the option key. No primary key attribute is
            /// declared, so the table itself accepts repeated ids.
            /// </summary>
            public int id { get; set; }
            public string descricao { get; set; }
            public int cd_tipoFiltroAPP { get; set; }
            /// <summary>
            /// SQLite stores this flag as an integer, which is why the queries compare selecionado
            /// to 1 and set it to 0.
            /// </summary>
            public bool selecionado { get; set; }
        }

        [TableAttribute("tblTipoFiltrosApp")]
        public class classTiposFiltrosAPP
        {
            public int codigo { get; set; }
            public string descricao { get; set; }
        }
    }
}
