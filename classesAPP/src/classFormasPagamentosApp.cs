/*
 * Stores payment methods per filial and delivery type in a local SQLite table and fetches them
 * from the API. listarFormasPagamentosAPI starts an asynchronous request through classComunicacao.
 * Its handler raises onClassFormasPagamentosAppCompleted with the returned list or the error
 * message, and does not write to the table itself. inserir replaces the table contents, and
 * listaLocal reads them back filtered by filial and delivery type. Exceptions in the local methods
 * are caught, and their message is kept in erro.
 */
using System.Collections.Generic;
using SQLite;
using System;

namespace classesAPP
{
    [TableAttribute("tblFormasPagamentosApp")]
    public class classFormasPagamentosApp
    {
        public int id { get; set; }
        public string descricao { get; set; }
        public int cd_pedidosComprasAppTipoEntrega { get; set; }
        public int filial { get; set; }
        public int cd_TiposFormasPagPDV { get; set; }
        public decimal trocoPara { get; set; }

        public string erro { get { return str_erro; } }
       
        private string str_erro = string.Empty;

        /// <summary>
        /// Raised without a null check, so it must have a subscriber before
        /// listarFormasPagamentosAPI is called.
        /// </summary>
        public event EventHandler<classFormasPagamentosAppEventArgs> onClassFormasPagamentosAppCompleted;

        readonly SQLiteConnection _conexao;

        public classFormasPagamentosApp()
        {
            // Shares classModulo.conexaoGeral with the other local tables.
            _conexao = classModulo.conexaoGeral;
        }


        /// <summary>
        /// Each member has an explicit number, so reordering members doesn't change the values
        /// stored or compared elsewhere.
        /// </summary>
        public enum enumTiposFormasPagamantos
        {
            SemEspecificacao = 0,
            CartaoCredito = 1,
            CartaoDebito = 2,
            Cheque = 3,
            Convenio = 4,
            CreditoCliente = 5,
            Dinheiro = 6,
            iFood = 7,
        }


        /// <summary>
        /// Creates tblFormasPagamentosApp from the public properties if missing; inserir does not
        /// call it, so it must run first.
        /// </summary>
        public bool CriarTabela()
        {
            try
            {
                _conexao.CreateTable<classFormasPagamentosApp>();

                return true;
            }
            catch (Exception e)
            {
                str_erro = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Replaces the table contents only when the list has items; an empty list keeps the
        /// existing rows and still returns true. trocoPara is not among the inserted columns.
        /// </summary>
        public bool inserir(List<classFormasPagamentosApp> _lstFormasPagamentosApp)
        {
            try
            {
                if (_lstFormasPagamentosApp.Count > 0)
                {
                    _conexao.Query<classFormasPagamentosApp>("delete from tblFormasPagamentosApp");

                    foreach (var item in _lstFormasPagamentosApp)
                    {
                        _conexao.Query<classFormasPagamentosApp>("Insert into tblFormasPagamentosApp(id, descricao, cd_pedidosComprasAppTipoEntrega, filial, cd_TiposFormasPagPDV ) values (?,?,?,?,?)", item.id, item.descricao, item.cd_pedidosComprasAppTipoEntrega, item.filial, item.cd_TiposFormasPagPDV);
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                str_erro = e.Message;
                return false;
            }
        }

        public bool listaLocal(ref List<classFormasPagamentosApp> lstFornasPagamentosApp, int filial, int tipoEntrega )
        {
            try
            {
                // Both filters must match; for example, filial 1 and tipoEntrega 2 return only
                // rows with exactly those two values, and the list is empty when none do.
                lstFornasPagamentosApp = _conexao.Query<classFormasPagamentosApp>("select * from tblFormasPagamentosApp where filial = ? and cd_pedidosComprasAppTipoEntrega = ?", filial, tipoEntrega);
                return true;
            }
            catch (Exception e)
            {
                str_erro = e.Message;
                return false;
            }
        }

        public void listarFormasPagamentosAPI()
        {
            classComunicacao objComunicacao = new classComunicacao();
            objComunicacao.onclassComunicacaoCompleted += objComunicacao_OnclassFormasPagamentosAppCompleted;
            objComunicacao.inserirFormasPagamentosApp();
        }

        /// <summary>
        /// On success it forwards e.objclassRetorno.lstFormasPagamentosApp; on error it passes a
        /// null list with e.messageError.
        /// </summary>
        private void objComunicacao_OnclassFormasPagamentosAppCompleted(object sender, classComunicacaoAsyncEventArgs e)
        {
            if (!e.erro)
                onClassFormasPagamentosAppCompleted(this, new classFormasPagamentosAppEventArgs(false, string.Empty, e.objclassRetorno.lstFormasPagamentosApp));
            else
                onClassFormasPagamentosAppCompleted(this, new classFormasPagamentosAppEventArgs(true, e.messageError, null));
        }

        public class classFormasPagamentosAppEventArgs : EventArgs
        {
            private bool _erro;
            public bool erro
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

            private List<classFormasPagamentosApp> _lstClassFormasPagamentosApp;
            public List<classFormasPagamentosApp> lstClassFormasPagamentosApp
            {
                get { return _lstClassFormasPagamentosApp; }
                set { _lstClassFormasPagamentosApp = value; }
            }

            public classFormasPagamentosAppEventArgs(bool erro_, string strErro_, List<classFormasPagamentosApp> _lstClassFormasPagamentosApp_)
            {
                _erro = erro_;
                _strErro = strErro_;
                _lstClassFormasPagamentosApp = _lstClassFormasPagamentosApp_;
            }
        }
    }
}
