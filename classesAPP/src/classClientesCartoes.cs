/*
 * Keeps a customer's cards in a local SQLite table through the sqlite-net library and also asks
 * the server for the card list. The same instance acts both as a table row and as the object that
 * reads and writes those rows, all on the shared connection taken in the constructor. The local
 * methods return false on failure and leave the exception text in erro instead of throwing. listar
 * is asynchronous: it starts a classComunicacao request, and
 * ObjComunicao_onclassComunicacaoCompleted turns the reply into onClassClientesCartoesCompleted,
 * carrying either the card list or the error message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;

namespace classesAPP
{
    [Table("tblClientesCartoes")]
    public class classClientesCartoes
    {
        /// <summary>
        /// Connection shared with the other classes that read classModulo.conexaoGeral; it is not a
        /// property, so sqlite-net does not map it to a column.
        /// </summary>
        SQLiteConnection _conexao;
        #region public

        /// <summary>
        /// id do cartão de credito.
        /// </summary>
        public int id { get; set; }
        /// <summary>
        /// Código do cliente.
        /// </summary>
        public int cd_cliente { get; set; }
        /// <summary>
        /// Nome do Cartão.
        /// </summary>
        public string nome { get; set; }
        /// <summary>
        /// Numero do cartão. 
        /// </summary>
        public string numeroCartao { get; set; }
        /// <summary>
        /// Validade do cartão.
        /// </summary>
        public string validade { get; set; }
        /// <summary>
        /// Código de segurançã do cartão.
        /// </summary>
        public string codigoSeguranca { get; set; }

        /// <summary>
        /// valor do pagamento.
        /// </summary>
        public decimal valor { get; set; }


        /// <summary>
        /// Retorno do erro.
        /// </summary>
        public String erro { get => str_erro; set => str_erro = value; }
        #endregion

        #region Eventos
        /// <summary>
        ///  Evento de retorno de listar cartões do cliente.
        /// </summary>
        public event EventHandler<classClientesCartoesEventArgs> onClassClientesCartoesCompleted;
        #endregion

        #region Private
        /// <summary>
        /// Only failure paths write this, and no success path clears it, so a message from an
        /// earlier failure stays visible after later calls succeed.
        /// </summary>
        private String str_erro = String.Empty;
        #endregion

        public classClientesCartoes()
        {
            _conexao = classModulo.conexaoGeral;
        }


        public bool criarTabela()
        {
            try
            {

                // The table name comes from the Table attribute, and the columns come from the
                // class's public properties.
                _conexao.CreateTable<classClientesCartoes>();
                return true;
            }
            catch (Exception ex)
            {


                str_erro = ex.Message;
                return false;

            }
        }


        public bool inserirRegistroLocal()
        {
            try
            { 
                // The ? markers are bound by position, so the order of the values must match the
                // order of the six columns listed.
                _conexao.Query<classConfig>("Insert into tblClientesCartoes(id, cd_cliente , nome, numeroCartao ,validade,codigoSeguranca) values (?,?,?,?,?,?)", id, cd_cliente, nome, numeroCartao, validade, codigoSeguranca);
                return true;
            }
            catch (Exception ex)
            {


                str_erro = ex.Message;
                return false;

            }
        }

        public bool deletarCartoes()
        {
            try
            {
                // Filters on this instance's cd_cliente, so set it before calling; with the
                // default of 0, only rows whose cd_cliente is 0 are removed.
                _conexao.Query<classConfig>("delete from tblClientesCartoes where cd_cliente = ? ",cd_cliente);
                return true;
            }
            catch (Exception ex)
            {


                str_erro = ex.Message;
                return false;

            }
        }

        public bool listarRegistroLocal(ref List<classClientesCartoes> lstClientesCartoes)
        {
            try
            {
                classConfig objconfig = new classConfig();

                // The logged-in customer number comes from classConfig; if reading it fails, its
                // error is copied and the ref list is left as it was.
                if (!objconfig.obter())
                {
                    str_erro = objconfig.erro;

                    return false;
                }

                // Replaces the caller's list reference with a new list, which is empty when that
                // customer has no cards.
                lstClientesCartoes = _conexao.Query<classClientesCartoes>("select * from tblClientesCartoes where cd_cliente = ?", objconfig.numeroClienteLogado);

                return true;
            }
            catch (Exception ex)
            {


                str_erro = ex.Message;
                return false;

            }


        }

        public bool obterRegistroLocal(String _numeroCartao)
        {
            try
            {
                var lst = _conexao.Query<classClientesCartoes>("select * from tblClientesCartoes where numeroCartao = ?",_numeroCartao);

                // When no row matches, the fields stay unchanged and true is still returned, so
                // success does not mean the card was found.
                if (lst.Count > 0)
                {

                    id = lst[0].id;
                    // Trim on a null column value throws; the catch below turns that into false,
                    // with fields assigned before that point already overwritten.
                    numeroCartao = lst[0].numeroCartao.Trim();
                    cd_cliente = lst[0].cd_cliente;
                    validade = lst[0].validade.Trim();
                    nome = lst[0].nome.Trim();
                    codigoSeguranca = lst[0].codigoSeguranca.Trim();

                }
                return true;
            }
            catch (Exception ex)
            {


                str_erro = ex.Message;
                return false;

            }


        }

        public bool existeRegistrosLocal(ref bool existe)
        {
            try
            {
                classConfig objconfig = new classConfig();

                if (!objconfig.obter())
                {
                    str_erro = objconfig.erro;

                    return false;
                }

                var lst = _conexao.Query<classClientesCartoes>("select * from tblClientesCartoes where  cd_cliente = ? limit 1",objconfig.numeroClienteLogado);
                // Reset before the check so a true passed in by the caller cannot survive; limit 1
                // reads at most one row, which is enough to answer yes or no.
                existe = false;
                if (lst.Count > 0)
                {

                    existe = true;
                }
                return true;
            }
            catch (Exception ex)
            {


                str_erro = ex.Message;
                return false;

            }


        }

        /// <summary>
        /// The parameter hides the property of the same name, and the property is not changed. Each
        /// call builds its own classComunicacao, and the answer only arrives through the event.
        /// </summary>
        public void listar(int cd_cliente)
        {

            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicao.listarClienteCartoes(cd_cliente);
        }

        #region Private

        /// <summary>
        /// The event is raised without a null check, so a handler must be subscribed to
        /// onClassClientesCartoesCompleted before listar is called.
        /// </summary>
        private void ObjComunicao_onclassComunicacaoCompleted(object sender, classComunicacaoAsyncEventArgs e)
        {

            if (!e.erro)
            {

                //gerando o retorno do evento
                onClassClientesCartoesCompleted(this, new classClientesCartoesEventArgs(false, String.Empty, e.objclassRetorno.lstClienteCartoes));

            }
            else
            {

                //gerando o retorno do evento
                onClassClientesCartoesCompleted(this, new classClientesCartoesEventArgs(true, e.messageError, null));

            }

        }



        #endregion

        /// <summary>
        /// classe de evento para lista de cartões do cliente.
        /// </summary>
        public class classClientesCartoesEventArgs : System.EventArgs
        {
            private bool _erro;
            private String _strErro = String.Empty;
            private List<classClientesCartoes> _lstClientesCartoes;

            //erro de comunicação com servidor
            public bool erro { get => _erro; set => _erro = value; }

            //mensagem de erro
            public String messageError { get => _strErro; set => _strErro = value; }


            //lista de cartões do cliente
            public List<classClientesCartoes> lstClientesCartoes { get => _lstClientesCartoes; set => _lstClientesCartoes = value; }

            /// <summary>
            /// On error the list is null; test erro before reading lstClientesCartoes.
            /// </summary>
            public classClientesCartoesEventArgs(bool erro_, string strErro_,
                                          List<classClientesCartoes> _lstClientesCartoes_)
            {
                _erro = erro_;
                _strErro = strErro_;
                _lstClientesCartoes = _lstClientesCartoes_;

            }


        }


    }
}
