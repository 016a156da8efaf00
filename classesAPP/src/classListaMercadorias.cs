/*
 * Holds one product line of a shopping list and mirrors such lines between a local SQLite table
 * and the remote API. All instances share classModulo.conexaoGeral. Local writes are keyed by ID,
 * while the table's own key is the auto-incremented index. The local listing methods return the
 * rows directly, or null on failure with the message in erro. listar, inserirAlterar, excluir and
 * setarComprado start requests through a new classComunicacao. The shared handler raises
 * onClassListaMercadoriasCompleted with the response's lstListaComprasMercadorias plus this
 * instance, so a subscriber can tell which line the answer belongs to.
 */
using System;
using Xamarin.Forms;
using Newtonsoft.Json;
using System.Collections.Generic;
using SQLite;

namespace classesAPP
{
    #region [Entidade]

    [Table("tblListaMercadoria")]
    public class classListaMercadorias
    {

        #region [ Publico ]

        /// <summary>
        /// Local row key assigned by SQLite; inserts leave it out, and no method here selects rows
        /// by it.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int index { get; set; }

        /// <summary>
        /// Identifier shared with the API. updateRegistroLocal, excluirLocal and ObterPorId select
        /// rows by it, and nothing makes it unique locally.
        /// </summary>
        public int ID { get; set; }
        public int cd_listaCompras { get; set; }
        public int cd_mercadoria { get; set; }
        public string descricao { get; set; }
        public decimal quantidade { get; set; }
        public decimal valor { get; set; }
        public decimal valorTotal { get; set; }
        public decimal valorTotalLista { get; set; }
        public string observacao { get; set; }
        public string UC { get; set; }
        public string descricaoUC { get; set; }
        public string erro
        {
            get { return str_erro; }
        }
        /// <summary>
        /// Stored as 0 or 1, which is why sorting on this column puts lines not yet bought first.
        /// </summary>
        public bool comprado { get; set; }
        public byte[] foto { get; set; }
        public int filial { get; set; }
        public string UrlImagem { get; set; }

