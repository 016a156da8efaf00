/*
 * Keeps client chat messages in the local SQLite table tblChat and exchanges them with the server.
 * inserirRegistroAPI and buscarInserirLocal each send work through a new classComunicacao. Both
 * answers come back through the same handler and raise onClassChatClientesCompleted with a message
 * list. The local methods key messages by the document number stripped of '-', '.' and ',', return
 * recent pages ordered oldest first, and cut the table down to a rolling window.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace classesAPP
{
    [Table("tblChat")]
    public class classChatClientes
    {
        /// <summary>
        /// Shared connection taken from classModulo in the constructor.
        /// </summary>
        SQLiteConnection _conexao;
        #region Propriedades
        /// <summary>
        /// index is the local autoincrement key. ID is a separate value, and the paging query sorts
        /// by it.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int index { get; set; }
        public int ID { get; set; }
		public string CNPJ_CPF { get; set; }
        public string mensagem { get; set; }
        public byte[] imagem { get; set; }
        public DateTime data { get; set; }
        public bool enviarPush { get; set; }
        public int cd_direcaoEnvio { get; set; }
        #endregion


		#region Atributos Privados
		private string str_erro = string.Empty;
        #endregion

        #region Propriedades Publicas
        public string erro
        {
            get { return str_erro; }
            set { str_erro = value; }
        }
        #endregion

        #region Eventos
        public event EventHandler<classChatClientesEventArgs> onClassChatClientesCompleted;
		#endregion

		#region Métodos Publicos

		public enum enumChatClientesDirecaoEnvio
        {
            Enviando = 1,
            Recebendo = 2,
        }
        public classChatClientes()
        {
            _conexao = classModulo.conexaoGeral;
        }
        /// <summary>
        /// Metodo responsavel por criar a tabela no local.
        /// </summary>
        public bool criarTabela()
        {
            try
            {
                _conexao.CreateTable<classChatClientes>();
                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }

        public void inserirRegistroAPI(int _multiplicador)
        {
            classComunicacao TCP = new classComunicacao();
            TCP.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            TCP.inserirChatCliente(this, _multiplicador);
        }

        public void buscarInserirLocal(string _cpf, int _multiplicador, int _ultimoID)
        {
            classComunicacao TCP = new classComunicacao();
            TCP.onclassComunicacaoCompleted += ObjComunicao_onclassComunicacaoCompleted;
            // Strips '-', '.' and ',' so the key matches how inserirRegistroLocal stores CNPJ_CPF.
            // A null _cpf throws here, before any request is sent.
            TCP.buscarInserirChatClienteLocal(_cpf.Replace("-", string.Empty).Replace(".", string.Empty).Replace(",", string.Empty), _multiplicador, _ultimoID);
		}

        public bool inserirRegistroLocal()
        {
            try
            {
                // Stores the document number trimmed and stripped of '-', '.' and ','. index is
                // filled by AutoIncrement, enviarPush is not written, and the erro column gets an
                // empty string. A null CNPJ_CPF throws, is caught, and the method returns false.
                _conexao.Query<classConfig>(
                "Insert into tblChat(ID, CNPJ_CPF, mensagem, imagem,data,cd_direcaoEnvio, erro) values (?,?,?,?,?,?,?)",
                ID,
                CNPJ_CPF.Trim().Replace("-", string.Empty).Replace(".", string.Empty).Replace(",", string.Empty),
                mensagem,
                imagem,
                data,
                cd_direcaoEnvio,
                "");
                _conexao.Query<classChatClientes>("select * from tblChat where CNPJ_CPF = ? order by ID desc LIMIT ?;",
					CNPJ_CPF.Trim().Replace("-", string.Empty).Replace(".", string.Empty).Replace(",", string.Empty),
                                                                   20);
                return true;
            }
            catch (Exception ex)
            {
                str_erro = ex.Message;
                return false;
            }
        }

        public bool listarUltimosRegistrosLocal(string _CPF, ref List<classChatClientes> _lstChatClientes, int _multiplicador)
        {
            try
            {
                // Fetches the _multiplicador × 10 messages with the highest ID for the document,
                // then re-sorts them by data ascending. Example: a _multiplicador of 3 fetches 30
                // rows and shows the oldest of them first.
                _lstChatClientes = _conexao.Query<classChatClientes>("select * from tblChat where CNPJ_CPF = ? order by ID desc LIMIT ?;",
					_CPF.Replace("-", string.Empty).Replace(".", string.Empty).Replace(",", string.Empty),
                                                                    (_multiplicador * 10).ToString());

                if (_lstChatClientes != null)
                {
                    _lstChatClientes = _lstChatClientes.OrderBy(o => o.data).ToList();
                }

                return true;
            }
            catch (Exception ex)
            {
                this.str_erro = ex.Message;
                return false;
            }
        }

        public bool listarUltimosRegistrosComRefreshLocal(string _CPF, ref List<classChatClientes> _lstChatClientes, int _multiplicador)
        {
            // Each refresh asks for seven more messages than the caller already holds.
            int _mult_incremento = 7;

            try
            {
                // Takes the newest rows by data, not by ID, limited to the current list size plus
                // 7; for example, 20 shown messages fetch 27. The caller must pass a non-null list
                // because its Count is read first. A null list throws, is caught, and the method
                // returns false.
                _lstChatClientes = _conexao.Query<classChatClientes>("select * from tblChat where CNPJ_CPF = ? order by data desc LIMIT ?;",
                                                                                    _CPF.Replace("-", string.Empty).Replace(".", string.Empty).Replace(",", string.Empty),
                                                                                    (_lstChatClientes.Count + _mult_incremento).ToString());

                if (_lstChatClientes != null)
                {
                    _lstChatClientes = _lstChatClientes.OrderBy(o => o.data).ToList();
                }

                return true;
            }
            catch (Exception ex)
            {
                this.str_erro = ex.Message;
                return false;
            }
        }

		/// <summary>
		/// When the table holds more than 200 rows, finds the index of the message with the latest
		/// data and deletes every row whose index is at most that value minus 200. Example: if the
		/// newest index is 450, rows with index 250 or less are deleted. Errors go only to erro,
		/// since nothing is returned.
		/// </summary>
		public void apagarMenssagensAntigas()
		{
			int quantidade = 200;
			try
			{
				List<classChatClientes> _lstChatClientes = new List<classChatClientes>();
				List<classChatClientes> _todosChatClientes = new List<classChatClientes>();
				_lstChatClientes = _conexao.Query<classChatClientes>("select * from tblChat  order by data desc LIMIT 1");
				_todosChatClientes = _conexao.Query<classChatClientes>("select * from tblChat ");

				if (_lstChatClientes != null && _todosChatClientes.Count > quantidade)
				{
					int ultimaMensagem = _lstChatClientes.Last().index;
					// index is bracketed because it is an SQL keyword.
					_conexao.Query<classConfig>("delete from tblChat where [index] <= ?",
													   ultimaMensagem - quantidade);
				}

					
			}
			catch (Exception ex)
			{
				this.str_erro = ex.Message;
			}
		}

		#endregion

		/// <summary>
		/// Serves both server calls. On success it passes e.objclassRetorno.lstChatClientes; on
		/// failure it passes the message and a null list. It needs a subscriber on
		/// onClassChatClientesCompleted, since Invoke is called directly.
		/// </summary>
		private void ObjComunicao_onclassComunicacaoCompleted(object sender, classComunicacaoAsyncEventArgs e)
        {
            if (!e.erro)
            {
                onClassChatClientesCompleted.Invoke(this, new classChatClientesEventArgs(false, string.Empty, e.objclassRetorno.lstChatClientes));
            }
            else
            {
                onClassChatClientesCompleted.Invoke(this, new classChatClientesEventArgs(true, e.messageError, null));
            }
        }


		#region Classes EventArgs

		/// <summary>
		/// Payload for onClassChatClientesCompleted. lstChatCliente is null whenever erro is true.
		/// </summary>
		public class classChatClientesEventArgs : EventArgs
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

            private List<classChatClientes> _lstChatCliente;
            public List<classChatClientes> lstChatCliente
            {
                get { return _lstChatCliente; }
                set { _lstChatCliente = value; }
            }


            public classChatClientesEventArgs
                (
                bool erro_,
                string strErro_,
                List<classChatClientes> _lstChatCliente_
                )
            {
                _erro = erro_;
                _strErro = strErro_;
                _lstChatCliente = _lstChatCliente_;
            }



        }
        #endregion
    }
}
