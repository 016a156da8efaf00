using System;
using System.Collections.Generic;

namespace classesAPP
{
    /// <summary>
    /// Client record that also issues its own requests. Each request method creates a new
    /// classComunicacao and subscribes to it, and the reply comes back on osClassClientesCompleted
    /// (one client) or onClassClientesListCompleted (a list). The handlers raise these events
    /// directly, so subscribe before calling.
    /// </summary>
    public class classClientes
    {

        #region Proriedades

        public Int32 RECNUM { get; set; }

        public Int32 NUMERO { get; set; }

        public String NOME { get; set; }

        public String identidade { get; set; }

        public DateTime dataNascimento { get; set; }

        public String telefone { get; set; }

        public String CEP { get; set; }

        public String endereco { get; set; }

        public String municipio { get; set; }

        public String estado { get; set; }

        public String bairro { get; set; }

        public String email { get; set; }

        public String senha { get; set; }

        public String cpf { get; set; }

        public String situacao { get; set; }

        public String referencia { get; set; }

        public Boolean mostrarDataNascimento { get; set; }

        public String UF { get; set; }

        public List<TitulosAbertosCliente> TitulosAbertos { get; set; }
        #endregion

        /// <summary>
        /// Evento de resposta das atualizações do cliente
        /// </summary>
        public event EventHandler<classClientesEventArgs> osClassClientesCompleted;

        /// <summary>
        /// Evento de resposta das consultas de clientes
        /// </summary>
        public event EventHandler<classClientesListEventArgs> onClassClientesListCompleted;

        /// <summary>
        ///  Construtor da classe de cliente.
        /// </summary>
        public classClientes()
        {
            // Starts as an empty list, so a new instance can be filled without a null check.
            TitulosAbertos = new List<TitulosAbertosCliente>();
        }

        public void obterClientePorCPFPedidoBalcao(String _CPF)
        {

            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;

            // The CPF has '-', '.' and ',' removed before sending, e.g. "123.456.789-09" becomes
            // "12345678909". A null _CPF throws NullReferenceException here, before any request is
            // made.
            objComunicao.obterClientePorCPFPedidoBalcao(_CPF.Replace("-", String.Empty).Replace(".", String.Empty).Replace(",", String.Empty));


        }

        /// <summary>
        /// Same CPF lookup as obterClientePorCPFPedidoBalcao, but also sends _OneSignalPlayerID,
        /// which is passed on unchanged.
        /// </summary>
        public void obterClientePorCPF(String _CPF, String _OneSignalPlayerID)
        {

            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;

            // The same normalisation applies: only '-', '.' and ',' are stripped, and any other
            // character reaches the server as typed.
            objComunicao.obterClientePorCPF(_CPF.Replace("-", String.Empty).Replace(".", String.Empty).Replace(",", String.Empty), _OneSignalPlayerID);


        }

        /// <summary>
        /// The answer arrives through osClassClientesCompleted, the same event used by the lookups
        /// and by inserirAlterar.
        /// </summary>
        public void recuperarSenha(String _CPF)
        {

            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicao.recuperarSenha(_CPF.Replace("-", String.Empty).Replace(".", String.Empty).Replace(",", String.Empty));


        }

        /// <summary>
        /// Sends this whole instance. The reply's client comes in the event args as a separate
        /// object, and the handler does not copy it back into this instance.
        /// </summary>
        public void inserirAlterar()
        {

            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            objComunicao.inserirAlterarCliente(this);


        }

        public void listarPorGeral(String strGeral)
        {

            classComunicacao objComunicao = new classComunicacao();
            // List requests use the ...Completed1 handler, which raises
            // onClassClientesListCompleted rather than osClassClientesCompleted.
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted1;
            objComunicao.listarClientesGeral(strGeral);
        }

        /// <summary>
        /// Método para listar os clientes por um parâmetro geral e o código de vendedor.
        /// </summary>
        /// <param name="strGeral">Parâmetro de pesquisa dos clientes. Pode ser vazio.</param>
        /// <param name="codigoVendedor">Código do vendedor a qual o cliente está relacionado.</param>
        public void ListarPorGeralPorVendedor(String strGeral, int codigoVendedor)
        {
            classComunicacao objComunicao = new classComunicacao();
            objComunicao.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted1;
            objComunicao.ListarClientesGeralPorVendedor(strGeral, codigoVendedor);
        }