        /// <summary>
        /// Uses the connection taken in the constructor.
        /// </summary>
        public bool criarTabela()
        {
            try
            {
                // Creates tblListaMercadoria if it is absent, with index as its auto-increment
                // primary key.
                _conexao.CreateTable<classListaMercadorias>();
                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Raised without a null check, so subscribe before any remote call.
        /// </summary>
        public event EventHandler<classListaMercadoriasEventArgs> onClassListaMercadoriasCompleted;

        #endregion

        #region [ Privado ]

        private string str_erro = String.Empty;

        #endregion

        private SQLiteConnection _conexao;
        /// <summary>
        /// Every instance shares classModulo.conexaoGeral, so listing many rows opens no
        /// connection.
        /// </summary>
        public classListaMercadorias()
        {
            _conexao = classModulo.conexaoGeral;
        }

        public bool inserirRegistroLocal()
        {
            try
            {
                List<classListaMercadorias> lstListaMercadorias = new List<classListaMercadorias>();

                // Fourteen values bind in order to the fourteen listed columns; index is omitted
                // so that SQLite assigns it.
                _conexao.Query<classListaMercadorias>("Insert into tblListaMercadoria(ID, cd_listaCompras, cd_mercadoria, descricao, quantidade, valor, valorTotal, valorTotalLista, observacao, UC, descricaoUC, comprado, foto, filial) values (?,?,?,?,?,?,?, ?,?,?,?,?,?,?)", ID, cd_listaCompras, cd_mercadoria, descricao, quantidade, valor, valorTotal, valorTotalLista, observacao, UC, descricaoUC, comprado, foto, filial);

                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }

        public bool updateRegistroLocal()
        {
            try
            {

                // Rewrites only descricao, quantidade, valor, UC, comprado and foto, so the
                // totals, observacao and list code keep their stored values. Every row with this
                // ID changes, and none changes if the ID is absent.
                _conexao.Query<classListaMercadorias>("update tblListaMercadoria set descricao = ?, quantidade = ?, valor = ?,UC = ?,comprado = ?, foto = ? where ID = ?", descricao, quantidade, valor, UC, comprado, foto, ID);

                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }

        public List<classListaMercadorias> listarRegistroslocais()
        {
            try
            {               
                // Example: with ID 3 not bought and IDs 5 and 2 bought, the order is 3, 5, 2.
                // Unbought lines come first, then the highest ID first within each group.
                return _conexao.Query<classListaMercadorias>("select * from tblListaMercadoria order by comprado, ID desc");
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                // Failure is signalled by null, not by an empty list, so callers must check for
                // null before iterating.
                return null;
            }
        }

        public List<classListaMercadorias> listarRegistroslocaisPorId(int idListaCompra)
        {
            try
            {
                // Same ordering as listarRegistroslocais, restricted to one list.
                return _conexao.Query<classListaMercadorias>("select * from tblListaMercadoria where cd_listaCompras = ? order by comprado, ID desc", idListaCompra);
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return null;
            }
        }

        public bool deletarRegistroslocaisPorId(int idListaCompra)
        {
            try
            {
                // The predicate becomes a DELETE filtered on cd_listaCompras, so rows of other
                // lists stay.
                _conexao.Table<classListaMercadorias>().Delete(x => x.cd_listaCompras == idListaCompra);

                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }

        public classListaMercadorias ObterPorId(int id)
        {
            // Unlike the other local methods, this has no catch, so database errors reach the
            // caller. It returns null when no row has the ID, and one of the matching rows when
            // several do.
            return _conexao.Table<classListaMercadorias>().FirstOrDefault(x => x.ID == id);
        }

        public bool deletarRegistroslocais()
        {
            try
            {
                // Empties the table for every list; deletarRegistroslocaisPorId limits the delete
                // to one list.
                _conexao.Query<classListaMercadorias>("delete from tblListaMercadoria");

                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }
        public void listar(int cd_ListaCompras)
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicao.listarListaComprasMercadorias(cd_ListaCompras);
        }

        public void inserirAlterar()
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            // Sends this instance with its current property values.
            objComunicao.inserirAlterarListaMercadorias(this);
        }
        public void excluir()
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            // The API call identifies the line by both the list code and the ID.
            objComunicao.excluirListaMercadorias(cd_listaCompras, ID);
        }
        public void setarComprado()
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            // Sends the current comprado value, so set it before calling; the local row is not
            // updated here.
            objComunicao.setarCompradoListaMercadorias(ID, comprado);
        }
       
        void ObjComunicao_onclassComunicacaoCompleted(object sender, classComunicacaoAsyncEventArgs e)
        {
            if (!e.erro)
            {
                // On success this instance is passed along, so the subscriber gets the line that
                // started the call. Both the list and the instance are null on failure.
                onClassListaMercadoriasCompleted(this, new classListaMercadoriasEventArgs(false, String.Empty, e.objclassRetorno.lstListaComprasMercadorias, this));
            }
            else
            {
                onClassListaMercadoriasCompleted(this, new classListaMercadoriasEventArgs(true, e.messageError, null, null));
            }
        }

        public bool excluirLocal()
        {
            try
            {
                // Deletes every local row with this ID, whichever list it belongs to.
                _conexao.Query<classListaMercadorias>("delete from tblListaMercadoria where ID = ?", ID);

                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// objListaMercadoriasProprio is the instance that made the request; it and the list are
        /// both null when erro is true.
        /// </summary>
        public class classListaMercadoriasEventArgs : System.EventArgs
        {
            private string _strErro = String.Empty;
            private bool _erro;
            private List<classListaMercadorias> _lstListaMercadorias;
            private classListaMercadorias _objListaMercadoriasProprio;

            public bool erro
            {
                get
                {
                    return _erro;
                }
                set
                {
                    _erro = value;
                }
            }
            public classListaMercadorias objListaMercadoriasProprio
            {
                get
                {
                    return _objListaMercadoriasProprio;
                }
                set
                {
                    _objListaMercadoriasProprio = value;
                }
            }
            public string messageError
            {
                get
                {
                    return _strErro;
                }
                set
                {
                    _strErro = value;
                }
            }
            public List<classListaMercadorias> lstListaMercadorias
            {
                get
                {
                    return _lstListaMercadorias;
                }
                set
                {
                    _lstListaMercadorias = value;
                }
            }

            public classListaMercadoriasEventArgs(Boolean erro_, String strErro_, List<classListaMercadorias> _lstListaMercadorias_, classListaMercadorias _objListaMercadoriasProprio_)
            {
                _erro = erro_;
                _strErro = strErro_;
                _lstListaMercadorias = _lstListaMercadorias_;
                _objListaMercadoriasProprio = _objListaMercadoriasProprio_;
            }

        }
    }
    #endregion
}
