/*
 * Models a pre-sale with its items and reaches the server through classComunicacao, passing a
 * caller-supplied connection string on every call. Listar's reply goes out through
 * onClassPreVendaListCompleted. Salvar, CancelarItemPreVenda, MarcarPreVendaImprimirEspelho and
 * VerificaStatusPreVenda all end in the single-result handler and raise onClassPreVendaCompleted,
 * so a listener on that event cannot tell which of the four finished. Both handlers raise their
 * events without a null check, so listeners must be attached first.
 */
using System;
using System.Collections.Generic;

namespace classesAPP
{
    /// <summary>
    /// Classe que executa o processo de pre-venda
    /// </summary>
    public class classPreVenda
    {

        #region " Eventos "
        public event EventHandler<classPreVendaListEventArgs> onClassPreVendaListCompleted;
        public event EventHandler<classPreVendaEventArgs> onClassPreVendaCompleted;

        #endregion

        #region " Propriedades "

        #region " Atributos "

        public int codigo { get; set; }

        public DateTime dataAbertura { get; set; }

        /// <summary>
        /// Enum Constante
        /// </summary>
        public statusPreVendaEnum cd_status { get; set; }

        public int cd_cliente { get; set; }

        public int cd_caixa { get; set; }

        /// <summary>
        /// Quantidade de itens na pré-venda
        /// </summary>
        public int numeroItens { get; set; }

        /// <summary>
        /// Itens da pré-venda
        /// </summary>
        public IList<classItem> ItensPreVenda { get; set; }

        public int ficha { get; set; }
        #endregion
        #endregion

        #region " Propriedades não presentes no banco "

        public string corlabel { get; set; }

        #endregion

        #region " Construtores "

        public classPreVenda()
        {
            // Starts with an empty list so ItensPreVenda is not null on a new instance;
            // numeroItens is a separate value and is not recomputed from this list.
            ItensPreVenda = new List<classItem>();
        }

        #endregion

        #region " Métodos "

        #region modelo web

        /// <summary>
        /// strConexao is only forwarded; this class does not open or check it.
        /// </summary>
        public void Listar(string strConexao)
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoListCompleted;
            objComunicao.ListarPreVendas(strConexao);
        }

        /// <summary>
        /// The pre-sale that is saved is the classPreVenda argument, not this instance. The event's
        /// sender is still this instance, and objPreVenda comes from the reply.
        /// </summary>
        public void Salvar(string strConexao, classPreVenda classPreVenda, string usuario)
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicao.SalvarPreVenda(strConexao, classPreVenda, usuario);
        }

        /// <summary>
        /// Cancels one item by its id, yet the completion reports a whole pre-sale in objPreVenda.
        /// </summary>
        public void CancelarItemPreVenda(string strConexao, int _cd_PreVendaItens)
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicao.CancelarItemPreVenda(strConexao, _cd_PreVendaItens);
        }

        /// <summary>
        /// Uses only the id passed in, and the reply arrives on the same event as Salvar.
        /// </summary>
        public void MarcarPreVendaImprimirEspelho(string strConexao, int _cd_PreVendaItens)
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicao.MarcarPreVendaImprimirEspelho(strConexao, _cd_PreVendaItens);
        }

        /// <summary>
        /// Sends the full pre-sale object rather than just its codigo.
        /// </summary>
        public void VerificaStatusPreVenda(string strConexao, classPreVenda classPreVenda)
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicao.VerificaStatusPreVenda(strConexao, classPreVenda);
        }

        /// <summary>
        /// On error lstPreVendas is null, so listeners must check erro before enumerating.
        /// </summary>
        private void ObjComunicao_onclassComunicacaoListCompleted(object sender, classComunicacaoAsyncEventArgs e)
        {
            if (!e.erro)
                onClassPreVendaListCompleted(this, new classPreVendaListEventArgs(false, string.Empty, e.objclassRetorno.lstPreVendas));
            else
                onClassPreVendaListCompleted(this, new classPreVendaListEventArgs(true, e.messageError, null));
        }

        /// <summary>
        /// Error replies carry only messageError; objPreVenda is null.
        /// </summary>
        private void ObjComunicao_onclassComunicacaoCompleted(object sender, classComunicacaoAsyncEventArgs e)
        {
            if (!e.erro)
                onClassPreVendaCompleted(this, new classPreVendaEventArgs(false, string.Empty, e.objclassRetorno.objPreVenda));
            else
                onClassPreVendaCompleted(this, new classPreVendaEventArgs(true, e.messageError, null));
        }


        /// <summary>
        /// Separate argument types keep the list result and the single result apart, matching the
        /// two events.
        /// </summary>
        public class classPreVendaListEventArgs : EventArgs
        {
            bool _erro;
            string _strErro = string.Empty;
            List<classPreVenda> _lstPreVendas;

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
            public List<classPreVenda> lstPreVendas
            {
                get { return _lstPreVendas; }
                set { _lstPreVendas = value; }
            }


            public classPreVendaListEventArgs(bool erro_, string strErro_, List<classPreVenda> _lstclassPreVendas_)
            {
                _erro = erro_;
                _strErro = strErro_;
                _lstPreVendas = _lstclassPreVendas_;
            }
        }
        public class classPreVendaEventArgs : EventArgs
        {
            bool _erro;
            string _strErro = string.Empty;
            classPreVenda _objPreVenda;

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
            public classPreVenda objPreVenda
            {
                get { return _objPreVenda; }
                set { _objPreVenda = value; }

            }


            public classPreVendaEventArgs(bool erro_, string strErro_, classPreVenda _objclassPreVenda_)
            {
                _erro = erro_;
                _strErro = strErro_;
                _objPreVenda = _objclassPreVenda_;
            }
        }
        #endregion

        #endregion



    }

    /// <summary>
    /// Status da pré-venda (cd_status); nenhum valor é lido pelo código.
    /// </summary>
    public enum statusPreVendaEnum
    {
    }
}