        #region Private
        /// <summary>
        /// On success this forwards e.objclassRetorno.lstClientes. On error the list is null, so
        /// consumers check erro before reading lstclassCliente.
        /// </summary>
        private void ObjComunicao_onclassComunicacaoCompleted1(object sender, classComunicacaoAsyncEventArgs e)
        {

            if (!e.erro)
            {

                //gerando o retorno do evento
                onClassClientesListCompleted(this, new classClientesListEventArgs(false, String.Empty, e.objclassRetorno.lstClientes));

            }
            else
            {

                //gerando o retorno do evento
                onClassClientesListCompleted(this, new classClientesListEventArgs(true, e.messageError, null));

            }

        }

        /// <summary>
        /// On success this forwards e.objclassRetorno.objCliente. On error the client is null and
        /// messageError holds the communication message.
        /// </summary>
        private void ObjComunicao_onclassComunicacaoCompleted(object sender, classComunicacaoAsyncEventArgs e)
        {

            if (!e.erro)
            {

                //gerando o retorno do evento
                osClassClientesCompleted(this, new classClientesEventArgs(false, String.Empty, e.objclassRetorno.objCliente));

            }
            else
            {

                //gerando o retorno do evento
                osClassClientesCompleted(this, new classClientesEventArgs(true, e.messageError, null));

            }

        }
        #endregion

        /// <summary>
        ///  Classe de geração do evento de retorno das inserções e alterações.
        /// </summary>
        public class classClientesEventArgs : System.EventArgs
        {
            private bool _erro;
            private String _strErro = String.Empty;
            private classClientes _objclassCliente;

            //erro de comunicação com servidor
            public bool erro { get => _erro; set => _erro = value; }

            //mensagem de erro
            public String messageError { get => _strErro; set => _strErro = value; }

            //objeto de retorno do cliente
            public classClientes objclassCliente { get => _objclassCliente; set => _objclassCliente = value; }

            /// <summary>
            ///  Construtor da classe de geração do evento de retorno das inserções e alterações.
            /// </summary>
            /// <param name="erro_">Retorno se houve algum erro na comunicação.</param>
            /// <param name="strErro_">Mensagem de erro gerada pela comunicação.</param>
            /// <param name="_objclassCliente_">Objeto do tipo cliente recebido na comunicação.</param>
            public classClientesEventArgs(bool erro_, string strErro_,
                                            classClientes _objclassCliente_)
            {
                _erro = erro_;
                _strErro = strErro_;
                _objclassCliente = _objclassCliente_;
            }
        }
        /// <summary>
        ///  Classe de geração do evento de retorno das consultas.
        /// </summary>
        public class classClientesListEventArgs : System.EventArgs
        {
            private bool _erro;
            private String _strErro = String.Empty;
            private List<classClientes> _lstclassCliente;

            //erro de comunicação com servidor
            public bool erro { get => _erro; set => _erro = value; }

            //mensagem de erro
            public String messageError { get => _strErro; set => _strErro = value; }

            //lista de clientes de retorno da consulta
            public List<classClientes> lstclassCliente { get => _lstclassCliente; set => _lstclassCliente = value; }

            /// <summary>
            /// Construtor da classe de geração do evento de retorno das consultas.
            /// </summary>
            /// <param name="erro_">Retorno se houve algum erro na comunicação.</param>
            /// <param name="strErro_">Mensagem de erro gerada pela comunicação.</param>
            /// <param name="_lstclassCliente_">Lista de clientes gerada pela pesquisa.</param>
            public classClientesListEventArgs(bool erro_, String strErro_,
                                                List<classClientes> _lstclassCliente_)
            {
                _erro = erro_;
                _strErro = strErro_;
                _lstclassCliente = _lstclassCliente_;
            }
        }

    }

    /// <summary>
    /// One entry of classClientes.TitulosAbertos.
    /// </summary>
    public class TitulosAbertosCliente
    {
        public int Numero { get; set; }
        public decimal Valor { get; set; }
        public DateTime Vencimento { get; set; }
    }

}
