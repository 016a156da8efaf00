/*
 * Sends an order closing to the server for evaluation and reports the answer through
 * onClassFechamentoPedidoComprasCompleted. The closing covers customer, branch, delivery time,
 * cart, delivery address, cards, payment form, fee and note. enviarParaAvaliacao hands this object
 * itself to classComunicacao, so fill its properties before calling it. The private handler
 * returns either lstFechamentoPedidoCompras from the response or the technical message. When the
 * server supplied one, it also returns a friendly message.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SQLite;

namespace classesAPP
{
     public class classFechamentoPedidoCompras
    {

        /// <summary>
        /// Raised once per evaluation, with either the result list or the error texts.
        /// </summary>
        public event EventHandler<classFechamentoPedidoComprasEventArgs> onClassFechamentoPedidoComprasCompleted;

        public classClientesCartoes objClientesCartoes { get; set; }

        public int cd_cliente { get; set; }
        public Int32 cd_filial { get; set; }
        public string horarioEntrega { get; set; }
        public DateTime dataCriacaoCliente { get; set; }

        public decimal taxadeConveniencia { get; set; }
        public List<classCarrinhoCompras> lstCarrinhoCompras { get; set; }
        public classClientesEnderecoEntregas objEnderecoEntregas { get; set; }
        public List<classClientesCartoes> lstClientesCartoes { get; set; }
        public classFormasPagamentosApp objFormasPagamentos { get; set; }

        public string ObservacaoPedidoCompra { get; set; }

        /// <summary>
        /// Not filled by the evaluation call; the friendly error reaches subscribers through the
        /// event arguments.
        /// </summary>
        public string messagemAmigavel { get; set; }

        String str_erro = String.Empty;
        public string erro
        {
            get { return str_erro; }
            set { str_erro = value; }
        }

        public void enviarParaAvaliacao()
        {
            classComunicacao objComunicao = new classesAPP.classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            // The request is built from this instance rather than from separate arguments.
            objComunicao.enviarParaAvaliacaoFechamentoPedido(this);
        }

        private void ObjComunicao_onclassComunicacaoCompleted(object sender, classComunicacaoAsyncEventArgs e)
        {
            if (e.erro == false)
            {
                // On success both messages are empty strings and the list comes from
                // objclassRetorno.
                onClassFechamentoPedidoComprasCompleted(this, new classesAPP.classFechamentoPedidoCompras.classFechamentoPedidoComprasEventArgs(false, string.Empty, e.objclassRetorno.lstFechamentoPedidoCompras));
            }
            else
            {
                // The four-argument constructor is used only when a friendly message exists.
                // Otherwise the three-argument one leaves mensagemErroAmigavel as String.Empty, so
                // on failure subscribers get either a real text or an empty string, never null.
                if (String.IsNullOrEmpty(e.mensagemErroAmigavel))
                {
                    onClassFechamentoPedidoComprasCompleted(this, new classesAPP.classFechamentoPedidoCompras.classFechamentoPedidoComprasEventArgs(true, e.messageError, null));
                }
                else
                {
                    onClassFechamentoPedidoComprasCompleted(this, new classesAPP.classFechamentoPedidoCompras.classFechamentoPedidoComprasEventArgs(true, e.messageError, null, e.mensagemErroAmigavel));

                }
            }
        }


        /// <summary>
        /// Offers two constructors, with and without the friendly text; when the three-argument one
        /// is used, that text defaults to String.Empty.
        /// </summary>
        public class classFechamentoPedidoComprasEventArgs : System.EventArgs
        {
            private bool _erro;
            private List<classFechamentoPedidoCompras> _lstFechamentoPedidoCompras;
            String _strErro = String.Empty;

            String _strErroAmigavel = String.Empty;

            public classFechamentoPedidoComprasEventArgs(bool erro_, String strErro_, List<classFechamentoPedidoCompras> _lstFechamentoPedidoCompras_)
            {
                this._erro = erro_;
                this._strErro = strErro_;
                this._lstFechamentoPedidoCompras = _lstFechamentoPedidoCompras_;
            }

            /// <summary>
            /// Used only for failures that came with a non-empty friendly message.
            /// </summary>
            public classFechamentoPedidoComprasEventArgs(bool erro_, String strErro_, List<classFechamentoPedidoCompras> _lstFechamentoPedidoCompras_, String _strErroAmigavel_)
            {
                this._erro = erro_;
                this._strErro = strErro_;
                this._lstFechamentoPedidoCompras = _lstFechamentoPedidoCompras_;
                this._strErroAmigavel = _strErroAmigavel_;
            }

            public bool erro { get { return _erro; } set { _erro = value; } }
            public String messageError { get { return _strErro; } set { _strErro = value; } }

            public List<classFechamentoPedidoCompras> lstFechamentoPedidoCompras { get { return _lstFechamentoPedidoCompras; } set { _lstFechamentoPedidoCompras = value; } }
            public string mensagemErroAmigavel { get {; return _strErroAmigavel; } set { _strErroAmigavel = value; } }
        }

    }
}
