/*
 * Keeps price table rows in a local SQLite table, using the shared connection taken at
 * construction, and also fetches them from a remote list request. listar hands the request to a
 * new classComunicacao. When that request completes, the private handler re-raises the outcome as
 * onClassTabelasPrecosCompleted, carrying either the received list or the error text. The local
 * methods create the table, insert the current instance as a row, delete every row, or read all
 * rows back. Each of them catches any exception, saves its message in str_erro and returns false
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;

namespace classesAPP
{
    /// <summary>
    /// The attribute maps the class to tblTabelaPrecos, the same table name the raw SQL statements
    /// below use.
    /// </summary>
    [Table("tblTabelaPrecos")]
    public class classTabelaPrecos
    {
        private string str_erro = "";
        /// <summary>
        /// Taken once in the constructor from classModulo.conexaoGeral, so every instance built
        /// afterwards works on that same connection. If it was null at that moment, the local
        /// methods end in their catch blocks and return false.
        /// </summary>
        private SQLiteConnection _conexao;

        private int _codigo;
        private string _descricao;
        private int _cd_tabelaPrecosRegras;
        private decimal _percXX;
        private bool _aceitaPrecoPromocao;
        private decimal _percYY;

        public int codigo
        {
            get { return _codigo; }
            set { _codigo = value; }
        }
        public string descricao
        {
            get { return _descricao; }
            set { _descricao = value; }
        }
        public int cd_tabelaPrecosRegras
        {
            get { return _cd_tabelaPrecosRegras; }
            set { _cd_tabelaPrecosRegras = value; }
        }
        public decimal percXX
        {
            get { return _percXX; }
            set { _percXX = value; }
        }
        public bool aceitaPrecoPromocao
        {
            get { return _aceitaPrecoPromocao; }
            set { _aceitaPrecoPromocao = value; }
        }
        public decimal percYY
        {
            get { return _percYY; }
            set { _percYY = value; }
        }

        public classTabelaPrecos()
        {
            _conexao = classModulo.conexaoGeral;
        }

        /// <summary>
        /// Creates the table from this class's mapping and returns true. On any exception it
        /// records the message and returns false.
        /// </summary>
        public bool criarTabela()
        {
            try
            {
                _conexao.CreateTable<classTabelaPrecos>();

                return true;
            }
            catch (Exception w)
            {
                str_erro = w.Message;
                return false;
            }
        }

        #region EVENT ASYNC

        #region PUBLIC

        /// <summary>
        /// Each call builds its own classComunicacao and subscribes to it, so repeated calls do not
        /// stack handlers on a shared object. Attach onClassTabelasPrecosCompleted first, because
        /// the completion handler invokes that event directly.
        /// </summary>
        public void listar()
        {
            classComunicacao objComunicacao = new classComunicacao();
            objComunicacao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicacao.listarTabelasprecos();
        }

        #endregion

        #region PRIVATE

        /// <summary>
        /// Success passes e.objclassRetorno.lstTabelasPrecos with an empty message. Failure passes
        /// e.messageError and a null list, so listeners should check erro before reading the list.
        /// </summary>
        private void ObjComunicao_onclassComunicacaoCompleted(object sender, classComunicacaoAsyncEventArgs e)
        {
            if (!e.erro)
                onClassTabelasPrecosCompleted(this, new classTabelaPrecosEventArgs(
                    false
                     , string.Empty
                      , e.objclassRetorno.lstTabelasPrecos
                ));
            else
                onClassTabelasPrecosCompleted(this, new classTabelaPrecosEventArgs(
                    true
                    , e.messageError
                    , null
                     ));

        }

        #endregion

        /// <summary>
        /// Raised once per completed listar request, with this instance as sender.
        /// </summary>
        public event EventHandler<classTabelaPrecosEventArgs> onClassTabelasPrecosCompleted;
        #region Nested classTabelaPrecosEventArgs <<<

        /// <summary>
        /// Carries the outcome of one listar request: the error flag, the error text and the
        /// received list.
        /// </summary>
        public class classTabelaPrecosEventArgs : EventArgs
        {
            private string _strErro = string.Empty;
            private bool _erro;
            private List<classTabelaPrecos> _lstTabelaPrecos;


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


            public List<classTabelaPrecos> lstTabelaPrecos
            {
                get
                {
                    return _lstTabelaPrecos;
                }

                set
                {
                    _lstTabelaPrecos = value;
                }
            }

            public classTabelaPrecosEventArgs(bool erro_, string strErro_, List<classTabelaPrecos> _lstTabelaPrecos_)
            {
                _erro = erro_;
                _strErro = strErro_;
                _lstTabelaPrecos = _lstTabelaPrecos_;
            }
        }

        #endregion

        #endregion

        #region LOCAIS

        /// <summary>
        /// Writes the current property values as one new row. The six placeholders take their
        /// values in the same order as the column list, so keep both lists aligned when adding a
        /// column. The rows that Query returns are discarded.
        /// </summary>
        public bool inserirRegistroLocal()
        {
            try
            {
                _conexao.Query<classTabelaPrecos>("Insert into tblTabelaPrecos(codigo, descricao, cd_tabelaPrecosRegras, percXX, aceitaPrecoPromocao, percYY) values (?,?,?,?,?,?)", codigo, descricao, cd_tabelaPrecosRegras, percXX, aceitaPrecoPromocao, percYY);

                return true;
            }
            catch (Exception w)
            {
                str_erro = w.Message;
                return false;
            }
        }

        /// <summary>
        /// Removes every row in tblTabelaPrecos, since the statement has no WHERE clause.
        /// </summary>
        public bool deletarRegistrosLocal()
        {
            try
            {
                _conexao.Query<classTabelaPrecos>("delete from tblTabelaPrecos");

                return true;
            }
            catch (Exception w)
            {
                str_erro = w.Message;
                return false;
            }
        }

        /// <summary>
        /// On success the caller's list variable is replaced by a new list of all stored rows
        /// rather than appended to. If the query throws, the assignment never happens and the
        /// caller keeps its old list.
        /// </summary>
        public bool listarRegistrosLocais(ref List<classTabelaPrecos> lstTabelasPrecos)
        {
            try
            {
                lstTabelasPrecos = _conexao.Query<classTabelaPrecos>("select * from tblTabelaPrecos");

                return true;
            }
            catch (Exception w)
            {
                str_erro = w.Message;
                return false;
            }
        }



        #endregion
    }
}
