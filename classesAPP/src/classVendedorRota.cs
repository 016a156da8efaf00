/*
 * Represents one stop on a seller's route and runs three remote requests, each through a fresh
 * classComunicacao. listarRotas fetches the route for cd_vendedor, IncluirDesistenciaCliente sends
 * a client code with a reason code, and ExcluirDesistenciaCliente sends a client code with a date.
 * All three share one completion handler. It raises onVendedorRotaCompleted with
 * e.objclassRetorno.lstVendedorRotas on success, or with the error text plus any friendly message
 * on failure. The args do not say which request finished, so a caller running several at once
 * cannot tell them apart from the event alone. Subscribe before making any request, as the handler
 * invokes the event directly.
 */
using System;
using System.Collections.Generic;

namespace classesAPP
{
    public class classVendedorRota
    {
        private string str_erro = "";
        private string strErroAmigavel = "";

        #region Propriedades <<<

        public int Id { get; set; }

        public int cd_vendedor { get; set; }

        public int semana { get; set; }

        public int dia_semana { get; set; }

        public int cd_cliente { get; set; }

        public int sequencia { get; set; }

        public string nome_cliente { get; set; }

        public string cnpj { get; set; }

        public string telefone { get; set; }

        public int pedido { get; set; }

        public int cd_VendedorRotaClienteNaoPedidoMotivo { get; set; }

        public string motivoDesistencia { get; set; }

        public bool desistenciaCliente { get; set; }

        public string BackGroundColorListView { get; set; }

        public string Observacao { get; set; }

        public bool MostrarBotao { get; set; }

        public string erro
        {
            get { return str_erro; }
        }
        #endregion

        #region Events Async

        #region PUBLIC

        /// <summary>
        /// Reads this instance's cd_vendedor property, so set it before calling. Left unset, the
        /// default 0 is what gets sent.
        /// </summary>
        public void listarRotas()
        {
            classComunicacao objComunicacao = new classComunicacao();
            objComunicacao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicacao.listarRotasVendedor(cd_vendedor);
        }

        /// <summary>
        /// The parameters hide the properties of the same names, so the values passed in are sent.
        /// This instance's cd_cliente and cd_VendedorRotaClienteNaoPedidoMotivo are not read.
        /// </summary>
        public void IncluirDesistenciaCliente(int cd_cliente, int cd_VendedorRotaClienteNaoPedidoMotivo)
        {
            classComunicacao objComunicacao = new classComunicacao();
            objComunicacao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicacao.IncluirDesistenciaCliente(cd_cliente, cd_VendedorRotaClienteNaoPedidoMotivo);
        }

        /// <summary>
        /// cd_cliente here also hides the property, and the date goes to ExcluirDesistenciaCliente
        /// unchanged.
        /// </summary>
        public void ExcluirDesistenciaCliente(int cd_cliente, DateTime data)
        {
            classComunicacao objComunicacao = new classComunicacao();
            objComunicacao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicacao.ExcluirDesistenciaCliente(cd_cliente, data);
        }

        #endregion

        #region PRIVATE

        /// <summary>
        /// Treats completions of all three requests alike. After an include or exclude request,
        /// listeners still receive whatever lstVendedorRotas the reply carries.
        /// </summary>
        private void ObjComunicao_onclassComunicacaoCompleted(object sender, classComunicacaoAsyncEventArgs e)
        {
            if (!e.erro)
                onVendedorRotaCompleted(this, new classVendedorRotaEventArgs(
                    false
                    , string.Empty
                    , e.objclassRetorno.lstVendedorRotas
                    , null
                ));
            else
            {
                // The friendly message is forwarded only when it is non-empty and as null
                // otherwise, so listeners should test it with string.IsNullOrEmpty.
                if (!string.IsNullOrEmpty(e.mensagemErroAmigavel))
                    onVendedorRotaCompleted(this, new classVendedorRotaEventArgs(
                        true
                        , e.messageError
                        , null
                        , e.mensagemErroAmigavel
                        ));
                else
                    onVendedorRotaCompleted(this, new classVendedorRotaEventArgs(
                        true
                        , e.messageError
                        , null
                        , null
                        ));
            }

        }

        #endregion

        public event EventHandler<classVendedorRotaEventArgs> onVendedorRotaCompleted;
        #region Nested classVendedorRotaEventArgs <<<

        /// <summary>
        /// Outcome of one request: the error flag, the error text, the route list on success and an
        /// optional friendly message on failure.
        /// </summary>
        public class classVendedorRotaEventArgs : EventArgs
        {
            private string _strErro = string.Empty;
            private bool _erro;
            private List<classVendedorRota> _lstVendedorRotas;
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


            public List<classVendedorRota> lstVendedorRotas
            {
                get
                {
                    return _lstVendedorRotas;
                }

                set
                {
                    _lstVendedorRotas = value;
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
            /// Assigns each argument as given, so a null friendly message replaces the string.Empty
            /// default.
            /// </summary>
            public classVendedorRotaEventArgs(bool erro_, string strErro_, List<classVendedorRota> _lstVendedorRotas_, string _strErroAmigavel_)
            {
                _erro = erro_;
                _strErro = strErro_;
                _strErroAmigavel = _strErroAmigavel_;
                _lstVendedorRotas = _lstVendedorRotas_;
            }
        }

        #endregion

        #endregion
    }
}
