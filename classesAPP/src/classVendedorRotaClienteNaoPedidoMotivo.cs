/*
 * Holds one Codigo and Motivo pair and fetches the full list of such pairs. listarMotivos asks a
 * fresh classComunicacao for the list. When it completes, the private handler raises
 * onVendedorRotaClienteNaoPedidoMotivoCompleted with
 * e.objclassRetorno.lstVendedorRotaClienteNaoPedidoMotivos. On failure it raises the event with
 * the error text, a null list, and the friendly message when one was sent. Subscribe to the event
 * before calling listarMotivos, since the handler invokes it directly.
 */
using System;
using System.Collections.Generic;

namespace classesAPP
{
    public class classVendedorRotaClienteNaoPedidoMotivo
    {
        private string str_erro = "";
        private string strErroAmigavel = "";

        #region Propriedades <<<

        public int Codigo { get; set; }

        public string Motivo { get; set; }

        public string erro
        {
            get { return str_erro; }
        }
        #endregion

        #region Events Async

        #region PUBLIC

        /// <summary>
        /// Sends no values from this instance. Each call uses its own classComunicacao and
        /// subscription, so repeated calls do not stack handlers.
        /// </summary>
        public void listarMotivos()
        {
            classComunicacao objComunicacao = new classComunicacao();
            objComunicacao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicacao.listarMotivos();
        }



        #endregion

        #region PRIVATE

        /// <summary>
        /// Success leaves the friendly message null; failure leaves the list null.
        /// </summary>
        private void ObjComunicao_onclassComunicacaoCompleted(object sender, classComunicacaoAsyncEventArgs e)
        {
            if (!e.erro)
                onVendedorRotaClienteNaoPedidoMotivoCompleted(this, new classVendedorRotaClienteNaoPedidoMotivoEventArgs(
                    false
                    , string.Empty
                    , e.objclassRetorno.lstVendedorRotaClienteNaoPedidoMotivos
                    , null
                ));
            else
            {
                // A non-empty friendly message is passed through, while an empty or missing one
                // becomes null, so test it with string.IsNullOrEmpty.
                if (!string.IsNullOrEmpty(e.mensagemErroAmigavel))
                    onVendedorRotaClienteNaoPedidoMotivoCompleted(this, new classVendedorRotaClienteNaoPedidoMotivoEventArgs(
                        true
                        , e.messageError
                        , null
                        , e.mensagemErroAmigavel
                        ));
                else
                    onVendedorRotaClienteNaoPedidoMotivoCompleted(this, new classVendedorRotaClienteNaoPedidoMotivoEventArgs(
                        true
                        , e.messageError
                        , null
                        , null
                        ));
            }

        }

        #endregion

        public event EventHandler<classVendedorRotaClienteNaoPedidoMotivoEventArgs> onVendedorRotaClienteNaoPedidoMotivoCompleted;
        #region Nested classVendedorRotaClienteNaoPedidoMotivoEventArgs <<<

        /// <summary>
        /// Outcome of one listarMotivos request: the error flag, the error text, the list of Codigo
        /// and Motivo entries on success, and an optional friendly message on failure.
        /// </summary>
        public class classVendedorRotaClienteNaoPedidoMotivoEventArgs : EventArgs
        {
            private string _strErro = string.Empty;
            private bool _erro;
            private List<classVendedorRotaClienteNaoPedidoMotivo> _lstVendedorRotaClienteNaoPedidoMotivos;
            private string _strErroAmigavel = string.Empty;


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


            public List<classVendedorRotaClienteNaoPedidoMotivo> lstVendedorRotaClienteNaoPedidoMotivos
            {
                get
                {
                    return _lstVendedorRotaClienteNaoPedidoMotivos;
                }

                set
                {
                    _lstVendedorRotaClienteNaoPedidoMotivos = value;
                }
            }

            public string mensagemErroAmigavel
            {
                get
                {
                    return _strErroAmigavel;
                }

                set
                {
                    _strErroAmigavel = value;
                }
            }

            /// <summary>
            /// Stores each argument as given, so the string.Empty initializers are replaced, even
            /// by null.
            /// </summary>
            public classVendedorRotaClienteNaoPedidoMotivoEventArgs(bool erro_, string strErro_, List<classVendedorRotaClienteNaoPedidoMotivo> _lstVendedorRotaClienteNaoPedidoMotivos_, string _strErroAmigavel_)
            {
                _erro = erro_;
                _strErro = strErro_;
                _strErroAmigavel = _strErroAmigavel_;
                _lstVendedorRotaClienteNaoPedidoMotivos = _lstVendedorRotaClienteNaoPedidoMotivos_;
            }
        }

        #endregion

        #endregion
    }
}
