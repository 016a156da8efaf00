/*
 * Keeps order headers in the local SQLite table tblEspera and drives remote operations on them
 * through classComunicacao. Local methods use the shared connection taken in the constructor. They
 * report failure by returning false and leaving the exception message in erro, so callers check
 * the return value before reading erro. Each remote method builds a fresh classComunicacao, hooks
 * the private handler and starts the request. The handler raises osClassEsperaCompleted with
 * either the lstEspera of the reply or both error messages. The event needs a subscriber before
 * any remote call, because the handler invokes it directly.
 */
using System;
using Xamarin.Forms;
using System.Collections.Generic;
using SQLite;
using Xamarin.Forms.Xaml;
using System.Linq;
using Newtonsoft.Json;

namespace classesAPP
{
    /// <summary>
    /// Mapped to tblEspera. Every public property is a column and no primary key is declared, so
    /// obterLocal and updateTabelaPrecos locate rows by pedido.
    /// </summary>
    [TableAttribute("tblEspera")]
    public class classEspera
    {
        SQLiteConnection _conexao;
        public int pedido { get; set; }
        public int filial { get; set; }
        public int numeroCliente { get; set; }
        public DateTime data { get; set; }
        public decimal v_total { get; set; }
        public string nome { get; set; }
        public string cgc_cpf { get; set; }
        public int cd_tabelaPrecos { get; set; }
        public string vendedor { get; set; }
        public string observacao { get; set; }
        public int cd_vendedor { get; set; }
        public int cd_tipoFaturamento { get; set; }
        public Boolean faturado { get; set; }
        public Boolean novoPedido { get; set; } = false;
        public string estoqueNegativo { get; set; } = null;
        public int cd_usuarioLogado { get; set; }
        public decimal vendedorComissao { get; set; }
        public string L_B { get; set; }
        public int recnumInfcompl { get; set; }
        public string consumo { get; set; }
        public string Status { get; set; }
        public Boolean PodeEditar { get; set; }

        string str_erro = string.Empty;
        /// <summary>
        /// Read-only view of the last local error. No method clears it, so after a later successful
        /// call it still shows the earlier message.
        /// </summary>
        public string erro
        {
            get { return str_erro; }
        }

        /// <summary>
        /// Single outlet for every remote method in this class, whatever operation was requested.
        /// </summary>
        public event EventHandler<classEsperaEventArgs> osClassEsperaCompleted;

        public classEspera()
        {
            _conexao = classModulo.conexaoGeral;
        }

        #region Metodos

        /// <summary>
        /// Cria tabela no SQLite
        /// </summary>
        /// <returns></returns>
        public Boolean criarTabela()
        {
            try
            {
                _conexao.CreateTable<classEspera>();
                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }

        # region insert
        public Boolean inserirRegistroLocal()
        {
            try
            {     
                // Binds sixteen values in the same order as the column list. data, v_total,
                // estoqueNegativo, vendedorComissao, Status and PodeEditar are not written, so
                // rows read back do not carry the values this object held for them.
                _conexao.Query<classEspera>("Insert into tblEspera(pedido , filial , numeroCliente , nome , cgc_cpf , cd_tabelaPrecos , vendedor , cd_vendedor , cd_tipoFaturamento , faturado , novoPedido , observacao , cd_usuarioLogado , L_B , recnumInfcompl, consumo) values (?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)",
                    pedido,
                    filial,
                    numeroCliente,
                    nome,
                    cgc_cpf,                
                    cd_tabelaPrecos,
                    vendedor,
                    cd_vendedor,
                    cd_tipoFaturamento,
                    faturado,
                    novoPedido,
                    observacao,
                    cd_usuarioLogado,
                    L_B,
                    recnumInfcompl,
                    consumo
                    );
                return true;               

            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }
        #endregion

        #region delete
        /// <summary>
        /// Exclui todos registros locais
        /// </summary>
        /// <returns></returns>
        public Boolean deleteRegistrosLocal()
        {
            // Deletes every header in the table, not only the one for this object's pedido.
            try
            {
                // excluir registros
                _conexao.Execute("delete from tblEspera");

                return true;

            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }
        #endregion
        #region update

        public Boolean updateTabelaPrecos (int cd_tabelaPrecos)
        {
            try
            {
                // Changes cd_tabelaPrecos on the rows whose pedido equals this object's pedido, so
                // pedido is set before calling. If no row matches, nothing changes and true is
                // still returned, because the affected-row count from Execute is ignored.
                _conexao.Execute("update tblEspera set cd_tabelaPrecos = ? where pedido = ?",
                     cd_tabelaPrecos,
                     pedido
                    );

                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }
        #endregion
        #region Select
        /// <summary>
        /// Listar informações no Sqlite
        /// </summary>
        /// <returns></returns>
        public Boolean listarLocal(ref List<classEspera> lstEspera)
        {
            // The caller's list is replaced through ref only on success. On failure it is left as
            // it was and the message goes to erro.
            try
            {
                //Pesquisa a Tabela de pedido
                lstEspera = _conexao.Query<classEspera>("select * from tblEspera");
                return (true);
            }
            catch(Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }

        public classEspera obterLocal(int _pedido)
        {
            // Returns the first row with that pedido, or null when there is none. It has no
            // try/catch, so database errors propagate instead of landing in erro.
            return _conexao.Table<classEspera>().FirstOrDefault( e => e.pedido == _pedido);           
        }
        #endregion 
        #endregion



        #region Api
        /// <summary>
        /// The filters go to the remote side unchanged. The reply arrives as lstEspera on
        /// osClassEsperaCompleted.
        /// </summary>
        public void listar(int cd_filial, int cd_cliente, DateTime dataInit, DateTime dataFim, int cd_pedido, int cd_vendedor, int cd_faturamento, Boolean listarTodos)
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicao.listarEspera(cd_filial, cd_cliente, dataInit, dataFim, cd_pedido, cd_vendedor, cd_faturamento, listarTodos);
        }

        public void alterarStatus(int cd_filial, int pedido, string status)
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicao.alterarStatusPedidoBalcao(cd_filial, pedido, status);
        }



        public void obter(int cd_filial, int pedido)
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicao.obterEspera(cd_filial, pedido);
        }

        public void validarHeader(int cd_filial, int pedido, Boolean novoPedido)
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicao.validarHeader(cd_filial, pedido, novoPedido);
        }

        /// <summary>
        /// Whatever the call, including PDF generation, the handler forwards only lstEspera of
        /// objclassRetorno to the subscriber.
        /// </summary>
        public void gerarPDF(int cd_filial, int pedido)
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicao.gerarPDFPedidosBalcao(cd_filial, pedido);
        }
        public void obterNovoNumeroPedido(int filial)
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicao.obterNovoNumeroPedido(filial);
        }

