/*
 * Keeps a local SQLite copy of purchase-order status codes and descriptions, and can also fetch
 * the same list from the server. The local methods run synchronously on the shared connection.
 * They catch every exception, store its message in erro and return false. The web method instead
 * reports through onClassPedidosComprasAppStatusCompleted. CriarTabela has to succeed on a fresh
 * database before inserir or listaLocal can find tblPedidoComprasStatus.
 */
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace classesAPP
{
    [Table("tblPedidoComprasStatus")]
    public class classPedidosComprasAppStatus
    {
        #region " Construtores "
        public event EventHandler<classPedidosComprasAppStatusEventArgs> onClassPedidosComprasAppStatusCompleted;
        private SQLiteConnection _conexao;
        /// <summary>
        /// Every instance shares classModulo.conexaoGeral, so materialising many rows opens no
        /// connection.
        /// </summary>
        public classPedidosComprasAppStatus()
        {
            // If classModulo.conexaoGeral is still null here, every later local method fails
            // inside its try and returns false, with the message in erro.
            _conexao = classModulo.conexaoGeral;
        }

        #endregion

        #region " Declarações "
        public int codigo { get; set; }
        public string descricao { get; set; }
        string str_erro = string.Empty;
        public string erro
        {
            get
            {
                return str_erro;
            }
        }
        #endregion

        #region " Métodos "

        /// <summary>
        /// Cria a tabela caso não exista
        /// </summary>
        public bool CriarTabela()
        {
            try { _conexao.CreateTable<classPedidosComprasAppStatus>(); return true; } catch (Exception ex) { str_erro = ex.Message; return false; }
        }

        /// <summary>
        /// Insere o registro na tabela
        /// </summary>
        public bool inserir(List<classPedidosComprasAppStatus> lst)
        {
            try
            {
                // Clears every row first, so the list replaces the table's contents; an empty list
                // leaves the table empty and returns true. The delete and each insert are separate
                // statements, so a failure part way through keeps the rows inserted up to that
                // point.
                _conexao.Query<classPedidosComprasAppStatus>("delete from tblPedidoComprasStatus");
                foreach (var item in lst)
                {
                    // Uses ? placeholders, so codigo and descricao are bound as values rather than
                    // spliced into the SQL.
                    _conexao.Query<classPedidosComprasAppStatus>("Insert into tblPedidoComprasStatus(codigo, descricao) values (?,?)", item.codigo, item.descricao);
                }


                return true;
            }
            catch (Exception ex) { str_erro = ex.Message; return false; }

        }

        /// <summary>
        /// lista os status localmente
        /// </summary>
        public bool listaLocal(ref List<classPedidosComprasAppStatus> _lstStatus)
        {
            try
            {
                // The caller's list is replaced only on success; on failure it is left as it was.
                _lstStatus = _conexao.Query<classPedidosComprasAppStatus>("select * from tblPedidoComprasStatus");
                return true;
            }
            catch (Exception ex) { str_erro = ex.Message; return false; }

        }
                

        #region Modelo Web

        /// <summary>
        /// The list delivered by the event has the type inserir takes, so it can be stored locally
        /// with that method.
        /// </summary>
        public void listar()
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted1;
            objComunicao.listarPedidosComprasAppStatus();
        }

        private void ObjComunicao_onclassComunicacaoCompleted1(object sender, classComunicacaoAsyncEventArgs e)
        {
            if (!e.erro)
            {
                // A listener must be attached before listar is called, because the event is raised
                // directly.
                onClassPedidosComprasAppStatusCompleted(this, new classPedidosComprasAppStatusEventArgs(false, string.Empty, e.objclassRetorno.lstPedidosComprasAppStatus));
            }
            else
                onClassPedidosComprasAppStatusCompleted(this, new classPedidosComprasAppStatusEventArgs(true, e.messageError, null));
        }


        public class classPedidosComprasAppStatusEventArgs : EventArgs
        {
            bool _erro;
            string _strErro = string.Empty;
            List<classPedidosComprasAppStatus> _lstPedidosComprasAppStatus;

            public bool erro
            {
                get { return _erro; }
                set { _erro = value; }
            }
            public string messageError
            {
                get { return _strErro; }
                set { _strErro = value; }
            }
            public List<classPedidosComprasAppStatus> lstPedidosComprasAppStatus
            {
                get { return _lstPedidosComprasAppStatus; }
                set { _lstPedidosComprasAppStatus = value; }
            }


            public classPedidosComprasAppStatusEventArgs(bool erro_, string strErro_, List<classPedidosComprasAppStatus> _lstPedidosComprasAppStatus_)
            {
                _erro = erro_;
                _strErro = strErro_;
                _lstPedidosComprasAppStatus = _lstPedidosComprasAppStatus_;
            }
        }
        #endregion
        #endregion

    }

}
