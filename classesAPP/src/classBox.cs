/*
 * Loads a client's boxes from the server and hands them back through onClassBoxListCompleted
 * instead of a return value. ObterPorCliente builds a new classComunicacao, subscribes the private
 * completion handler and starts the request. The handler turns the communication result into a
 * classBoxListEventArgs that carries either the box list or the error message. A caller must
 * subscribe to onClassBoxListCompleted before calling ObterPorCliente.
 */
using System;

namespace classesAPP
{
    public class classBox
    {
        #region Atributos
        private int _id;
        private string _codigo;
        private string _descricao;
        private bool _ativo;
        private int _cd_cliente;
        private string _nome_cliente;
        private int _quantidadeContados;
        private int _mercadoriasBoxCapacidade;
		#endregion

		#region Propriedades Publicas

		public int id
		{
			get { return _id; }
			set { _id = value; }
		}

		public string codigo
		{
			get { return _codigo; }
			set { _codigo = value; }
		}


		public string descricao
		{
			get { return _descricao; }
			set { _descricao = value; }
		}

        public bool ativo
        {
            get { return _ativo; }
            set { _ativo = value; }
        }

        public int cd_cliente
        {
            get { return _cd_cliente; }
            set { _cd_cliente = value; }
        }

        public string nome_cliente
        {
            get { return _nome_cliente; }
            set { _nome_cliente = value; }
        }

        public int quantidadeContados
        {
            get { return _quantidadeContados; }
            set { _quantidadeContados = value; }
        }

        public int mercadoriasBoxCapacidade
        {
            get { return _mercadoriasBoxCapacidade; }
            set { _mercadoriasBoxCapacidade = value; }
        }

        public string erro
        {
            get { return str_erro; }
        }
        #endregion

        #region Eventos
        /// <summary>
        /// Raised once per ObterPorCliente answer. It needs at least one subscriber when the answer
        /// arrives, because the handler calls Invoke on it directly and that throws if the event is
        /// null.
        /// </summary>
        public event EventHandler<classBoxListEventArgs> onClassBoxListCompleted;
        #endregion

        #region Métodos Publicos

        public void ObterPorCliente(int cd_cliente, int cd_boxContagem, string codigoBox)
        {
            classComunicacao TCP = new classComunicacao();
            TCP.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            // Each call owns its own classComunicacao, so handlers from earlier calls are not
            // attached to it. The answer arrives later through the handler below.
            TCP.ObterBoxPorCliente(cd_cliente, cd_boxContagem, codigoBox);
        }

        /// <summary>
        /// On success, erro is false, the message is empty and the list comes from
        /// e.objclassRetorno.lstBox. On failure, erro is true, the server message is passed on and
        /// the list is null, so subscribers check erro before reading lstclassBox.
        /// </summary>
        private void ObjComunicao_onclassComunicacaoCompleted(object sender, classComunicacaoAsyncEventArgs e)
        {
            if (!e.erro)
            {
                onClassBoxListCompleted.Invoke(this, new classBoxListEventArgs(false, string.Empty, e.objclassRetorno.lstBox));
            }
            else
            {
                onClassBoxListCompleted.Invoke(this, new classBoxListEventArgs(true, e.messageError, null));
            }
        }
        #endregion
        #region Classes EventArgs
        /// <summary>
        /// Result payload for onClassBoxListCompleted. lstclassBox is null whenever erro is true.
        /// </summary>
        public class classBoxListEventArgs : EventArgs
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

            private System.Collections.Generic.List<classBox> _lstclassBox;
            public System.Collections.Generic.List<classBox> lstclassBox
            {
                get { return _lstclassBox; }
                set { _lstclassBox = value; }
            }


            public classBoxListEventArgs
                (
                bool erro_,
                string strErro_,
                System.Collections.Generic.List<classBox> _lstclassBox_
                )
            {
                _erro = erro_;
                _strErro = strErro_;
                _lstclassBox = _lstclassBox_;
            }



        }
        #endregion
        #region Atributos Privados
        private string str_erro = string.Empty;
        #endregion
    }
}
