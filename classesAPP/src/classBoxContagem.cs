/*
 * Holds one box count record (client, date, linked order numbers and box totals) and requests
 * count records from the server. ObterBoxContagemPorData reports a list through
 * onClassBoxContagemListCompleted. BoxContagemObter and GerarPedidoBoxContagem share a second
 * handler that reports a single record through onClassBoxContagemCompleted. Each request creates
 * its own classComunicacao and answers only through these events, so the caller subscribes the
 * matching event first. permiteEditar and mostraLabelPedido derive screen state from cd_pedido.
 */
using System;
using System.Collections.Generic;

namespace classesAPP
{
    public class classBoxContagem
    {
        #region Atributos
        private int _Id;
        private int _cd_cliente;        
        private DateTime _Data;
        private int _cd_pedido;
        private int _cd_pedidoFilial;
        private string str_erro = string.Empty;
        private int _quantidadeBoxCliente;
        public int _quantidadeBoxContados;
        #endregion

		#region Propriedades Publicas

		public int Id
		{
			get { return _Id; }
			set { _Id = value; }
		}

		public int cd_cliente
		{
			get { return _cd_cliente; }
			set { _cd_cliente = value; }
		}


		public DateTime Data
		{
			get { return _Data; }
			set { _Data = value; }
		}

        public int cd_pedido
        {
            get { return _cd_pedido; }
            set { _cd_pedido = value; }
        }

        public int cd_pedidoFilial
        {
            get { return _cd_pedidoFilial; }
            set { _cd_pedidoFilial = value; }
        }
        public string erro
        {
            get { return str_erro; }
        }
        public int QuantidadeBoxCliente
        {
            get { return _quantidadeBoxCliente; }
            set { _quantidadeBoxCliente = value; }
        }
        public int QuantidadeBoxContados
        {
            get { return _quantidadeBoxContados; }
            set { _quantidadeBoxContados = value; }
        }
        /// <summary>
        /// Editable only while no order is linked: a cd_pedido of 0 gives true, and any other
        /// value, negatives included, gives false.
        /// </summary>
        public bool permiteEditar
        {
            get { return cd_pedido == 0; }            
        }

        /// <summary>
        /// True only for a positive order number, so 0 and negative values hide the label. For
        /// cd_pedido 0 this is the opposite of permiteEditar.
        /// </summary>
        public bool mostraLabelPedido
        {
            get { return cd_pedido > 0; }            
        }
        #endregion

        #region Eventos
        /// <summary>
        /// There are two events because list queries and single-record operations go through
        /// different handlers. Each event must have a subscriber when its handler fires, since
        /// Invoke is called directly.
        /// </summary>
        public event EventHandler<classBoxContagemListEventArgs> onClassBoxContagemListCompleted;
        public event EventHandler<classBoxContagemEventArgs> onClassBoxContagemCompleted;
        #endregion

        #region Métodos Publicos
        /// <summary>
        /// Metodo que retorna uma lista de Boxes de contagem por data em eventos
        /// </summary>
        public void ObterBoxContagemPorData(DateTime dataInicial, DateTime dataFinal, int cd_cliente)
        {
            // Searches the date range for the client. The resulting list is delivered through
            // onClassBoxContagemListCompleted.
            classComunicacao TCP = new classComunicacao();
            TCP.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;            
            TCP.ObterBoxContagemPorData(dataInicial, dataFinal, cd_cliente);
        }

        /// <summary>
        /// Fetches the single count for this date and client. The answer goes through the handler
        /// shared with GerarPedidoBoxContagem and raises onClassBoxContagemCompleted.
        /// </summary>
        public void BoxContagemObter(DateTime data, int cd_cliente)
        {
            classComunicacao TCP = new classComunicacao();
            TCP.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted1;
            TCP.BoxContagemObter(data, cd_cliente);
        }

        /// <summary>
        /// Asks the server to generate an order from count id. The outcome, including any server
        /// error message, comes back as a single record through onClassBoxContagemCompleted.
        /// </summary>
        public void GerarPedidoBoxContagem(int id, int cd_cliente, int filial, int cd_usuario, int cd_vendedor, int cd_deposito)
        {
            classComunicacao TCP = new classComunicacao();
            TCP.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted1;
            TCP.GerarPedidoBoxContagem(id, cd_cliente, filial, cd_usuario, cd_vendedor, cd_deposito);
        }
        #endregion

        #region Eventos Metodos Privados

		/// <summary>
		/// Shared by BoxContagemObter and GerarPedidoBoxContagem. On success it passes
		/// e.objclassRetorno.objListaBoxContagem as the single record. On failure it passes the
		/// error message and a null record, so subscribers check erro first.
		/// </summary>
		private void ObjComunicao_onclassComunicacaoCompleted1(object sender, classComunicacaoAsyncEventArgs e)
		{
            if (!e.erro)
            {
                onClassBoxContagemCompleted.Invoke(this, new classBoxContagemEventArgs(false, string.Empty, e.objclassRetorno.objListaBoxContagem));
            }
            else
            {
                onClassBoxContagemCompleted.Invoke(this, new classBoxContagemEventArgs(true, e.messageError, null));
            }
		}
		/// <summary>
		/// Used only by ObterBoxContagemPorData. It wraps e.objclassRetorno.lstBoxContagem, or a
		/// null list with the error message when e.erro is true.
		/// </summary>
		private void ObjComunicao_onclassComunicacaoCompleted(object sender, classComunicacaoAsyncEventArgs e)
        {
            if (!e.erro)
            {
                onClassBoxContagemListCompleted.Invoke(this, new classBoxContagemListEventArgs(false, string.Empty, e.objclassRetorno.lstBoxContagem));
            }
            else
            {
                onClassBoxContagemListCompleted.Invoke(this, new classBoxContagemListEventArgs(true, e.messageError, null));
            }
        }

        #endregion

        #region Classes EventArgs
        /// <summary>
        /// Payload for onClassBoxContagemCompleted. objclassBoxContagem is null whenever erro is
        /// true.
        /// </summary>
        public class classBoxContagemEventArgs : EventArgs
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

            private classBoxContagem _objclassBoxContagem;
            public classBoxContagem objclassBoxContagem
            {
                get { return _objclassBoxContagem; }
                set { _objclassBoxContagem = value; }
            }


            public classBoxContagemEventArgs
                (
                bool erro_,
                string strErro_,
                classBoxContagem _objclassBoxContagem_
                )
            {
                _erro = erro_;
                _strErro = strErro_;
                _objclassBoxContagem = _objclassBoxContagem_;
            }



        }


        /// <summary>
        /// Payload for onClassBoxContagemListCompleted. lstclassBoxContagem is null whenever erro
        /// is true.
        /// </summary>
        public class classBoxContagemListEventArgs : EventArgs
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

            private List<classBoxContagem> _lstclassBoxContagem;
            public List<classBoxContagem> lstclassBoxContagem
            {
                get { return _lstclassBoxContagem; }
                set { _lstclassBoxContagem = value; }
            }


            public classBoxContagemListEventArgs
                (
                bool erro_,
                string strErro_,
                List<classBoxContagem> _lstclassBoxContagem_
                )
            {
                _erro = erro_;
                _strErro = strErro_;
                _lstclassBoxContagem = _lstclassBoxContagem_;
            }



        }
        #endregion


    }
}
