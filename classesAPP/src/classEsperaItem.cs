/*
 * Keeps the line items of orders in the local SQLite table tblEsperaItem, and requests prices or
 * an order's items from the remote layer. Local methods share the connection taken in the
 * constructor. Most return true on success, or false with the exception message left in erro, so
 * the boolean means the query ran, not that a row was found. Several methods key on this
 * instance's own mercadoria, filial or id, so those properties are set before calling. Remote
 * calls each use a fresh classComunicacao and come back on onclassEsperaitensCompleted with
 * lstEsperaItem or messageError.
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
    [TableAttribute("tblEsperaItem")]
    public class classEsperaItem
    {
        SQLiteConnection _conexao;

        /// <summary>
        /// Raised for both remote calls with the same payload shape, so a subscriber knows which
        /// call answered only by which one it started.
        /// </summary>
        public event EventHandler<classEsperaItenssEventArgs> onclassEsperaitensCompleted;


        #region Propriedades
        /// <summary>
        /// SQLite assigns id on insert, starting above zero. An id of 0 therefore marks an instance
        /// that did not come from the table.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int id { get; set; }
        public int cd_pedido { get; set; }
        public decimal precoFinal { get; set; }
        public decimal desconto { get; set; }
        public Boolean descontoPorcentagem { get; set; }
        public int mercadoria { get; set; }
        public string nomeMercadoria { get; set; }
        public decimal qtdReservada { get; set; }
        public int filial { get; set; }
        public string fantasia { get; set; }
        public string US { get; set; }
        public decimal fator { get; set; }
        public decimal fatorVendasMultiplos { get; set; }
        public string cgc { get; set; }
        public Boolean novoItem { get; set; }
        public string tpEntrega { get; set; }
        public decimal precoTotal { get; set; }
        public decimal precoTabela { get; set; }

        public int cd_deposito { get; set; }

        string str_erro = string.Empty;
        public string erro
        {
            // Read-only view of the last local error. No method resets it after a success.
            get { return str_erro; }
        }

        public classEsperaItem()
        {

            _conexao = classModulo.conexaoGeral;
        }
        #endregion

        #region Metodos

        /// <summary>
        /// Cria tabela no SQLite
        /// </summary>
        /// <returns></returns>
        public Boolean criarTabela()
        {
            try
            {
                _conexao.CreateTable<classEsperaItem>();
                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }

        # region insert
        public Boolean inserirAlterarRegistroLocal(int idNewItem)
        {
            try
            {
                // An idNewItem of 0 means insert, and any other value switches to an update.
                if (idNewItem == 0)
                {
                    // id is left to SQLite, and cd_deposito and novoItem are not part of the
                    // insert, so those two come back with whatever the column holds rather than
                    // this object's values.
                    _conexao.Query<classEsperaItem>("Insert into tblEsperaItem( cd_pedido , mercadoria, nomeMercadoria ,mercadoria , qtdReservada , filial , US , fator , fatorVendasMultiplos, fantasia , precoFinal, desconto, descontoPorcentagem, cgc, tpEntrega, precoTabela, precoTotal) values(?,?,?,?,?,?,?,?,?,?,?,?,?,?, ?,?,?)",
                    cd_pedido,
                        mercadoria,
                        nomeMercadoria,
                        mercadoria,
                        qtdReservada,
                        filial,
                        US,
                        fator,
                        fatorVendasMultiplos,
                        fantasia,
                        precoFinal,
                        desconto,
                        descontoPorcentagem,
                        cgc,
                        tpEntrega,
                        precoTabela,
                        precoTotal
                        );
                }
                else
                {
                    // The update matches rows whose mercadoria equals idNewItem across every
                    // cd_pedido and filial, and rewrites the ten listed columns from this object.
                    // For example, idNewItem 57 updates every row with mercadoria 57.
                    _conexao.Query<classEsperaItem>("update tblEsperaItem set qtdReservada = ?, filial = ?, US = ?, fantasia = ? , precoFinal = ? ,precoTotal = ?, precoTabela = ?, desconto = ? , descontoPorcentagem = ?, cgc = ? where mercadoria = ? ",
                        qtdReservada,
                        filial,
                        US,
                        fantasia,
                        precoFinal,
                        precoTotal,
                        precoTabela,
                        desconto,
                        descontoPorcentagem,
                        cgc,
                    idNewItem
                    );
                }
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
            // Empties the table for all orders at once.
            try
            {
                // excluir registros
                _conexao.Execute("delete from tblEsperaItem");

                return true;

            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }

        public Boolean deleteRegistroLocal()
        {
            // Removes only the row whose id equals this object's id. With id 0 no row matches and
            // true is still returned.
            try
            {
                // excluir registros
                _conexao.Execute("delete from tblEsperaItem where id = ? ", id);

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
        public Boolean obterLocal(ref classEsperaItem objEsperaItem)
        {
            // Looks up by this object's mercadoria and filial, and the limit 1 keeps at most one
            // row.
            try
            {
                //Pesquisa a Tabela de pedido
                var _pedido = _conexao.Query<classEsperaItem>("select * from tblEsperaItem where mercadoria = ? and filial = ? limit 1", mercadoria, filial);
                // With no match the caller receives a new empty item rather than null, so id 0
                // signals not found. With a match, the single stored row is returned.
                objEsperaItem = (_pedido.Count == 0) ? new classEsperaItem() : _pedido.First();

                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }
        #endregion

        #region Update
        /// <summary>
        /// Alterar preco de produto Especifico
        /// </summary>
        /// <returns></returns>
        public Boolean alterarPreco(int mercadoria, decimal novoPreco)
        {
            // Sets precoFinal and precoTabela to the same new value on every row with that
            // mercadoria, in any order. desconto keeps its old value.
            try
            {
                // trocar preco
                _conexao.Query<classEsperaItem>("update tblEsperaItem set precoFinal = ?, precoTabela = ? where mercadoria = ?", novoPreco, novoPreco, mercadoria);

                //Pesquisa a Tabela de pedido
                var _itens = _conexao.Query<classEsperaItem>("select * from tblEsperaItem");
                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Alterar preco de produto Especifico
        /// </summary>
        /// <returns></returns>
        public Boolean alterarPrecoTabela(int mercadoria, decimal novoPreco)
        {
            // Changes only precoTabela, so precoFinal keeps its old value until zerarDescontos
            // copies precoTabela over it.
            try
            {
                // trocar preco
                _conexao.Query<classEsperaItem>("update tblEsperaItem set  precoTabela = ? where mercadoria = ?", novoPreco, mercadoria);

                //Pesquisa a Tabela de pedido
                var _itens = _conexao.Query<classEsperaItem>("select * from tblEsperaItem");
                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }
        #endregion
        #region Exists
        public Boolean exiteEsperaItem(ref Boolean existe)
        {
            try
            {
                //Pesquisa a Tabela de pedido
                var _pedido = _conexao.Query<classEsperaItem>("select * from tblEsperaItem where mercadoria = ? and filial = ? limit 1", mercadoria, filial);
                // existe is true when at least one row matches this object's mercadoria and
                // filial. The return value only reports whether the query ran.
                existe = (_pedido.Count == 0 ? false : true);

                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }

        public Boolean exiteEsperaItemQualquer(ref Boolean existe)
        {
            try
            {
                //Pesquisa a Tabela de pedido
                var _pedido = _conexao.Query<classEsperaItem>("select * from tblEsperaItem limit 1");
                // Checks for any row at all, regardless of order, filial or mercadoria.
                existe = (_pedido.Count == 0 ? false : true);

                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }


        /// <summary>
        /// Listar informações no Sqlite
        /// </summary>
        /// <returns></returns>
        public Boolean listarLocal(ref List<classEsperaItem> lstEsperaItem)
        {
            try
            {

                //Pesquisa a Tabela de pedido
                lstEsperaItem = _conexao.Query<classEsperaItem>("select * from tblEsperaItem");

                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Listar informações no Sqlite
        /// </summary>
        /// <returns></returns>
        public void ListarLocalPedido(ref List<classEsperaItem> lstEsperaItem,int cdPedido, int filial)
        {
            // Returns nothing. On failure the ref list is left unchanged and the problem shows
            // only in erro. The filial parameter, not the property, is used in the query.
            try
            {
                //Pesquisa a Tabela de pedido
                lstEsperaItem = _conexao.Query<classEsperaItem>("select * from tblEsperaItem where cd_pedido = ? and filial = ?", cdPedido, filial);

            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
            }
        }


        public Boolean zerarDescontos()
        {
            try
            {
                // Applies to every row in the table: desconto becomes 0 and precoFinal takes
                // precoTabela. For a row with precoTabela 10.00, desconto 1.00 and precoFinal
                // 9.00, the result is precoFinal 10.00 and desconto 0. precoTotal is not
                // recalculated.
                var AUxz = _conexao.Query<classEsperaItem>("update tblEsperaItem set desconto = 0, precoFinal = precoTabela"); 
                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }

        #endregion
        #endregion

        #region Api
        /// <summary>
        /// strMercadorias is passed through unchanged, and the prices come back as lstEsperaItem on
        /// the event.
        /// </summary>
        public void obterPrecos(string strMercadorias, int filial, int codigoTabelaPrecos, int numeroCliente)
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicacao_onclassComunicacaoCompleted;
            objComunicao.obterPrecoEsperaItem(strMercadorias, filial, codigoTabelaPrecos, numeroCliente);
        }

        public void listarEsperaItemPorPedido(int filial, int pedido)
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicacao_onclassComunicacaoCompleted;
            objComunicao.listarEsperaItemPorPedido(filial, pedido);
        }

        #endregion

        #region Eventos

        /// <summary>
        /// Manipula as respostas da camada de acesso 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ObjComunicacao_onclassComunicacaoCompleted(object sender, classComunicacaoAsyncEventArgs e)
        {
            // No friendly message is forwarded here, so errors carry only messageError and a null
            // list.
            if (!e.erro)
            {
                onclassEsperaitensCompleted(this, new classEsperaItenssEventArgs(false, string.Empty, e.objclassRetorno.lstEsperaItem));
            } else
            {
                onclassEsperaitensCompleted(this, new classEsperaItenssEventArgs(true, e.messageError, null));
            }
        }
        #endregion

        #region Classe de envio de eventos
        /// <summary>
        /// Classe de envio de eventos da camada de acesso a dados para outra camada, no caso a de negocio
        /// </summary>
        public class classEsperaItenssEventArgs : EventArgs
        {
            private Boolean _erro;
            public Boolean erro
            {
                get { return _erro; }
                set { _erro = value; }
            }

            private string _strErro = string.Empty;
            public string messageError
            {
                get { return _strErro; }
                set { _strErro = value; }
            }

            private List<classEsperaItem> _lstEsperaItens;
            public List<classEsperaItem> lstEsperaItens
            {
                get { return _lstEsperaItens; }
                set { _lstEsperaItens = value; }
            }

            public classEsperaItenssEventArgs(Boolean erro_, string strErro_, List<classEsperaItem> _lstEsperaItens_)
            {
                _erro = erro_;
                _strErro = strErro_;
                _lstEsperaItens = _lstEsperaItens_;
            }
        }

        #endregion
    }
    

}