        public void faturarPedido(int filial, int pedido, int usuario, int cd_cliente)
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicao.FaturarPedido(filial, pedido, usuario, cd_cliente);
        }

        public void gerarPDFNFe(int recnumInfCompl)
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicao.GerarPdFNFe(recnumInfCompl);
        }

        /// <summary>
        /// Takes pedido before filial, unlike the other methods here, and passes them on in that
        /// same order.
        /// </summary>
        public void excluirPedido(int pedido, int filial)
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicao.deletarPedidoEspera(pedido, filial);
        }
        #endregion

        #region Eventos

        /// <summary>
        /// Manipula As Respostas Da Classe Acesso a Dados
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ObjComunicao_onclassComunicacaoCompleted(object sender, classComunicacaoAsyncEventArgs e)
        {
            // Evento de Carregamento efetuado com Sucesso
            if (!e.erro)
            {
                // Success forwards lstEspera with both message strings empty.
                osClassEsperaCompleted(this, new classEsperaEventArgs(false, string.Empty, string.Empty, e.objclassRetorno.lstEspera));
            }
            else
            {
                // Unlike the sibling classes, the raw and the friendly message are passed
                // together, so a subscriber can choose either. The list is null.
                osClassEsperaCompleted(this, new classEsperaEventArgs(true, e.messageError, e.mensagemErroAmigavel, null));
            }
        }
        #endregion

        #region Classe de envio de eventos
        /// <summary>
        /// Here the friendly text is exposed as messageErrorAmigavel, a different name from
        /// mensagemErroAmigavel in the other EventArgs classes.
        /// </summary>
        public class classEsperaEventArgs : EventArgs
        {

            private Boolean _erro;
            public Boolean erro
            {
                get { return _erro; }
                set { _erro = value; }
            }

            private string _strErro = string.Empty;
            private string _strErroAmigavel = string.Empty;
            public string messageError
            {
                get { return _strErro; }
                set { _strErro = value; }
            }

            public string messageErrorAmigavel
            {
                get { return _strErroAmigavel; }
                set { _strErroAmigavel = value; }
            }

            private List<classEspera> _lstEspera;
            public List<classEspera> lstEspera
            {
                get { return _lstEspera; }
                set { _lstEspera = value; }
            }

            /// <summary>
            /// The friendly message is the third argument and the list the fourth, so the argument
            /// order differs from the sibling EventArgs constructors.
            /// </summary>
            public classEsperaEventArgs(Boolean erro_, string strErro_, string _strErroAmigavel_, List<classEspera> _lstEspera_)
            {
                _erro = erro_;
                _strErro = strErro_;
                _lstEspera = _lstEspera_;
                _strErroAmigavel = _strErroAmigavel_;
            }
        }

        #endregion
    }
}
