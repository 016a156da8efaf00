/*
 * Holds a shopping-list header (title, notes, creator, date, client, branch, total) and keeps
 * copies of such headers both in a local SQLite table and on the remote API. The local methods run
 * on the shared classModulo.conexaoGeral, return false on failure and keep the message in erro.
 * listar, excluir and inserirAlterar each start a request through a new classComunicacao. All
 * three are answered through onClassListaComprasCompleted, which carries the response's
 * lstListaCompras. criarTabela must have run before the local insert, list and delete methods.
 */
using System;
using Xamarin.Forms;
using Newtonsoft.Json;
using System.Collections.Generic;
using SQLite;

namespace classesAPP
{
    #region [Entidade]

    [Table("tblListaCompras")]
    public class classListaCompras
    {

        #region [ Publico ]

        public int ID { get; set; }
        public string titulo { get; set; }

        public string observacao { get; set; }

        public string clienteCriador { get; set; }

        public DateTime dataCriacao { get; set; }

        public int cd_cliente { get; set; }
        public int filial { get; set; }
        public decimal valorTotal { get; set; }

        private SQLiteConnection _conexao;

        /// <summary>
        /// Holds the last failure message; a later success does not clear it.
        /// </summary>
        public string erro
        {
            get { return str_erro; }
        }

        /// <summary>
        /// Raised without a null check, so subscribe before any remote call.
        /// </summary>
        public event EventHandler<classListaComprasEventArgs> onClassListaComprasCompleted;

        #endregion

        #region [ Privado ]

        private string str_erro = String.Empty;

        #endregion

        public classListaCompras()
        {
            _conexao = classModulo.conexaoGeral;
        }

        /// <summary>
        /// Creates tblListaCompras if it is absent; no property is marked as a primary key.
        /// </summary>
        public bool criarTabela()
        {
            try
            {
                _conexao.CreateTable<classListaCompras>();
                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }

        public bool inserirLocal()
        {
            try
            {
                List<classListaMercadorias> lstListaMercadorias = new List<classListaMercadorias>();               

                // ID is written explicitly. Because the table has no key, inserting the same ID
                // again adds a second row.
                _conexao.Query<classListaCompras>("Insert into tblListaCompras(ID, titulo, observacao, clienteCriador, dataCriacao, cd_cliente, filial, valorTotal) values (?,?,?,?,?,?,?,?)", ID, titulo, observacao, clienteCriador, dataCriacao, cd_cliente, filial, valorTotal);
                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }

        public bool listarLocal(ref List<classListaCompras> lstListaCompras)
        {
            try
            {
                // Replaces the caller's list with every stored row, and leaves it unchanged on
                // failure.
                lstListaCompras = _conexao.Query<classListaCompras>("select * from tblListaCompras");

                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }
        
        public bool deletarRegistroslocais()
        {
            try
            {
                // Removes the headers of every client and list, not just one.
                _conexao.Query<classListaCompras>("delete from tblListaCompras");

                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// The parameter hides the cd_client property of the same name, and only the argument is
        /// sent.
        /// </summary>
        public void listar(int cd_cliente)
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicao.listarListaCompras(cd_cliente);
        }
        /// <summary>
        /// Both values come from the arguments, not from this instance.
        /// </summary>
        public void excluir(int cd_cliente, int id)
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicao.excluirListaCompras(cd_cliente, id);
        }
        public void inserirAlterar()
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            // Sends this whole instance, so the server receives whatever the properties hold at
            // the time of the call.
            objComunicao.inserirAlterarListaCompra(this);
        }
        void ObjComunicao_onclassComunicacaoCompleted(object sender, classComunicacaoAsyncEventArgs e)
        {
            if (!e.erro)
            {
                // Every call, excluir included, hands subscribers the response's lstListaCompras.
                // On failure that list is null.
                onClassListaComprasCompleted(this, new classListaComprasEventArgs(false, String.Empty, e.objclassRetorno.lstListaCompras));
            }
            else
            {
                onClassListaComprasCompleted(this, new classListaComprasEventArgs(true, e.messageError, null));
            }
        }

        /// <summary>
        /// Result of a list call; lstListaCompras is null whenever erro is true.
        /// </summary>
        public class classListaComprasEventArgs : System.EventArgs
        {
            private string _strErro = String.Empty;
            private bool _erro;
            private List<classListaCompras> _lstListaCompras;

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
            public List<classListaCompras> lstListaCompras
            {
                get
                {
                    return _lstListaCompras;
                }
                set
                {
                    _lstListaCompras = value;
                }
            }

            public classListaComprasEventArgs(Boolean erro_, String strErro_, List<classListaCompras> _lstListaCompras_)
            {
                _erro = erro_;
                _strErro = strErro_;
                _lstListaCompras = _lstListaCompras_;
            }
        }
    }
    #endregion
}
