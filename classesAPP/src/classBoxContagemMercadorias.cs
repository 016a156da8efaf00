/*
 * Describes one goods line in a box count (item, description, capacity, counted amount and its
 * display text) and loads or saves those lines on the server. The load by box and the save each
 * create their own classComunicacao and subscribe the same completion handler. Both report through
 * onClassBoxContagemMercadoriasListCompleted, so a save also answers with a list event, carrying
 * whatever the server returns in lstBoxContagemMercadorias. Subscribers must be attached before
 * either call, because the handler invokes the event directly.
 */
using System;
using System.Collections.Generic;

namespace classesAPP
{
    public class classBoxContagemMercadorias
    {
        #region Atributos
        private int _ID;
        private int _cd_mercadoria;
        private string _descricaoMercadoria;
        private decimal _capacidade;
        private decimal _contagem;
        private string _contagemFormatada;
        #endregion

		#region Propriedades Publicas

		public int ID
		{
			get { return _ID; }
			set { _ID = value; }
		}

		public int cd_mercadoria
		{
			get { return _cd_mercadoria; }
			set { _cd_mercadoria = value; }
		}


		public string descricaoMercadoria
		{
			get { return _descricaoMercadoria; }
			set { _descricaoMercadoria = value; }
		}

        public decimal capacidade
        {
            get { return _capacidade; }
            set { _capacidade = value; }
        }

        public decimal contagem
        {
            get { return _contagem; }
            set { _contagem = value; }
        }

        /// <summary>
        /// contagemFormatada is set separately from contagem, and nothing in this class keeps the
        /// two in step. Whoever changes contagem must also update this text.
        /// </summary>
        public string contagemFormatada
        {
            get { return _contagemFormatada; }
            set { _contagemFormatada = value; }
        }
        public string erro
        {
            get { return str_erro; }
        }
        #endregion

        #region Eventos
        public event EventHandler<classBoxContagemMercadoriasListEventArgs> onClassBoxContagemMercadoriasListCompleted;
        #endregion

        #region Métodos Publicos



        /// <summary>
        /// Obtém mercadorias de um determinado box
        /// </summary>
        /// <param name="cd_box">Código do Box</param>
        /// <param name="cd_boxContagem">Código da Contagem</param>
        public void ObterBoxContagemMercadoriasPorBoxId(int cd_box, int cd_boxContagem)
        {
            classComunicacao TCP = new classComunicacao();
            TCP.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            // Both ids are passed to the server as given. The answer arrives later through
            // onClassBoxContagemMercadoriasListCompleted.
            TCP.ObterBoxContagemMercadoriasPorBoxId(cd_box, cd_boxContagem);
        }

        /// <summary>
        /// Sends the whole list of lines together with the count, client, box and date identifiers
        /// in one request. Success or failure comes back through the same list event as a load, not
        /// as a return value.
        /// </summary>
        public void SalvarAlterarContagemBox(List<classBoxContagemMercadorias> listClassBoxContagemMercadorias, int cd_boxContagem, int cd_cliente, int cd_box, DateTime data)
        {
            classComunicacao TCP = new classComunicacao();
            TCP.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            TCP.SalvarAlterarContagemBox(listClassBoxContagemMercadorias, cd_boxContagem, cd_cliente, cd_box, data);
        }
        #endregion

        #region Eventos Metodos Privados
		/// <summary>
		/// Shared by load and save. When erro is false, it wraps
		/// e.objclassRetorno.lstBoxContagemMercadorias with an empty message. When erro is true, it
		/// passes the server message and a null list. The event does not say which call produced
		/// it, so a subscriber can only tell from its own order of calls.
		/// </summary>
		private void ObjComunicao_onclassComunicacaoCompleted(object sender, classComunicacaoAsyncEventArgs e)
        {
            if (!e.erro)
            {
                onClassBoxContagemMercadoriasListCompleted.Invoke(this, new classBoxContagemMercadoriasListEventArgs(false, string.Empty, e.objclassRetorno.lstBoxContagemMercadorias));
            }
            else
            {
                onClassBoxContagemMercadoriasListCompleted.Invoke(this, new classBoxContagemMercadoriasListEventArgs(true, e.messageError, null));
            }
        }

        #endregion

        #region Classes EventArgs
        /// <summary>
        /// Payload for onClassBoxContagemMercadoriasListCompleted.
        /// lstclassBoxContagemBoxesMercadorias is null whenever erro is true.
        /// </summary>
        public class classBoxContagemMercadoriasListEventArgs : EventArgs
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

            private List<classBoxContagemMercadorias> _lstclassBoxContagemBoxesMercadorias;
            public List<classBoxContagemMercadorias> lstclassBoxContagemBoxesMercadorias
            {
                get { return _lstclassBoxContagemBoxesMercadorias; }
                set { _lstclassBoxContagemBoxesMercadorias = value; }
            }


            public classBoxContagemMercadoriasListEventArgs
                (
                bool erro_,
                string strErro_,
                List<classBoxContagemMercadorias> _lstclassBoxContagemBoxesMercadorias_
                )
            {
                _erro = erro_;
                _strErro = strErro_;
                _lstclassBoxContagemBoxesMercadorias = _lstclassBoxContagemBoxesMercadorias_;
            }



        }
        #endregion
        #region Atributos Privados
        private string str_erro = string.Empty;
        #endregion
    }
}
